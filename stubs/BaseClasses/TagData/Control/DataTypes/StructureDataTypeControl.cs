// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes
{
	/// <summary>
	/// Editor for structure types. The member grid and its handlers are the driver's; this base
	/// only offers the hooks it overrides.
	/// </summary>
	public class StructureDataTypeControl : BaseDataTypeControl
	{
		// Text typed while a member row is being made from the new row; null when none is.
		private string _newRowText;

		public StructureDataTypeControl(EditDataTypeControl parent)
			: base(parent)
		{
			_MyTypeID = (uint)TagDataType.TypeID.Structure;
			Name = "StructureDataTypeControl";
			Size = new Size(376, 200);
		}

		/// <summary>A member grid added by the driver shows member types by name.</summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			DataGridView grid = e.Control as DataGridView;
			if (grid != null)
			{
				grid.CellFormatting += new DataGridViewCellFormattingEventHandler(MemberTypeCellFormatting);
				// Rows inherit this font; Mono leaves it empty otherwise, and row painting fails.
				grid.DefaultCellStyle.Font = grid.Font;
				grid.RowTemplate.DefaultCellStyle.Font = grid.Font;
				grid.CellBeginEdit += new DataGridViewCellCancelEventHandler(NewRowBeginEdit);
				grid.KeyPress += new KeyPressEventHandler(NewRowKeyPress);
				foreach (DataGridViewColumn c in grid.Columns)
				{
					DataGridViewComboBoxColumn column = c as DataGridViewComboBoxColumn;
					if (column != null)
					{
						MemberTypeCell cell = new MemberTypeCell();
						cell.DisplayStyleForCurrentCellOnly = column.DisplayStyleForCurrentCellOnly;
						column.CellTemplate = cell;
					}
				}
			}
		}

		// Mono's combo cell parses a chosen name only against the enum's names, so a tag file's own
		// type can't be chosen; this cell takes a list entry's name back to its type number.
		private class MemberTypeCell : DataGridViewComboBoxCell
		{
			public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
				System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
			{
				DataTypeItem item = FindItem(DataSource as IEnumerable ?? Items, o => o.TypeName.Equals(formattedValue));
				return item != null ? item.TypeID : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
			}
		}

		// The first entry of a member-type list that matches, or null.
		private static DataTypeItem FindItem(IEnumerable items, Predicate<DataTypeItem> match)
		{
			if (items != null)
			{
				foreach (object o in items)
				{
					DataTypeItem item = o as DataTypeItem;
					if (item != null && match(item))
					{
						return item;
					}
				}
			}
			return null;
		}

		// Typing into the grid's new row makes a member row with the driver's defaults and edits
		// that one (Mono's grid does not turn its new row into a row by itself).
		private void NewRowBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			if (e.RowIndex < 0 || e.RowIndex != grid.NewRowIndex)
			{
				return;
			}
			e.Cancel = true;
			// Mono begins the edit again for each message of the key stroke: one row is made.
			if (_newRowText != null)
			{
				return;
			}
			_newRowText = string.Empty;
			int column = e.ColumnIndex;
			BeginInvoke((MethodInvoker)delegate
			{
				int row = grid.Rows.Add();
				dataGridView_memberList_DefaultValuesNeeded(grid, new DataGridViewRowEventArgs(grid.Rows[row]));
				grid.CurrentCell = grid[column, row];
				grid.BeginEdit(true);
				TextBox box = grid.EditingControl as TextBox;
				if (box != null && _newRowText.Length > 0)
				{
					box.Text = _newRowText;
					box.SelectionStart = box.TextLength;
				}
				_newRowText = null;
			});
		}

		// The keys typed before the member row's editing box is there went to the grid.
		private void NewRowKeyPress(object sender, KeyPressEventArgs e)
		{
			if (_newRowText != null && !char.IsControl(e.KeyChar))
			{
				_newRowText += e.KeyChar;
			}
		}

		// A combo cell holding a type number is shown with the name of its list entry
		// (also for numbers that are not named members of the enum, e.g. a tag file's own types).
		private void MemberTypeCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			if (e.ColumnIndex < 0 || !(e.Value is BradeVel.BaseClasses.EditDriver.Def.TypeID))
			{
				return;
			}
			DataGridViewComboBoxColumn column = grid.Columns[e.ColumnIndex] as DataGridViewComboBoxColumn;
			DataTypeItem item = column == null ? null : FindItem(column.DataSource as IEnumerable ?? column.Items, o => o.TypeID.Equals(e.Value));
			if (item != null)
			{
				e.Value = item.TypeName;
				e.FormattingApplied = true;
			}
		}

		protected override void InitializeControls()
		{
			InitializeGridColumns();
			InitializeGridSortMode();
			InitializeContextMenuStrip();
		}

		protected virtual void InitializeGridColumns()
		{
		}

		protected virtual void ExpandWidthList(DataGridViewComboBoxColumn ctrl)
		{
		}

		protected virtual void InitializeGridSortMode()
		{
		}

		protected virtual void InitializeContextMenuStrip()
		{
		}

		/// <summary>The members as edited (TagInfo made by the tag file).</summary>
		protected virtual ArrayList MemberList
		{
			get { return new ArrayList(); }
		}

		protected virtual void ShowErrorIcon(TagInfo errorMemberInfo, string errorMessage)
		{
		}

		protected virtual void dataGridView_memberList_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
		}

		/// <summary>The member type a new row starts with.</summary>
		protected virtual DataTypeItem DefaultDatatype
		{
			get { return new DataTypeItem(); }
		}

		protected virtual void dataGridView_memberList_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
		{
		}

		protected virtual void toolStripMenuItem_add_member_Click(object sender, EventArgs e)
		{
		}

		protected virtual void toolStripMenuItem_delete_member_Click(object sender, EventArgs e)
		{
		}

		protected virtual List<DataGridViewRow> GetSortedRows(DataGridViewSelectedRowCollection rows)
		{
			return null;
		}

		protected virtual List<DataGridViewRow> GetReverseSortedRows(DataGridViewSelectedRowCollection rows)
		{
			return null;
		}

		protected virtual void SwapdataGridViewRow(int source, int destination)
		{
		}

		public virtual bool EnableSort
		{
			get { return false; }
			set { }
		}

		protected override void GetTagDataTypeAdditionalInfo(ref TagDataType datatype)
		{
		}
	}
}
