/*
 * Imports tags into this driver from a vendor CSV file. Initialize must run first. It sets up the
 * inherited file dialog with this driver's filter and title. AnalyzeVender accepts only .csv
 * files, opens them through EVVARA_MMCC_ImportHandler, and returns the data-type and tag lists
 * with an ImportLog. After analysis and after import, the two ShowDlg overrides read the shared
 * _AnalyzeLog and _ImportLog fields and report the outcome in message boxes. The analysis tag list
 * is shown in this driver's own list view.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control
{
    public class EVVARA_MMCC_TagImportControl : TagImportControl
    {
        #region --- Components Designer ---
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EVVARA_MMCC_TagImportControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="DrvAPIs"></param>
        /// <param name="File"></param>
        /// <param name="MyPlcCode"></param>
        public override void Initialize(IDriverProperty dp, IDriverAPIs DrvAPIs, TagFile File, uint MyPlcCode)
        {
            // The dialog settings below run after the base setup, so they take precedence over any
            // values the base assigns to the same properties.
            base.Initialize(dp, DrvAPIs, File, MyPlcCode);

            // The shown path is the dialog's initial directory joined with its file name, for
            // example a folder "dir" and "tags.csv" give "dir\tags.csv".
            _SelectImportFilePath.Text = Path.Combine(_SelectImportFilePathDialog.InitialDirectory, _SelectImportFilePathDialog.FileName);
            // The driver's filter comes first, joined to the common filter with "|", so the dialog
            // lists the driver entries ahead of the common ones.
            _SelectImportFilePathDialog.Filter = EVVARA_MMCC_TAG_Def.GetString("IMPORT_FILTER_MODEL") + "|" + TagDef.GetString("IMPORT_FILTER_MODEL");
            _SelectImportFilePathDialog.Title = EVVARA_MMCC_TAG_Def.GetString("SelectImportFilePathDialogTitle");
        }

        /// <summary>
        /// ProEXフォーマットの初期ファイルフィルタインデックスを返す。
        /// </summary>
        protected override int GetProEXFormatImportFilterIndex
        {
            // A fixed index that the base uses as the starting filter for this format.
            get { return 2; }
        }


        /// <summary>
        /// データの解析(拡張子が.csvの場合のみ)
        /// ベンダー固有フォーマットのデータをProEX互換の形式に変換
        /// </summary>
        /// <param name="progDlg">プログレスダイアログ</param>
        /// <param name="importFileInfo">インポートファイル情報</param>
        /// <param name="ExportInfo">エクスポートファイル情報</param>
        /// <param name="DataTypeList">インポートデータタイプリスト</param>
        /// <param name="TagList">インポートタグリスト</param>
        /// <returns>インポートログ</returns>
        protected override ImportLog AnalyzeVender(TagDataProgressForm progDlg, ImportFileInfo importFileInfo,
                                                    out ExportDriverInfo ExportInfo, out ArrayList DataTypeList, out ArrayList TagList,
                                                    out ArrayList ScopeList, out ArrayList AddrInfoList)
        {
            // This helper becomes the parent of the file object read below.
            DriverTagData tagData = _DrvProp.NewDriverTagDataHelper();

            // Every out parameter is assigned before the first return. ExportInfo stays null, and
            // the scope and address lists stay empty on every path; only the data-type and tag
            // lists are filled, by the handler.
            ExportInfo = null;
            DataTypeList = new ArrayList();
            TagList = new ArrayList();
            ScopeList = new ArrayList();
            AddrInfoList = new ArrayList();

            // 拡張子 check
            string extension = Path.GetExtension(importFileInfo.FilePath).ToLower();
            // The comparison is case-insensitive because of ToLower, so ".CSV" passes. A path with
            // no extension gives an empty string and is rejected. A rejected file gets FatalError
            // 5 and is never opened.
            if (extension.CompareTo(".csv") != 0)
            {
                ImportLog NewLog = new ImportLog(ImportLog.WorkKind.Analyze, importFileInfo.FilePath);
                NewLog.FatalError = 5;
                return NewLog;
            }

            // CSVのファイルを開く
            EVVARA_MMCC_TagFile mmccDataFromFile = (EVVARA_MMCC_TagFile)_DrvProp.NewTagFileHelper();
            mmccDataFromFile.Parent = tagData;

            // The handler gets the progress dialog, the empty file object and the path, and later
            // fills the lists from the file it opened.
            EVVARA_MMCC_ImportHandler analyzeHandler = new EVVARA_MMCC_ImportHandler(progDlg, mmccDataFromFile, importFileInfo.FilePath);
            if (analyzeHandler.Open() != RETURN_CODE.SUCCESS)
            {
                // If opening fails, analysis ends with FatalError 6 and the lists stay empty.
                ImportLog NewLog = new ImportLog(ImportLog.WorkKind.Analyze, importFileInfo.FilePath);
                NewLog.FatalError = 6;
                return NewLog;
            }

            // ファイルから解析データ取得
            return analyzeHandler.GetAnalyzeData(out DataTypeList, out TagList);
        }


        /// <summary>
        /// 解析終了後の処理
        /// XMLファイルからタグCSVファイルへの変換の場合は変換失敗時にエラーメッセージを表示
        /// </summary>
        /// <returns></returns>
        protected override void AnalyzeCompleteShowDlg()
        {
            // ログがなくなるパスもあるので、Nullのチェック
            if (_AnalyzeLog == null)
            {
                // With no log there is nothing to report, so no message is shown.
                return;
            }

            // FatalError 7 gets the mismatch message. Any other value, including fatal ones, falls
            // through to the error-count check.
            if (_AnalyzeLog.FatalError != 7)
            {
                // 取り込みデータの解析エラー
                uint All = _AnalyzeLog[ImportLog.DataKind.DataType].ErrorCount;
                All += _AnalyzeLog[ImportLog.DataKind.Tag].ErrorCount;
                // Data-type and tag errors are summed, for example 2 and 0 give 2, and a message
                // is shown whenever the sum is not zero.
                if (All != 0)
                {
                    string err_msg = EVVARA_MMCC_TAG_Def.GetString("MSG_IMPORT_ERRORS");
                    MessageBox.Show(FindForm(), err_msg, base.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                // フォーマットミスマッチ
                string err_msg = TagDef.GetString("FILE_SETTING_MISMATCH");
                MessageBox.Show(FindForm(), err_msg, base.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }


        /// <summary>
        /// インポート終了時にメッセージを表示します
        /// </summary>
        protected override void ImportCompleteShowDlg()
        {
            string fileName;
            // The log is written before the null check, so this call runs even when the base
            // handles the message. An err of 0 selects the success wording below.
            uint err = OutputImportLog(out fileName);

            // Asterisk is the default icon and becomes Exclamation only when a fatal error is
            // present.
            MessageBoxIcon icon = MessageBoxIcon.Asterisk;
            string mes = string.Empty;
            if (_ImportLog != null)
            {
                // FatalError
                if (_ImportLog.FatalError == TagDef.NO_ERR)
                {
                    mes = TagDef.GetString("XML_INFO_IMPORT_SUCCESS");
                }
                else
                {
                    icon = MessageBoxIcon.Exclamation;
                    mes = TagDef.GetErrorString(_ImportLog.FatalError, "");
                }
                // ログ出力
                if (_UseLogFile.Checked)
                {
                    // The log-file note is added only when the user ticked log output.
                    if (err == 0)
                    {
                        mes += string.Format("\n{0}", TagDef.GetString("MSG_OUT_PUT_LOG_IMPORT"));
                    }
                    else
                    {
                        mes += string.Format("\n{0}", string.Format(TagDef.GetString("MSG_ERROR_OUT_PUT_LOG"), fileName));
                    }
                }

                // エラー
                uint All = _ImportLog[ImportLog.DataKind.DataType].ErrorCount;
                All += _ImportLog[ImportLog.DataKind.Tag].ErrorCount;
                // The error note is appended even after a fatal error, so both can appear in one
                // message.
                if (All != 0)
                {
                    mes += string.Format("\n{0}", string.Format(EVVARA_MMCC_TAG_Def.GetString("MSG_IMPORT_ERRORS"), fileName));
                }
            }
            else
            {
                // A null import log leaves all messaging to the base.
                base.ImportCompleteShowDlg();
                return;
            }

            MessageBox.Show(FindForm(), mes, base.ParentForm.Text, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// タグ用解析TreeView
        /// </summary>
        /// <returns></returns>
        protected override TagListViewControl NewAnalyzeTagListView()
        {
            // Supplies this driver's list view for showing analyzed tags.
            return new EVVARA_MMCC_TagListViewControl();
        }
    }
}
