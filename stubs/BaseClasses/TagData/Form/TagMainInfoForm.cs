// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
    /// <summary>
    /// The profile editor dialog: the driver's TagMainInfoControl above OK / Cancel. OK stores
    /// the name typed in the control into the profile.
    /// </summary>
    public class TagMainInfoForm : System.Windows.Forms.Form
    {
        protected Panel _pnlOKCancel;

        private readonly Button _btnOK;
        private readonly Button _btnCancel;
        private TagMainInfoControl _MainControl;

        public TagMainInfoForm()
        {
            _pnlOKCancel = new Panel();
            _btnOK = new Button();
            _btnCancel = new Button();
            _pnlOKCancel.SuspendLayout();
            SuspendLayout();

            _btnOK.Name = "_btnOK";
            _btnOK.Text = "OK";
            _btnOK.Size = new Size(80, 24);
            _btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnOK.Click += OKClick;
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Text = "Cancel";
            _btnCancel.Size = new Size(80, 24);
            _btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnCancel.DialogResult = DialogResult.Cancel;

            _pnlOKCancel.Name = "_pnlOKCancel";
            _pnlOKCancel.Dock = DockStyle.Bottom;
            _pnlOKCancel.Height = 40;
            _pnlOKCancel.Width = 640;
            _btnOK.Location = new Point(_pnlOKCancel.Width - 176, 8);
            _btnCancel.Location = new Point(_pnlOKCancel.Width - 88, 8);
            _pnlOKCancel.Controls.Add(_btnOK);
            _pnlOKCancel.Controls.Add(_btnCancel);

            Text = "Profile";
            ClientSize = new Size(640, 480);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            Controls.Add(_pnlOKCancel);

            _pnlOKCancel.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>Makes the control that edits the profile.</summary>
        protected virtual TagMainInfoControl NewTagMainInfoControl()
        {
            return new TagMainInfoControl();
        }

        public void Initialize(IDriverProperty dp, DriverTagData drvTagData, TagFile file)
        {
            Initialize(dp, drvTagData, file, null);
        }

        /// <summary>
        /// Shows a profile. A new profile gets drvTagData as its Parent here already (its name
        /// checks need the node's API table through it).
        /// </summary>
        public void Initialize(IDriverProperty dp, DriverTagData drvTagData, TagFile file, UsingTagInfomation usingTagInfo)
        {
            if (file != null && file.Parent == null)
            {
                file.Parent = drvTagData;
            }
            if (_MainControl != null)
            {
                Controls.Remove(_MainControl);
                _MainControl.Dispose();
            }
            _MainControl = NewTagMainInfoControl();
            _MainControl.Dock = DockStyle.Fill;
            Controls.Add(_MainControl);
            _MainControl.BringToFront();
            _MainControl.Initialize(dp, drvTagData, file, usingTagInfo);
        }

        /// <summary>Read-only viewing.</summary>
        public bool ViewMode
        {
            set
            {
                if (_MainControl != null)
                {
                    _MainControl.ViewMode = value;
                }
            }
        }

        /// <summary>The using-info as edited in this dialog (may be null).</summary>
        public UsingTagInfomation UsingTagInfomation
        {
            get { return _MainControl != null ? _MainControl.UsingTagInfo : null; }
        }

        /// <summary>Whether the profile was changed in this dialog.</summary>
        public CHANGE_TAG_STATUS ChangeTagStatus
        {
            get { return _MainControl != null ? _MainControl.ChangeTagStatus : CHANGE_TAG_STATUS.NOT_CHANGED; }
        }

        private void OKClick(object sender, EventArgs e)
        {
            if (_MainControl != null && !_MainControl.ApplyName())
            {
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
