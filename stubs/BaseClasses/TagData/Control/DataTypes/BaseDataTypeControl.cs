// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes
{
	/// <summary>
	/// Common base of the per-kind data type editors hosted by EditDataTypeControl.
	/// The constructor calls no hooks; EditDataTypeControl runs them through Setup().
	/// </summary>
	public class BaseDataTypeControl : UserControl
	{
		private const string INFO_LABEL_NAME = "label_infomation";

		protected uint _MyTypeID;
		private TagFile _tagFile;
		private TagDataType _oldDataType;
		private bool _isEditMode;

		public BaseDataTypeControl(EditDataTypeControl parent)
		{
			Name = "BaseDataTypeControl";
			Size = new Size(376, 24);
		}

		protected TagFile TagFile
		{
			get { return _tagFile; }
		}

		protected TagDataType OldDataType
		{
			get { return _oldDataType; }
		}

		protected bool IsEditMode
		{
			get { return _isEditMode; }
		}

		/// <summary>
		/// Builds a new data type from the editor and, when the tag file accepts it, stores it
		/// (in place of the edited one). The tag file's code is returned unchanged.
		/// </summary>
		public uint AddTagDataType(string name)
		{
			if (_tagFile == null)
			{
				return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
			}
			TagDataType dt = _tagFile.NewTagDataTypeHelper();
			dt.Name = name;
			dt.Type = _MyTypeID;
			GetTagDataTypeAdditionalInfo(ref dt);

			// Overwriting is allowed only for the edited type under its own name, so a rename
			// is still checked against the other names.
			bool overWrite = _isEditMode && _oldDataType != null
				&& string.Equals(_oldDataType.Name, name, StringComparison.OrdinalIgnoreCase);
			uint code = _tagFile.IsValidDataType(dt, overWrite);
			if (code == 0)
			{
				_tagFile.SetTagDataType(_isEditMode ? _oldDataType : null, dt);
			}
			else
			{
				NotifyAddTagDataTypeError(code, dt);
			}
			return code;
		}

		/// <summary>Puts new-type defaults into the editor.</summary>
		protected virtual void SetDefaultDataTypeInfo()
		{
		}

		/// <summary>When editing a type that is in use, says by what, below the editor.</summary>
		protected virtual void SetInfomationLabel()
		{
			if (!_isEditMode || _oldDataType == null)
			{
				return;
			}
			string text = string.Empty;
			uint no = _tagFile.GetDataTypeNo(_oldDataType.Name);
			TagInfo useTag;
			if (_tagFile.IsUsingDataTypeInTag(no, out useTag))
			{
				text = string.Format("Used by tag \"{0}\".", useTag.Name);
			}
			TagDataType useType;
			if (_tagFile.IsUsingDataTypeInDataType(no, out useType))
			{
				text += (text.Length != 0 ? "\n" : string.Empty) + string.Format("Used by data type \"{0}\".", useType.Name);
			}
			if (text.Length == 0)
			{
				return;
			}

			Label label = Controls[INFO_LABEL_NAME] as Label;
			bool created = label == null;
			if (created)
			{
				label = new InfoLabel();
				label.Name = INFO_LABEL_NAME;
				label.AutoSize = false;
				Controls.Add(label);
			}
			label.Text = text;
			label.Height = label.Font.Height * text.Split('\n').Length;
			label.Visible = true;
			Height += 8 + label.Height;
			if (created)
			{
				// A new label goes below everything else and stays there.
				label.SetBounds(0, Height - label.Height - 4, Width, label.Height);
				label.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			}
		}

		/// <summary>
		/// The note below an editor. Its height is set to Font.Height per line, into which Mono's
		/// label draws no line of its font; this one draws what fits.
		/// </summary>
		internal class InfoLabel : Label
		{
			protected override void OnPaint(PaintEventArgs e)
			{
				using (Brush brush = new SolidBrush(ForeColor))
				{
					e.Graphics.DrawString(Text, Font, brush, ClientRectangle);
				}
			}
		}

		/// <summary>Shows the edited type in the editor.</summary>
		protected virtual void SetCurrentDataTypeInfo()
		{
		}

		/// <summary>Locks the editor (the edited type is in use).</summary>
		protected virtual void SetControlReadOnly()
		{
			foreach (System.Windows.Forms.Control c in Controls)
			{
				if (!(c is Label))
				{
					c.Enabled = false;
				}
			}
		}

		/// <summary>Prepares the editor's own controls (lists, columns).</summary>
		protected virtual void InitializeControls()
		{
		}

		/// <summary>Fills the kind-specific parts (SubInfo, DataSize, ...) of a new data type.</summary>
		protected virtual void GetTagDataTypeAdditionalInfo(ref TagDataType datatype)
		{
		}

		/// <summary>Called when the tag file refused a new data type.</summary>
		public virtual void NotifyAddTagDataTypeError(uint errorCode, TagDataType dataType)
		{
		}

		/// <summary>Binds the editor to the tag file and runs the hooks in order.</summary>
		internal void Setup(TagFile tagFile, TagDataType oldDataType, bool editMode, bool readOnly)
		{
			_tagFile = tagFile;
			_oldDataType = oldDataType;
			_isEditMode = editMode;

			InitializeControls();
			if (editMode && oldDataType != null)
			{
				SetCurrentDataTypeInfo();
			}
			else
			{
				SetDefaultDataTypeInfo();
			}
			SetInfomationLabel();
			if (readOnly)
			{
				SetControlReadOnly();
			}
		}
	}
}
