namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control
{
    partial class EVVARA_MMCC_EditTagControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVVARA_MMCC_EditTagControl));
            this._CommentTitle = new System.Windows.Forms.Label();
            this._CommentTxt = new System.Windows.Forms.TextBox();
            this._udCommandCode = new System.Windows.Forms.NumericUpDown();
            this._CommandCode = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._udCommandCode)).BeginInit();
            this.SuspendLayout();
            // 
            // _TagNameTitle
            // 
            resources.ApplyResources(this._TagNameTitle, "_TagNameTitle");
            // 
            // _DataTypeTitle
            // 
            resources.ApplyResources(this._DataTypeTitle, "_DataTypeTitle");
            // 
            // _TagNameTxt
            // 
            resources.ApplyResources(this._TagNameTxt, "_TagNameTxt");
            // 
            // _DataTypeList
            // 
            resources.ApplyResources(this._DataTypeList, "_DataTypeList");
            // 
            // _ScopeList
            // 
            resources.ApplyResources(this._ScopeList, "_ScopeList");
            // 
            // _CommentTitle
            // 
            resources.ApplyResources(this._CommentTitle, "_CommentTitle");
            this._CommentTitle.Name = "_CommentTitle";
            // 
            // _CommentTxt
            // 
            resources.ApplyResources(this._CommentTxt, "_CommentTxt");
            this._CommentTxt.Name = "_CommentTxt";
            // 
            // _udCommandCode
            // 
            resources.ApplyResources(this._udCommandCode, "_udCommandCode");
            this._udCommandCode.Hexadecimal = true;
            this._udCommandCode.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._udCommandCode.Name = "_udCommandCode";
            // 
            // _CommandCode
            // 
            resources.ApplyResources(this._CommandCode, "_CommandCode");
            this._CommandCode.Name = "_CommandCode";
            // 
            // EVVARA_MMCC_EditTagControl
            // 
            this.Controls.Add(this._udCommandCode);
            this.Controls.Add(this._CommentTxt);
            this.Controls.Add(this._CommandCode);
            this.Controls.Add(this._CommentTitle);
            this.Name = "EVVARA_MMCC_EditTagControl";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this._CommentTitle, 0);
            this.Controls.SetChildIndex(this._CommandCode, 0);
            this.Controls.SetChildIndex(this._TagNameTxt, 0);
            this.Controls.SetChildIndex(this._CommentTxt, 0);
            this.Controls.SetChildIndex(this._udCommandCode, 0);
            this.Controls.SetChildIndex(this._ScopeList, 0);
            this.Controls.SetChildIndex(this._ScopeNameTitle, 0);
            this.Controls.SetChildIndex(this._TagNameTitle, 0);
            this.Controls.SetChildIndex(this._DataTypeTitle, 0);
            this.Controls.SetChildIndex(this._DataTypeList, 0);
            ((System.ComponentModel.ISupportInitialize)(this._udCommandCode)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _CommentTitle;
        private System.Windows.Forms.NumericUpDown _udCommandCode;
        private System.Windows.Forms.Label _CommandCode;
        private System.Windows.Forms.TextBox _CommentTxt;
    }
}
