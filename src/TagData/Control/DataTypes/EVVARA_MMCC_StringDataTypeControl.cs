/*
 * A WinForms editor for string data types that builds on the base string editor. It narrows the
 * inherited length box, defaults the length to 1, and in edit mode fills an info label with
 * messages naming a tag and a data type that use the data type being edited. A recursive name
 * search finds that label, which is then sized by hand and the control height grown to fit.
 */
using System;
using System.Text;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes;
using BradeVel.BaseClasses.EditDriver.Interface;
using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control.DataTypes
{
    public class EVVARA_MMCC_StringDataTypeControl : StringDataTypeControl
    {
        /// <summary>
        /// Designer container, created in InitializeComponent and released by Dispose when
        /// disposing.
        /// </summary>
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Resizes the inherited _Length box to 290 px wide within a control at least 400 px wide.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ((System.ComponentModel.ISupportInitialize)(this._Length)).BeginInit();
            this.SuspendLayout();
            // 
            // EVVARA_MMCC_StringDataTypeControl
            // 
            this.MinimumSize = new System.Drawing.Size(400, 0);
            this.Name = "EVVARA_MMCC_StringDataTypeControl";
            this.Size = new System.Drawing.Size(400, 24);
            // 
            // _Length
            // 
            this._Length.Size = new System.Drawing.Size(290, 20);
            ((System.ComponentModel.ISupportInitialize)(this._Length)).EndInit();
            this.ResumeLayout(false);
        }

        public EVVARA_MMCC_StringDataTypeControl(EditDataTypeControl parent)
            : base(parent)
        {
            InitializeComponent();
        }

        protected System.Windows.Forms.Control ControlGet(string strName)
        {
            return this.ControlGetHelper(this.Controls, strName);
        }

        /// <summary>
        /// Depth-first search: each control's descendants are checked before the control itself, so
        /// a nested match wins over a same-named ancestor. Siblings are scanned in collection order
        /// and null comes back when nothing matches.
        /// </summary>
        protected System.Windows.Forms.Control ControlGetHelper(System.Windows.Forms.Control.ControlCollection ctls, string strName)
        {
            //再帰呼び出し
            for (int i = 0; i < ctls.Count; i++)
            {
                System.Windows.Forms.Control ctl = ControlGetHelper(ctls[i].Controls, strName);
                if (ctl != null)
                {
                    return ctl;
                }
                if (ctls[i].Name == strName)
                {
                    return ctls[i];
                }
            }

            //見つからなければnullを返す
            return null;
        }

        protected override void SetDefaultDataTypeInfo()
        {
            // A new string data type starts with a length of 1.
            _Length.Value = 1;
        }

        //説明表示
        protected override void SetInfomationLabel()
        {
            System.Windows.Forms.Label label_infomation = (System.Windows.Forms.Label)ControlGet("label_infomation");
            label_infomation.Text = string.Empty;
            label_infomation.Visible = false;
            if (this.IsEditMode)
            {
                // データタイプが使われているタグやデータタイプがあるか
                uint Index = TagFile.GetDataTypeNo(OldDataType.Name);
                TagInfo useTag;
                // Only the single tag returned through the out parameter is named in the message.
                if (TagFile.IsUsingDataTypeInTag(Index, out useTag))
                {
                    label_infomation.Text = string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_ERROR_CANNOT_DELETE_DATATYPE_USED_BY_TAG"), useTag.Name);
                    label_infomation.Visible = true;
                }
                TagDataType useType;
                if (TagFile.IsUsingDataTypeInDataType(Index, out useType))
                {
                    // A newline separates the two messages only when the tag message is already
                    // present.
                    if (label_infomation.Text.Length != 0)
                    {
                        label_infomation.Text += "\n";
                    }
                    label_infomation.Text += string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_ERROR_CANNOT_DELETE_DATATYPE_USED_BY_OTHER_DATATYPE"), useType.Name);
                    label_infomation.Visible = true;
                }
                if (label_infomation.Text.Length != 0)
                {
                    //Labelはテキスト文を自動で改行しない
                    System.Drawing.Graphics gh = label_infomation.CreateGraphics();
                    string[] strs = label_infomation.Text.Split(new string[] { "\n" }, StringSplitOptions.None);
                    int lines = 0;
                    foreach (string str in strs)
                    {
                        System.Drawing.SizeF sizeDesc = gh.MeasureString(str, label_infomation.Font);
                        // Each line counts as its measured width divided by the label width,
                        // rounded up. For example, 450 px of text in a 200 px label gives
                        // ceil(2.25) = 3 lines, and an empty segment adds none.
                        lines += (int)System.Math.Ceiling(sizeDesc.Width / label_infomation.Width);
                    }
                    gh.Dispose();
                    label_infomation.Height = label_infomation.Font.Height * lines;
                    // The control grows by the label height plus an 8 px gap so the label is not
                    // clipped.
                    this.Height += 8 + label_infomation.Height;
                }
            }
        }
    }
}
