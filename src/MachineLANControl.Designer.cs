namespace BradeVel.Drivers.EVVARA_MMCC
{
    partial class MachineLANControl
    {
        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合 true、破棄しない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            base.PerformClosed(this, new System.EventArgs());
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MachineLANControl));
            this.bnDefault = new System.Windows.Forms.Button();
            this.tpProfiles = new System.Windows.Forms.TabPage();
            this.lbProfileWarning = new System.Windows.Forms.Label();
            this._SelectTagControl = new BradeVel.Drivers.EVVARA_MMCC.EVVARA_MMCC_SelectTagControl();
            this.tabControlMachineLANControl = new System.Windows.Forms.TabControl();
            this.tpBasic = new System.Windows.Forms.TabPage();
            this.tbDeviceID = new System.Windows.Forms.TextBox();
            this.lbDeviceID = new System.Windows.Forms.Label();
            this.tbCustomerID = new System.Windows.Forms.TextBox();
            this.lbCustomerID = new System.Windows.Forms.Label();
            this.udProtocolVer = new System.Windows.Forms.NumericUpDown();
            this.lbProtocolVer = new System.Windows.Forms.Label();
            this.ipControl = new BradeVel.BaseClasses.EditDriver.IPControl();
            this.lbDestIpAddress = new System.Windows.Forms.Label();
            this.lbDestPortNo = new System.Windows.Forms.Label();
            this.udDestPortNo = new System.Windows.Forms.NumericUpDown();
            this.lbSeries = new System.Windows.Forms.Label();
            this.tpProfiles.SuspendLayout();
            this.tabControlMachineLANControl.SuspendLayout();
            this.tpBasic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udProtocolVer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDestPortNo)).BeginInit();
            this.SuspendLayout();
            // 
            // bnDefault
            // 
            resources.ApplyResources(this.bnDefault, "bnDefault");
            this.bnDefault.Name = "bnDefault";
            this.bnDefault.Click += new System.EventHandler(this.bnDefault_Click);
            // 
            // tpProfiles
            // 
            this.tpProfiles.Controls.Add(this.lbProfileWarning);
            this.tpProfiles.Controls.Add(this._SelectTagControl);
            resources.ApplyResources(this.tpProfiles, "tpProfiles");
            this.tpProfiles.Name = "tpProfiles";
            // 
            // lbProfileWarning
            // 
            resources.ApplyResources(this.lbProfileWarning, "lbProfileWarning");
            this.lbProfileWarning.Name = "lbProfileWarning";
            // 
            // _SelectTagControl
            // 
            this._SelectTagControl.CanEditTagData = null;
            this._SelectTagControl.EditClicked = null;
            resources.ApplyResources(this._SelectTagControl, "_SelectTagControl");
            this._SelectTagControl.Name = "_SelectTagControl";
            this._SelectTagControl.NewClicked = null;
            this._SelectTagControl.SelectedTagDataListSelectedIndexChange = null;
            this._SelectTagControl.UseTagDataCheckedChange = null;
            this._SelectTagControl.ViewMode = false;
            // 
            // tabControlMachineLANControl
            // 
            this.tabControlMachineLANControl.Controls.Add(this.tpBasic);
            this.tabControlMachineLANControl.Controls.Add(this.tpProfiles);
            resources.ApplyResources(this.tabControlMachineLANControl, "tabControlMachineLANControl");
            this.tabControlMachineLANControl.Name = "tabControlMachineLANControl";
            this.tabControlMachineLANControl.SelectedIndex = 0;
            // 
            // tpBasic
            // 
            this.tpBasic.Controls.Add(this.tbDeviceID);
            this.tpBasic.Controls.Add(this.lbDeviceID);
            this.tpBasic.Controls.Add(this.tbCustomerID);
            this.tpBasic.Controls.Add(this.lbCustomerID);
            this.tpBasic.Controls.Add(this.udProtocolVer);
            this.tpBasic.Controls.Add(this.lbProtocolVer);
            this.tpBasic.Controls.Add(this.ipControl);
            this.tpBasic.Controls.Add(this.lbDestIpAddress);
            this.tpBasic.Controls.Add(this.lbDestPortNo);
            this.tpBasic.Controls.Add(this.udDestPortNo);
            resources.ApplyResources(this.tpBasic, "tpBasic");
            this.tpBasic.Name = "tpBasic";
            // 
            // tbDeviceID
            // 
            resources.ApplyResources(this.tbDeviceID, "tbDeviceID");
            this.tbDeviceID.Name = "tbDeviceID";
            // 
            // lbDeviceID
            // 
            resources.ApplyResources(this.lbDeviceID, "lbDeviceID");
            this.lbDeviceID.Name = "lbDeviceID";
            // 
            // tbCustomerID
            // 
            resources.ApplyResources(this.tbCustomerID, "tbCustomerID");
            this.tbCustomerID.Name = "tbCustomerID";
            // 
            // lbCustomerID
            // 
            resources.ApplyResources(this.lbCustomerID, "lbCustomerID");
            this.lbCustomerID.Name = "lbCustomerID";
            // 
            // udProtocolVer
            // 
            resources.ApplyResources(this.udProtocolVer, "udProtocolVer");
            this.udProtocolVer.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.udProtocolVer.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udProtocolVer.Name = "udProtocolVer";
            this.udProtocolVer.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udProtocolVer.ValueChanged += new System.EventHandler(this.udProtocolVer_ValueChanged);
            // 
            // lbProtocolVer
            // 
            resources.ApplyResources(this.lbProtocolVer, "lbProtocolVer");
            this.lbProtocolVer.Name = "lbProtocolVer";
            // 
            // ipControl
            // 
            resources.ApplyResources(this.ipControl, "ipControl");
            this.ipControl.Name = "ipControl";
            // 
            // lbDestIpAddress
            // 
            resources.ApplyResources(this.lbDestIpAddress, "lbDestIpAddress");
            this.lbDestIpAddress.Name = "lbDestIpAddress";
            // 
            // lbDestPortNo
            // 
            resources.ApplyResources(this.lbDestPortNo, "lbDestPortNo");
            this.lbDestPortNo.Name = "lbDestPortNo";
            // 
            // udDestPortNo
            // 
            resources.ApplyResources(this.udDestPortNo, "udDestPortNo");
            this.udDestPortNo.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.udDestPortNo.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udDestPortNo.Name = "udDestPortNo";
            this.udDestPortNo.Value = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            // 
            // lbSeries
            // 
            resources.ApplyResources(this.lbSeries, "lbSeries");
            this.lbSeries.Name = "lbSeries";
            // 
            // MachineLANControl
            // 
            this.Controls.Add(this.tabControlMachineLANControl);
            this.Controls.Add(this.bnDefault);
            this.Name = "MachineLANControl";
            resources.ApplyResources(this, "$this");
            this.tpProfiles.ResumeLayout(false);
            this.tabControlMachineLANControl.ResumeLayout(false);
            this.tpBasic.ResumeLayout(false);
            this.tpBasic.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udProtocolVer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDestPortNo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
    }
}
