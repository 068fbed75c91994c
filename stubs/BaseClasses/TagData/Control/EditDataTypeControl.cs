// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
	/// <summary>
	/// Editor for one data type: its name, its kind (string, structure, subrange) and the
	/// kind's own editor below, one of which is visible at a time.
	/// </summary>
	public class EditDataTypeControl : UserControl
	{
		protected ComboBox _DataTypeSelectList;
		protected Panel _DatatypePnl;
		protected TextBox _DataTypeName;

		private readonly Label _nameTitle;
		private readonly Label _kindTitle;
		// One entry per item of _DataTypeSelectList, same order.
		private readonly List<BaseDataTypeControl> _kindControls = new List<BaseDataTypeControl>();

		public EditDataTypeControl()
		{
			_nameTitle = new Label();
			_kindTitle = new Label();
			_DataTypeName = new TextBox();
			_DataTypeSelectList = new ComboBox();
			_DatatypePnl = new Panel();
			SuspendLayout();

			_nameTitle.Text = "Name:";
			_nameTitle.Location = new Point(0, 3);
			_nameTitle.Size = new Size(100, 16);

			_DataTypeName.Name = "_DataTypeName";
			_DataTypeName.Location = new Point(104, 0);
			_DataTypeName.Size = new Size(272, 20);
			_DataTypeName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			_kindTitle.Text = "Kind:";
			_kindTitle.Location = new Point(0, 29);
			_kindTitle.Size = new Size(100, 16);

			_DataTypeSelectList.Name = "_DataTypeSelectList";
			_DataTypeSelectList.DropDownStyle = ComboBoxStyle.DropDownList;
			_DataTypeSelectList.Location = new Point(104, 26);
			_DataTypeSelectList.Size = new Size(272, 21);
			_DataTypeSelectList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_DataTypeSelectList.SelectedIndexChanged += new EventHandler(KindChanged);

			_DatatypePnl.Name = "_DatatypePnl";
			_DatatypePnl.Location = new Point(0, 54);
			_DatatypePnl.Size = new Size(376, 0);
			_DatatypePnl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			Controls.Add(_nameTitle);
			Controls.Add(_DataTypeName);
			Controls.Add(_kindTitle);
			Controls.Add(_DataTypeSelectList);
			Controls.Add(_DatatypePnl);
			Name = "EditDataTypeControl";
			Size = new Size(376, 54);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>0 = the data type was added (the form then closes).</summary>
		public virtual uint Add()
		{
			return 0;
		}

		/// <summary>The editor of the selected kind, or null.</summary>
		protected BaseDataTypeControl GetSelectedCtrl()
		{
			int i = _DataTypeSelectList.SelectedIndex;
			return (i >= 0 && i < _kindControls.Count) ? _kindControls[i] : null;
		}

		protected virtual StringDataTypeControl CreateStringDataTypeControl()
		{
			return new StringDataTypeControl(this);
		}

		protected virtual StructureDataTypeControl CreateStructureDataTypeControl()
		{
			return new StructureDataTypeControl(this);
		}

		/// <summary>
		/// Creates the kind editors and fills them. When editing, only the edited type's kind
		/// is offered and its name is shown.
		/// </summary>
		public void Initialize(TagFile tagFile, TagDataType tagDataType, bool Edit)
		{
			bool edit = Edit && tagDataType != null;
			string editedKind = edit ? KindOf(tagDataType) : null;
			bool inUse = edit && tagFile.IsUsingDataType(tagDataType);

			_DataTypeSelectList.Items.Clear();
			_kindControls.Clear();
			_DatatypePnl.Controls.Clear();

			if (editedKind == null || editedKind == TagDef.TYPENAME_STRING)
			{
				AddKind(TagDef.TYPENAME_STRING, CreateStringDataTypeControl(), tagFile, tagDataType, edit, inUse);
			}
			if (editedKind == null || editedKind == TagDef.TYPENAME_STRUCTURE)
			{
				AddKind(TagDef.TYPENAME_STRUCTURE, CreateStructureDataTypeControl(), tagFile, tagDataType, edit, inUse);
			}
			if (editedKind == null || editedKind == TagDef.TYPENAME_SUBRANGE)
			{
				AddKind(TagDef.TYPENAME_SUBRANGE, new SubRangeDataTypeControl(this), tagFile, tagDataType, edit, inUse);
			}

			if (edit)
			{
				_DataTypeName.Text = tagDataType.Name;
				_DataTypeSelectList.Enabled = false;
			}
			if (_DataTypeSelectList.Items.Count > 0)
			{
				_DataTypeSelectList.SelectedIndex = 0;
			}
		}

		// Sets one kind editor up in the order the driver's overrides expect.
		private void AddKind(string kind, BaseDataTypeControl ctrl, TagFile tagFile, TagDataType dt, bool edit, bool inUse)
		{
			if (ctrl == null)
			{
				return;
			}
			ctrl.Visible = false;
			ctrl.Location = new Point(0, 0);
			ctrl.Width = _DatatypePnl.ClientSize.Width;
			ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_DatatypePnl.Controls.Add(ctrl);
			ctrl.Setup(tagFile, edit ? dt : null, edit, inUse);
			ctrl.SizeChanged += new EventHandler(KindControlSizeChanged);
			_kindControls.Add(ctrl);
			_DataTypeSelectList.Items.Add(kind);
		}

		// The kind name of an existing data type, or null when no editor handles it.
		private static string KindOf(TagDataType dt)
		{
			if (dt.SubInfo is SubRangeInfo)
			{
				return TagDef.TYPENAME_SUBRANGE;
			}
			if (dt.SubInfo is StructureInfo || dt.Type == (uint)TagDataType.TypeID.Structure)
			{
				return TagDef.TYPENAME_STRUCTURE;
			}
			if (dt.Type == StringDataTypeControl.STRING_TYPE_ID)
			{
				return TagDef.TYPENAME_STRING;
			}
			return string.Empty;
		}

		private void KindChanged(object sender, EventArgs e)
		{
			BaseDataTypeControl selected = GetSelectedCtrl();
			foreach (BaseDataTypeControl ctrl in _kindControls)
			{
				ctrl.Visible = ctrl == selected;
			}
			if (selected != null)
			{
				// Added again so that its window is made visible too (Mono leaves a grid made
				// while hidden undrawn).
				_DatatypePnl.Controls.Remove(selected);
				_DatatypePnl.Controls.Add(selected);
			}
			FitToKind();
		}

		private void KindControlSizeChanged(object sender, EventArgs e)
		{
			if (sender == GetSelectedCtrl())
			{
				FitToKind();
			}
		}

		// The panel and this control follow the height of the visible kind editor.
		private void FitToKind()
		{
			BaseDataTypeControl selected = GetSelectedCtrl();
			int h = selected != null ? selected.Height : 0;
			if (selected != null && selected.MinimumSize.Width > Width)
			{
				Width = selected.MinimumSize.Width;
			}
			Height = _DatatypePnl.Top + h;
			_DatatypePnl.Height = h;
		}
	}
}
