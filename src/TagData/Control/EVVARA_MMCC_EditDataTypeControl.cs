/*
 * A Windows Forms control that edits tag data types for this driver. It applies localized designer
 * resources to the inherited list, panel and name controls. Add hands the typed name to whichever
 * data-type control is selected and reports the result code. The base class's factory hooks are
 * overridden so string and structure editing use this driver's own controls, each given this
 * control as its owner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control.DataTypes;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control
{
    public class EVVARA_MMCC_EditDataTypeControl : EditDataTypeControl
    {
        #region --- Components Designer ---
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer container is disposed only when disposing managed resources and it has been
        /// created; base disposal always runs afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while resources are applied so the inherited controls are laid out
        /// once at the end; the minimum size fixes the width at 400 and leaves the height
        /// unconstrained.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVVARA_MMCC_EditDataTypeControl));
            this.SuspendLayout();
            // 
            // _DataTypeSelectList
            // 
            resources.ApplyResources(this._DataTypeSelectList, "_DataTypeSelectList");
            //
            // _DatatypePnl
            //
            resources.ApplyResources(this._DatatypePnl, "_DatatypePnl");
            // 
            // _DataTypeName
            // 
            resources.ApplyResources(this._DataTypeName, "_DataTypeName");
            // 
            // EVVARA_MMCC_EditDataTypeControl
            // 
            this.MinimumSize = new System.Drawing.Size(400, 0);
            this.Name = "EVVARA_MMCC_EditDataTypeControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EVVARA_MMCC_EditDataTypeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// データタイプの追加
        /// </summary>
        /// <returns></returns>
        public override uint Add()
        {
            uint ret = 0;
            // Null means no data-type control is selected, and that case skips adding.
            BaseDataTypeControl selectedCtrl = GetSelectedCtrl();
            if (selectedCtrl != null)
            {
                ret = selectedCtrl.AddTagDataType(_DataTypeName.Text);
            }
            else
            {
                // With no selection the maximum uint stands in as the result and goes through the
                // same message check as a real code.
                ret = UInt32.MaxValue;
            }

            // エラーメッセージ
            if (ret != 255 && ret != TagDef.NO_ERR)
            {
                // A message is shown for every code except 255 and NO_ERR. The code is returned in
                // every case, so the caller can still act on it.
                MessageBox.Show(FindForm(), TagDef.GetErrorString(ret, string.Empty), base.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return ret;
        }

        #region -- For TagDataType --

        /// <summary>
        /// データ型(文字列)用コントロールの生成
        /// </summary>
        /// <returns></returns>
        protected override StringDataTypeControl CreateStringDataTypeControl()
        {
            // Passing this control lets the created control work with its owner.
            return new EVVARA_MMCC_StringDataTypeControl(this);
        }

        /// <summary>
        /// データ型(構造体)編集用のコントロールの生成
        /// </summary>
        /// <returns></returns>
        protected override StructureDataTypeControl CreateStructureDataTypeControl()
        {
            return new EVVARA_MMCC_StructureDataTypeControl(this);
        }
        #endregion
    }
}
