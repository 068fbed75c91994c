// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataGridViewElements
{
	/// <summary>
	/// Grid column of whole numbers edited with an up-down box. Cells show any boxed number
	/// and give back a decimal after an edit.
	/// </summary>
	public class DGVNumericUpDownColumn : DataGridViewColumn
	{
		private decimal _increment = 1;
		private decimal _minimum = 0;
		private decimal _maximum = 100;

		public DGVNumericUpDownColumn()
			: base(new DGVNumericUpDownCell())
		{
		}

		public decimal Increment
		{
			get { return _increment; }
			set { _increment = value; }
		}

		public decimal Minimum
		{
			get { return _minimum; }
			set { _minimum = value; }
		}

		public decimal Maximum
		{
			get { return _maximum; }
			set { _maximum = value; }
		}

		public override object Clone()
		{
			DGVNumericUpDownColumn column = (DGVNumericUpDownColumn)base.Clone();
			column._increment = _increment;
			column._minimum = _minimum;
			column._maximum = _maximum;
			return column;
		}

		// Keeps a value inside the column's range.
		internal decimal Clamp(decimal value)
		{
			return Math.Max(_minimum, Math.Min(_maximum, value));
		}
	}

	/// <summary>Cell of a DGVNumericUpDownColumn.</summary>
	internal class DGVNumericUpDownCell : DataGridViewTextBoxCell
	{
		public override Type EditType
		{
			get { return typeof(DGVNumericUpDownEditingControl); }
		}

		public override Type ValueType
		{
			get { return typeof(decimal); }
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			DGVNumericUpDownEditingControl ctl = DataGridView.EditingControl as DGVNumericUpDownEditingControl;
			DGVNumericUpDownColumn column = OwningColumn as DGVNumericUpDownColumn;
			if (ctl == null || column == null)
			{
				return;
			}
			ctl.DecimalPlaces = 0;
			ctl.Minimum = column.Minimum;
			ctl.Maximum = column.Maximum;
			ctl.Increment = column.Increment;
			decimal value;
			ctl.Value = column.Clamp(TryNumber(initialFormattedValue, out value) ? value : column.Minimum);
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
			TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			return value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
			TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			decimal value;
			if (!TryNumber(formattedValue, out value))
			{
				throw new FormatException("Not a number.");
			}
			DGVNumericUpDownColumn column = OwningColumn as DGVNumericUpDownColumn;
			value = decimal.Truncate(value);
			return column != null ? column.Clamp(value) : value;
		}

		// Reads any boxed number or numeric text.
		internal static bool TryNumber(object o, out decimal value)
		{
			value = 0;
			if (o == null || o is DBNull)
			{
				return false;
			}
			if (o is string)
			{
				return decimal.TryParse((string)o, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
			}
			try
			{
				value = Convert.ToDecimal(o, CultureInfo.CurrentCulture);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

	/// <summary>The up-down box shown while a cell is edited.</summary>
	internal class DGVNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
	{
		private DataGridView _grid;
		private int _rowIndex;
		private bool _valueChanged;

		public DataGridView EditingControlDataGridView
		{
			get { return _grid; }
			set { _grid = value; }
		}

		public object EditingControlFormattedValue
		{
			get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
			set
			{
				decimal d;
				if (DGVNumericUpDownCell.TryNumber(value, out d))
				{
					Value = Math.Max(Minimum, Math.Min(Maximum, d));
				}
			}
		}

		public int EditingControlRowIndex
		{
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		public bool EditingControlValueChanged
		{
			get { return _valueChanged; }
			set { _valueChanged = value; }
		}

		public Cursor EditingPanelCursor
		{
			get { return Cursors.Default; }
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			Font = dataGridViewCellStyle.Font;
			ForeColor = dataGridViewCellStyle.ForeColor;
			BackColor = dataGridViewCellStyle.BackColor;
		}

		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.Delete:
				case Keys.Back:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}

		/// <summary>The typed text when it is a number, else the current value.</summary>
		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			decimal d;
			if (!DGVNumericUpDownCell.TryNumber(Text, out d))
			{
				d = Value;
			}
			return Math.Max(Minimum, Math.Min(Maximum, decimal.Truncate(d))).ToString(CultureInfo.CurrentCulture);
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
			if (selectAll)
			{
				Select(0, Text.Length);
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			NotifyChanged();
		}

		protected override void OnValueChanged(EventArgs e)
		{
			base.OnValueChanged(e);
			NotifyChanged();
		}

		private void NotifyChanged()
		{
			_valueChanged = true;
			if (_grid != null)
			{
				_grid.NotifyCurrentCellDirty(true);
			}
		}
	}
}
