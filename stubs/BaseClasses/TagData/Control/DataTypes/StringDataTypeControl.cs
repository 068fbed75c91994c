// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes
{
	/// <summary>
	/// Editor for string types: the length in characters (DataSize = 8 bits per character).
	/// </summary>
	public class StringDataTypeControl : BaseDataTypeControl
	{
		internal const uint STRING_TYPE_ID = 27;

		protected NumericUpDown _Length;
		private readonly Label _lengthTitle;
		private readonly Label _infoLabel;

		public StringDataTypeControl(EditDataTypeControl parent)
			: base(parent)
		{
			_MyTypeID = STRING_TYPE_ID;
			_lengthTitle = new Label();
			_Length = new NumericUpDown();
			_infoLabel = new InfoLabel();
			((System.ComponentModel.ISupportInitialize)_Length).BeginInit();
			SuspendLayout();

			_lengthTitle.Text = "Length:";
			_lengthTitle.Location = new Point(0, 3);
			_lengthTitle.Size = new Size(100, 16);

			_Length.Name = "_Length";
			_Length.Minimum = 1;
			_Length.Maximum = 512;
			_Length.Value = 1;
			_Length.Location = new Point(104, 0);
			_Length.Size = new Size(272, 20);
			_Length.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			_infoLabel.Name = "label_infomation";
			_infoLabel.AutoSize = false;
			_infoLabel.Location = new Point(0, 28);
			_infoLabel.Size = new Size(376, 13);
			_infoLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_infoLabel.Visible = false;

			Controls.Add(_lengthTitle);
			Controls.Add(_Length);
			Controls.Add(_infoLabel);
			Name = "StringDataTypeControl";
			Size = new Size(376, 24);
			((System.ComponentModel.ISupportInitialize)_Length).EndInit();
			ResumeLayout(false);
		}

		/// <summary>The longest string the tag file's data types allow, in characters.</summary>
		protected override void InitializeControls()
		{
			uint maxBits = TagFile.NewTagDataTypeHelper().GetMaxDataSize4String();
			if (maxBits >= 8)
			{
				_Length.Maximum = maxBits / 8;
			}
		}

		protected override void SetDefaultDataTypeInfo()
		{
			_Length.Value = 1;
		}

		protected override void SetCurrentDataTypeInfo()
		{
			decimal length = OldDataType.DataSize / 8;
			_Length.Value = Math.Min(_Length.Maximum, Math.Max(_Length.Minimum, length));
		}

		protected override void GetTagDataTypeAdditionalInfo(ref TagDataType datatype)
		{
			datatype.DataSize = (uint)_Length.Value * 8;
		}
	}
}
