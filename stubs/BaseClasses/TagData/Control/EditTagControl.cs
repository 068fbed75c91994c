// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
	/// <summary>
	/// Editor for one tag: name, data type and scope. A driver adds its own fields and hooks.
	/// </summary>
	public class EditTagControl : UserControl
	{
		protected Label _TagNameTitle;
		protected Label _DataTypeTitle;
		protected Label _ScopeNameTitle;
		protected TextBox _TagNameTxt;
		protected ComboBox _DataTypeList;
		protected ComboBox _ScopeList;

		protected TagFile _TagFile;
		protected bool _EditMode;
		protected TagInfo _OldTagInfo;

		public EditTagControl()
		{
			_TagNameTitle = new Label();
			_DataTypeTitle = new Label();
			_ScopeNameTitle = new Label();
			_TagNameTxt = new TextBox();
			_DataTypeList = new ComboBox();
			_ScopeList = new ComboBox();
			SuspendLayout();

			_TagNameTitle.Name = "_TagNameTitle";
			_TagNameTitle.Text = "Name:";
			_TagNameTitle.Location = new Point(8, 11);
			_TagNameTitle.Size = new Size(100, 16);

			_TagNameTxt.Name = "_TagNameTxt";
			_TagNameTxt.Location = new Point(112, 8);
			_TagNameTxt.Size = new Size(208, 20);

			_DataTypeTitle.Name = "_DataTypeTitle";
			_DataTypeTitle.Text = "Data type:";
			_DataTypeTitle.Location = new Point(8, 39);
			_DataTypeTitle.Size = new Size(100, 16);

			_DataTypeList.Name = "_DataTypeList";
			_DataTypeList.DropDownStyle = ComboBoxStyle.DropDownList;
			_DataTypeList.Location = new Point(112, 36);
			_DataTypeList.Size = new Size(208, 21);

			_ScopeNameTitle.Name = "_ScopeNameTitle";
			_ScopeNameTitle.Text = "Scope:";
			_ScopeNameTitle.Location = new Point(8, 67);
			_ScopeNameTitle.Size = new Size(100, 16);

			_ScopeList.Name = "_ScopeList";
			_ScopeList.DropDownStyle = ComboBoxStyle.DropDownList;
			_ScopeList.Location = new Point(112, 64);
			_ScopeList.Size = new Size(208, 21);

			Controls.Add(_TagNameTitle);
			Controls.Add(_TagNameTxt);
			Controls.Add(_DataTypeTitle);
			Controls.Add(_DataTypeList);
			Controls.Add(_ScopeNameTitle);
			Controls.Add(_ScopeList);
			Name = "EditTagControl";
			Size = new Size(330, 96);
			ResumeLayout(false);
			PerformLayout();
		}

		protected virtual void UpdateDataTypeList4Basic()
		{
		}

		protected virtual void UpdateDataTypeList4UserDefined()
		{
		}

		protected virtual void SetDefaultDataTypeInfo()
		{
		}

		/// <summary>Copies driver-specific fields into the new tag; false keeps the editor open.</summary>
		protected virtual bool SetAdditionalInfo(TagInfo Info)
		{
			return true;
		}

		/// <summary>Shows driver-specific fields of the edited tag.</summary>
		protected virtual void UpdateAdditionalInfo()
		{
		}

		/// <summary>0 = the tag may be stored, else an error code for TagDef.GetErrorString.</summary>
		protected virtual uint IsValid(TagInfo info, object addrInfo)
		{
			return 0;
		}

		/// <summary>Fills the editor (called by EditTagForm.Initialize).</summary>
		internal void Initialize(TagFile tagFile, TagInfo tagInfo, bool editMode)
		{
			_TagFile = tagFile;
			_OldTagInfo = tagInfo;
			_EditMode = editMode;

			_ScopeList.Items.Clear();
			_ScopeList.Items.Add(string.Empty);
			_ScopeList.SelectedIndex = 0;

			_DataTypeList.Items.Clear();
			UpdateDataTypeList4Basic();
			UpdateDataTypeList4UserDefined();
			SetDefaultDataTypeInfo();

			if (_EditMode && _OldTagInfo != null)
			{
				_TagNameTxt.Text = _OldTagInfo.Name;
				_DataTypeList.Text = _OldTagInfo.TypeName;
				UpdateAdditionalInfo();
			}
		}

		/// <summary>
		/// Builds the tag from the editor, validates it and stores it in the tag file.
		/// False (after a message) keeps the editor open.
		/// </summary>
		internal bool Commit()
		{
			string typeName = _DataTypeList.Text;
			TagInfo info = _TagFile.NewTagInfoHelper();
			info.Name = _TagNameTxt.Text.Trim();
			info.TypeName = typeName;
			info.Type = _TagFile.GetDataTypeNo(typeName);
			if (_OldTagInfo != null)
			{
				info.SetUsingFlag(_OldTagInfo.GetUsingFlag());
			}

			if (!SetAdditionalInfo(info))
			{
				return false;
			}

			// A tag needs a known data type.
			uint code = info.Type == 0 ? (uint)StatusCodes.STATUS_CODE_INVALID_PARAM : IsValid(info, null);
			if (code != 0)
			{
				System.Windows.Forms.Form form = FindForm();
				MessageBox.Show(form, TagDef.GetErrorString(code, info.Name), form != null ? form.Text : string.Empty,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

			_TagFile.SetTagInfo(_EditMode ? _OldTagInfo : null, info);
			return true;
		}
	}
}
