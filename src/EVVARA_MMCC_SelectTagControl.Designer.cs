namespace BradeVel.Drivers.EVVARA_MMCC
{
    partial class EVVARA_MMCC_SelectTagControl
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVVARA_MMCC_SelectTagControl));
            this.lbSelectProfile = new System.Windows.Forms.Label();
            this._TagDataGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _SelectedTagDataList
            // 
            resources.ApplyResources(this._SelectedTagDataList, "_SelectedTagDataList");
            // 
            // _NewButton
            // 
            resources.ApplyResources(this._NewButton, "_NewButton");
            // 
            // _EditButton
            // 
            resources.ApplyResources(this._EditButton, "_EditButton");
            // 
            // _TagDataGroupBox
            // 
            this._TagDataGroupBox.Controls.Add(this.lbSelectProfile);
            resources.ApplyResources(this._TagDataGroupBox, "_TagDataGroupBox");
            this._TagDataGroupBox.Controls.SetChildIndex(this.lbSelectProfile, 0);
            this._TagDataGroupBox.Controls.SetChildIndex(this._SelectedTagDataList, 0);
            this._TagDataGroupBox.Controls.SetChildIndex(this._NewButton, 0);
            this._TagDataGroupBox.Controls.SetChildIndex(this._EditButton, 0);
            this._TagDataGroupBox.Controls.SetChildIndex(this._UseTagData, 0);
            // 
            // _UseTagData
            // 
            resources.ApplyResources(this._UseTagData, "_UseTagData");
            // 
            // lbSelectProfile
            // 
            resources.ApplyResources(this.lbSelectProfile, "lbSelectProfile");
            this.lbSelectProfile.Name = "lbSelectProfile";
            // 
            // EVVARA_MMCC_SelectTagControl
            // 
            this.Name = "EVVARA_MMCC_SelectTagControl";
            resources.ApplyResources(this, "$this");
            this._TagDataGroupBox.ResumeLayout(false);
            this._TagDataGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
