// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
	/// <summary>The OK / Cancel button panel the editor dialogs share.</summary>
	internal static class OKCancelPanel
	{
		/// <summary>Puts the two buttons into the panel (208 x 32, anchored bottom right).</summary>
		internal static void Fill(Panel panel, Button ok, string okText, EventHandler okClick, Button cancel)
		{
			ok.Name = "_btnOK";
			ok.Text = okText;
			ok.Location = new Point(8, 4);
			ok.Size = new Size(90, 24);
			ok.Click += okClick;

			cancel.Name = "_btnCancel";
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(110, 4);
			cancel.Size = new Size(90, 24);

			panel.Name = "_pnlOKCancel";
			panel.Controls.Add(ok);
			panel.Controls.Add(cancel);
			panel.Size = new Size(208, 32);
			panel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		}
	}
}
