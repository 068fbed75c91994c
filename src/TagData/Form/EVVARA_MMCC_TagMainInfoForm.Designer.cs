namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Form
{
    partial class EVVARA_MMCC_TagMainInfoForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVVARA_MMCC_TagMainInfoForm));
            this._pnlOKCancel.SuspendLayout();
            this.SuspendLayout();
            // 
            // EVVARA_MMCC_TagMainInfoForm
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "EVVARA_MMCC_TagMainInfoForm";
            this._pnlOKCancel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
