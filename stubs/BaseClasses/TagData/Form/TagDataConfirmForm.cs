// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
    /// <summary>A question with Yes / Yes to All / No / No to All / Cancel.</summary>
    public class TagDataConfirmForm : System.Windows.Forms.Form
    {
        public enum TagDataDialogResult
        {
            CANCEL,
            YES,
            YES_ALL,
            NO,
            NO_ALL,
        }

        /// <summary>"No" (the caller may disable it).</summary>
        public Button No;
        /// <summary>"No to All" (the caller may disable it).</summary>
        public Button NoAll;

        private TagDataDialogResult _Result = TagDataDialogResult.CANCEL;
        private bool _Answered;

        public TagDataConfirmForm(string caption, string message, Icon icon)
        {
            SuspendLayout();
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(470, 130);

            PictureBox picture = new PictureBox();
            picture.Location = new Point(12, 12);
            picture.Size = new Size(32, 32);
            if (icon != null)
            {
                picture.Image = icon.ToBitmap();
            }
            Controls.Add(picture);

            Label text = new Label();
            text.Name = "_Message";
            text.Text = message;
            text.Location = new Point(56, 12);
            text.Size = new Size(400, 64);
            Controls.Add(text);

            Button yes = AddButton("Yes", 10, TagDataDialogResult.YES);
            AddButton("Yes to All", 100, TagDataDialogResult.YES_ALL);
            No = AddButton("No", 190, TagDataDialogResult.NO);
            NoAll = AddButton("No to All", 280, TagDataDialogResult.NO_ALL);
            Button cancel = AddButton("Cancel", 370, TagDataDialogResult.CANCEL);
            AcceptButton = yes;
            CancelButton = cancel;
            ResumeLayout(false);
        }

        /// <summary>
        /// The answer. When the dialog was closed without its buttons, DialogResult counts:
        /// Yes -> YES, No -> NO, anything else -> CANCEL.
        /// </summary>
        public TagDataDialogResult DlgResult
        {
            get
            {
                if (_Answered)
                {
                    return _Result;
                }
                switch (DialogResult)
                {
                    case DialogResult.Yes:
                        return TagDataDialogResult.YES;
                    case DialogResult.No:
                        return TagDataDialogResult.NO;
                    default:
                        return TagDataDialogResult.CANCEL;
                }
            }
        }

        private Button AddButton(string text, int x, TagDataDialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.Location = new Point(x, 92);
            button.Size = new Size(84, 26);
            button.Click += delegate
            {
                _Result = result;
                _Answered = true;
                DialogResult = result == TagDataDialogResult.NO || result == TagDataDialogResult.NO_ALL
                    ? DialogResult.No
                    : result == TagDataDialogResult.CANCEL ? DialogResult.Cancel : DialogResult.Yes;
            };
            Controls.Add(button);
            return button;
        }
    }
}
