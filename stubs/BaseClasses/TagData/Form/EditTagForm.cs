// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
	/// <summary>
	/// Dialog that adds or edits one tag through an EditTagControl; OK stores the tag in the file.
	/// </summary>
	public class EditTagForm : System.Windows.Forms.Form
	{
		private readonly Panel _pnlControl;
		private readonly Panel _pnlButtons;
		private readonly Button _btnOK;
		private readonly Button _btnCancel;
		private EditTagControl _EditTag;

		public EditTagForm()
		{
			_pnlControl = new Panel();
			_pnlButtons = new Panel();
			_btnOK = new Button();
			_btnCancel = new Button();
			SuspendLayout();

			_btnOK.Text = "OK";
			_btnOK.Location = new Point(0, 4);
			_btnOK.Size = new Size(80, 24);
			_btnOK.Click += new EventHandler(OKClick);

			_btnCancel.Text = "Cancel";
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.Location = new Point(88, 4);
			_btnCancel.Size = new Size(80, 24);

			_pnlButtons.Controls.Add(_btnOK);
			_pnlButtons.Controls.Add(_btnCancel);
			_pnlButtons.Size = new Size(168, 32);
			_pnlButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			_pnlControl.Location = new Point(0, 0);
			_pnlControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			Controls.Add(_pnlControl);
			Controls.Add(_pnlButtons);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = _btnOK;
			CancelButton = _btnCancel;
			FitTo(new Size(330, 96));
			ResumeLayout(false);
		}

		/// <summary>Creates the editor control, shows the tag file's types and, when editing, the tag.</summary>
		public virtual void Initialize(TagFile tagFile, TagInfo tagInfo, IDriverAPIs DrvAPIs, bool EditMode)
		{
			if (_EditTag == null)
			{
				_EditTag = NewEditTagControl();
				_EditTag.Location = new Point(0, 0);
				_pnlControl.Controls.Add(_EditTag);
				FitTo(_EditTag.Size);
			}
			Text = EditMode ? "Edit Tag" : "Add Tag";
			_EditTag.Initialize(tagFile, tagInfo, EditMode);
		}

		protected virtual EditTagControl NewEditTagControl()
		{
			return new EditTagControl();
		}

		// Sizes the dialog to the editor plus the button row.
		private void FitTo(Size control)
		{
			int width = Math.Max(control.Width, _pnlButtons.Width + 16);
			ClientSize = new Size(width, control.Height + _pnlButtons.Height + 8);
			_pnlControl.Size = new Size(width, control.Height);
			_pnlButtons.Location = new Point(width - _pnlButtons.Width - 8, control.Height + 4);
		}

		private void OKClick(object sender, EventArgs e)
		{
			if (_EditTag != null && _EditTag.Commit())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
