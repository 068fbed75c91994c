// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
	/// <summary>
	/// Small window shown while a file is analysed.
	/// </summary>
	public class TagDataProgressForm : System.Windows.Forms.Form
	{
		private readonly Label _countLabel;

		public TagDataProgressForm()
		{
			_countLabel = new Label();
			SuspendLayout();

			_countLabel.Location = new Point(12, 20);
			_countLabel.Size = new Size(256, 20);
			_countLabel.Text = "Reading...";

			ClientSize = new Size(280, 60);
			Controls.Add(_countLabel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Analyzing";
			ResumeLayout(false);
		}

		/// <summary>Takes the owner of the driver's counter; no count is shown.</summary>
		public void SetCounterOwner(ICounterOwner owner)
		{
		}
	}
}
