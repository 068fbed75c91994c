// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
	/// <summary>
	/// Import dialog hosting a TagImportControl. OK imports the analysed items into the tag file.
	/// </summary>
	public class TagImportForm : System.Windows.Forms.Form
	{
		protected Panel _pnlOKCancel;
		private readonly Panel _pnlControl;
		private readonly Button _btnOK;
		private readonly Button _btnCancel;
		private TagImportControl _ImportControl;

		public TagImportForm()
		{
			_pnlOKCancel = new Panel();
			_pnlControl = new Panel();
			_btnOK = new Button();
			_btnCancel = new Button();
			_pnlOKCancel.SuspendLayout();
			SuspendLayout();

			OKCancelPanel.Fill(_pnlOKCancel, _btnOK, "Import", new EventHandler(OKClick), _btnCancel);
			_pnlOKCancel.Location = new Point(280, 372);

			_pnlControl.Location = new Point(0, 0);
			_pnlControl.Size = new Size(496, 368);
			_pnlControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			ClientSize = new Size(496, 408);
			Controls.Add(_pnlControl);
			Controls.Add(_pnlOKCancel);
			Name = "TagImportForm";
			Text = "Import";
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = _btnOK;
			CancelButton = _btnCancel;
			_pnlOKCancel.ResumeLayout(false);
			ResumeLayout(false);
		}

		protected virtual TagImportControl NewTagImportControl()
		{
			return new TagImportControl();
		}

		/// <summary>Creates and fills the import control for the given tag file.</summary>
		public void Initialize(IDriverProperty dp, IDriverAPIs apis, TagFile file, uint plcCode)
		{
			if (_ImportControl == null)
			{
				_ImportControl = NewTagImportControl();
				_ImportControl.Dock = DockStyle.Fill;
				_pnlControl.Controls.Add(_ImportControl);
			}
			_ImportControl.Initialize(dp, apis, file, plcCode);
		}

		private void OKClick(object sender, EventArgs e)
		{
			if (_ImportControl != null && _ImportControl.Import())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
