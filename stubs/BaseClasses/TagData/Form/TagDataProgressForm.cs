// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
	/// <summary>
	/// Small window shown while a file is analysed; shows the count of its counter's owner.
	/// </summary>
	public class TagDataProgressForm : System.Windows.Forms.Form
	{
		private readonly Label _countLabel;
		private readonly Timer _timer;
		private ICounterOwner _owner;

		public TagDataProgressForm()
		{
			_countLabel = new Label();
			_timer = new Timer();
			SuspendLayout();

			_countLabel.Location = new Point(12, 20);
			_countLabel.Size = new Size(256, 20);
			_countLabel.Text = "Reading...";

			_timer.Interval = 200;
			_timer.Tick += new EventHandler(TimerTick);

			ClientSize = new Size(280, 60);
			Controls.Add(_countLabel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Analyzing";
			ResumeLayout(false);
		}

		/// <summary>Follows the count of this owner's counter.</summary>
		public void SetCounterOwner(ICounterOwner owner)
		{
			_owner = owner;
			UpdateCount();
			_timer.Enabled = owner != null;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			UpdateCount();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			_timer.Enabled = false;
			base.OnFormClosed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_timer.Dispose();
			}
			base.Dispose(disposing);
		}

		private void TimerTick(object sender, EventArgs e)
		{
			UpdateCount();
		}

		private void UpdateCount()
		{
			Counter counter = _owner != null ? _owner.Counter : null;
			if (counter != null)
			{
				_countLabel.Text = string.Format("Items read: {0}", counter.Count);
			}
		}
	}
}
