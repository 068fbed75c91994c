// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes
{
	/// <summary>
	/// Editor for subrange types: a base type (those the tag file's subrange info accepts)
	/// and lower/upper limits inside that base type's range.
	/// </summary>
	public class SubRangeDataTypeControl : BaseDataTypeControl
	{
		private readonly Label _baseTitle;
		private readonly ComboBox _baseList;
		private readonly Label _rangeTitle;
		private readonly NumericUpDown _min;
		private readonly NumericUpDown _max;
		private SubRangeInfo _probe;

		public SubRangeDataTypeControl(EditDataTypeControl parent)
			: base(parent)
		{
			_MyTypeID = (uint)TagDataType.TypeID.SubRange;
			_baseTitle = new Label();
			_baseList = new ComboBox();
			_rangeTitle = new Label();
			_min = new NumericUpDown();
			_max = new NumericUpDown();
			SuspendLayout();

			_baseTitle.Text = "Base type:";
			_baseTitle.Location = new Point(0, 3);
			_baseTitle.Size = new Size(100, 16);

			_baseList.Name = "_BaseType";
			_baseList.DropDownStyle = ComboBoxStyle.DropDownList;
			_baseList.Location = new Point(104, 0);
			_baseList.Size = new Size(272, 21);
			_baseList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_baseList.SelectedIndexChanged += new EventHandler(BaseTypeChanged);

			_rangeTitle.Text = "Range:";
			_rangeTitle.Location = new Point(0, 30);
			_rangeTitle.Size = new Size(100, 16);

			_min.Name = "_LowRange";
			_max.Name = "_HighRange";
			_min.Location = new Point(104, 27);
			_min.Size = new Size(132, 20);
			_max.Location = new Point(244, 27);
			_max.Size = new Size(132, 20);
			_max.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			Controls.Add(_baseTitle);
			Controls.Add(_baseList);
			Controls.Add(_rangeTitle);
			Controls.Add(_min);
			Controls.Add(_max);
			Name = "SubRangeDataTypeControl";
			Size = new Size(376, 50);
			ResumeLayout(false);
		}

		/// <summary>Lists the base types the tag file's subrange info supports.</summary>
		protected override void InitializeControls()
		{
			_baseList.Items.Clear();
			_probe = TagFile.NewTagDataTypeHelper().CreateSubInfo(TagDataType.TypeID.SubRange) as SubRangeInfo;
			if (_probe == null)
			{
				return;
			}
			foreach (TypeID id in Enum.GetValues(typeof(TypeID)))
			{
				decimal low, high;
				if (_probe.IsSupportSubrangeBaseDataType(id) && _probe.GetRange(id, out low, out high))
				{
					_baseList.Items.Add(id);
				}
			}
		}

		protected override void SetDefaultDataTypeInfo()
		{
			if (_baseList.Items.Count > 0)
			{
				_baseList.SelectedIndex = 0;
			}
		}

		protected override void SetCurrentDataTypeInfo()
		{
			SubRangeInfo info = OldDataType.SubInfo as SubRangeInfo;
			int index = info != null ? _baseList.Items.IndexOf((TypeID)info.BaseType) : -1;
			_baseList.SelectedIndex = index >= 0 ? index : Math.Min(0, _baseList.Items.Count - 1);
			if (index >= 0)
			{
				_min.Value = info.LowRange;
				_max.Value = info.HighRange;
			}
		}

		protected override void GetTagDataTypeAdditionalInfo(ref TagDataType datatype)
		{
			SubRangeInfo info = datatype.CreateSubInfo(TagDataType.TypeID.SubRange) as SubRangeInfo;
			if (info == null || _baseList.SelectedItem == null)
			{
				return;
			}
			TypeID id = (TypeID)_baseList.SelectedItem;
			string name = TagFile.GetDataTypeName((uint)id);
			info.BaseType = (uint)id;
			info.BaseTypeName = string.IsNullOrEmpty(name) ? id.ToString() : name;
			info.LowRange = _min.Value;
			info.HighRange = _max.Value;
			datatype.SubInfo = info;
		}

		// The limits follow the chosen base type's range.
		private void BaseTypeChanged(object sender, EventArgs e)
		{
			decimal low, high;
			if (_probe == null || _baseList.SelectedItem == null || !_probe.GetRange((TypeID)_baseList.SelectedItem, out low, out high))
			{
				return;
			}
			foreach (NumericUpDown spin in new NumericUpDown[] { _min, _max })
			{
				spin.Minimum = decimal.MinValue;
				spin.Maximum = decimal.MaxValue;
				spin.Minimum = low;
				spin.Maximum = high;
			}
			_min.Value = low;
			_max.Value = high;
		}
	}
}
