// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
	/// <summary>
	/// Dialog that adds or edits one data type through an EditDataTypeControl.
	/// OK calls the control's Add(); the dialog closes only when that returns 0.
	/// </summary>
	public class EditDataTypeForm : System.Windows.Forms.Form
	{
		protected Panel _pnlOKCancel;
		protected Panel _pnlControl;
		protected Button _btnOK;
		private readonly Button _btnCancel;
		protected EditDataTypeControl _EditDataType;

		public EditDataTypeForm()
		{
			_pnlOKCancel = new Panel();
			_pnlControl = new Panel();
			_btnOK = new Button();
			_btnCancel = new Button();
			_pnlOKCancel.SuspendLayout();
			SuspendLayout();

			OKCancelPanel.Fill(_pnlOKCancel, _btnOK, "OK", new EventHandler(OKClick), _btnCancel);
			_pnlOKCancel.Location = new Point(176, 64);

			_pnlControl.Name = "_pnlControl";
			_pnlControl.Location = new Point(8, 8);
			_pnlControl.Size = new Size(376, 48);
			_pnlControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			ClientSize = new Size(392, 101);
			Controls.Add(_pnlControl);
			Controls.Add(_pnlOKCancel);
			Name = "EditDataTypeForm";
			FormBorderStyle = FormBorderStyle.Sizable;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = _btnOK;
			CancelButton = _btnCancel;
			_pnlOKCancel.ResumeLayout(false);
			ResumeLayout(false);
		}

		protected virtual EditDataTypeControl NewEditDataTypeControl()
		{
			return new EditDataTypeControl();
		}

		/// <summary>Creates the editor control, hosts it and fills it.</summary>
		public virtual void Initialize(TagFile tagFile, TagDataType tagDataType, bool Edit)
		{
			_EditDataType = NewEditDataTypeControl();
			Add(_EditDataType);
			_EditDataType.Initialize(tagFile, tagDataType, Edit);
			Text = Edit ? "Edit Data Type" : "Add Data Type";
		}

		/// <summary>Puts the editor into _pnlControl; the dialog follows the editor's height.</summary>
		protected void Add(EditDataTypeControl ctrl)
		{
			ctrl.Location = new Point(0, 0);
			ctrl.Width = _pnlControl.ClientSize.Width;
			ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_pnlControl.Controls.Add(ctrl);
			ctrl.SizeChanged += new EventHandler(ControlSizeChanged);
			FitToControl(ctrl);
		}

		private void ControlSizeChanged(object sender, EventArgs e)
		{
			FitToControl((System.Windows.Forms.Control)sender);
		}

		// Grows or shrinks the dialog so that _pnlControl is exactly as high as the editor
		// and at least as wide as its minimum width.
		private void FitToControl(System.Windows.Forms.Control ctrl)
		{
			int dh = ctrl.Height - _pnlControl.ClientSize.Height;
			int dw = Math.Max(0, ctrl.MinimumSize.Width - _pnlControl.ClientSize.Width);
			if (dh != 0 || dw != 0)
			{
				ClientSize = new Size(ClientSize.Width + dw, ClientSize.Height + dh);
			}
		}

		private void OKClick(object sender, EventArgs e)
		{
			if (_EditDataType == null)
			{
				return;
			}
			// 255 and other codes: the control (or the driver) has already told the user.
			if (_EditDataType.Add() == 0)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
