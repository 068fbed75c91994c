/*
 * A settings panel for a LAN-connected PLC node that moves values between its controls and the
 * driver's API store, m_api, through DoDataExchange. On save, DoDataExchange writes the protocol
 * version, checks the customer ID and, for protocol version 1, the device ID, then lets
 * DDX_PlcModel take the PLC model from the selected tag profile and write the tag files. Only
 * after that are the IP address, port and IDs exchanged. On load, DDX_PlcModel parses the stored
 * model number and uses it to initialize the tag selection control before loading its extra tag
 * file. The protocol version spinner enables or disables the device ID box, and leaving it
 * triggers a 1 to 2 range check.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.Drivers.EVVARA_MMCC.TagData;

namespace BradeVel.Drivers.EVVARA_MMCC
{
    public partial class MachineLANControl : DriverControl
    {
        /// <summary>メモリマップ上限数 (1項目 256byte 固定)</summary>
        protected const uint EVVARA_MMCC_LABEL_FILE_COUNT_MAX = 32;
        /// <summary>プロトコルバージョン上限値</summary> 
        protected const uint EVVARA_MMCC_PROTOCOL_VER_MAX = 2;
        /// <summary>プロトコルバージョン下限値</summary> 
        protected const uint EVVARA_MMCC_PROTOCOL_VER_MIN = 1;
        /// <summary>機種シリーズマスク。(対象機種の下位4ビットに対応する)</summary>
        public const int EVVARA_MMCC_PLC_MODEL_SERIES_MASK = 0x7F;
        /// <summary>ユーザラベル使用フラグマスク。(対象機種のメモリマップの先頭1byteの最上位の１ビットに対応する)</summary>
        public const int EVVARA_MMCC_PLC_MODEL_LABELS_SUPPORT_MASK = 0x80;

        /// <summary>ボタンデフォルト</summary>
        public Button bnDefault;

        /// <summary>初期 PLC モデル</summary>
        protected ushort _InitModel;
        /// <summary>現在の PLC モデル</summary>
        protected ushort _CurrentModel;
        /// <summary>自PLCコード</summary>
        private uint _MyPlcCode;
        /// <summary>ドライバプロパティインタフェース</summary>
        private IDriverProperty _DrvProp;

        #region コントロールの宣言

        /// <summary>
        /// Tag profile selector: on load it receives InitModel and NewModel, on save it supplies
        /// the model number and writes the tag files, and each click on its new button gives it a
        /// fresh model number.
        /// </summary>
        private EVVARA_MMCC_SelectTagControl _SelectTagControl;
        private BradeVel.BaseClasses.EditDriver.IPControl ipControl;
        private System.Windows.Forms.TabPage tpProfiles;
        private System.Windows.Forms.Label lbProfileWarning;
        private System.Windows.Forms.TabControl tabControlMachineLANControl;
        private System.Windows.Forms.TabPage tpBasic;
        private System.Windows.Forms.Label lbSeries;
        private System.Windows.Forms.Label lbDestIpAddress;
        private System.Windows.Forms.Label lbDestPortNo;
        private System.Windows.Forms.NumericUpDown udDestPortNo;
        private System.Windows.Forms.Label lbProtocolVer;
        private System.Windows.Forms.NumericUpDown udProtocolVer;
        private System.Windows.Forms.Label lbCustomerID;
        private System.Windows.Forms.TextBox tbCustomerID;
        private System.Windows.Forms.TextBox tbDeviceID;
        private System.Windows.Forms.Label lbDeviceID;

        #endregion
        private System.Windows.Forms.TextBox tModel = new System.Windows.Forms.TextBox();

        #region Constructor / Destructor
        /// <summary>
        /// InitializeComponent must run before the title table is filled, because the label texts
        /// read below are applied from resources there.
        /// </summary>
        public MachineLANControl(IDriverProperty DrvProp, uint MyPlcCode)
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            Group = "guimachinelan";

            // 
            // item list for TAG and summary
            // 
            m_TitleTbl[string.Format("[node],{0}", "model")] = this.lbSeries.Text;
            // Each key uses the same "[node],name" form that DoDataExchange and DDX_PlcModel pass
            // to DDX_Text and m_api, so every title lines up with the item of the same key.
            m_TitleTbl[string.Format("[node],{0}", "ipaddress")] = this.lbDestIpAddress.Text;
            m_TitleTbl[string.Format("[node],{0}", "portno")] = this.lbDestPortNo.Text;
            m_TitleTbl[string.Format("[node],{0}", "ProtocolVer")] = this.lbProtocolVer.Text;
            m_TitleTbl[string.Format("[node],{0}", "CustomerID")] = this.lbCustomerID.Text;
            m_TitleTbl[string.Format("[node],{0}", "DeviceID")] = this.lbDeviceID.Text;


            // The IP address field receives focus first when the panel is shown.
            this.ActiveControl = this.ipControl;

            this._SelectTagControl.Enabled = true;
            // Every click on the selector's new button sets its NewModel to the next free number
            // from GetNewPlcModel.
            this._SelectTagControl.NewClicked += new EventHandler(NewClicked);
            // Both values are kept for later: DDX_PlcModel passes them to the selector's
            // Initialize, and NotifyUsingAddressName uses the driver property to create a tag data
            // helper.
            _DrvProp = DrvProp;
            _MyPlcCode = MyPlcCode;


        }
        #endregion

        #region Conversation of contorols and API

        /// <summary>
        /// Exchaneg data between API and controls.
        /// </summary>
        /// <param name="bSave">
        /// True is to save controls's date to API Or is to get data from API to controls.</param>
        /// <returns>If return value is 0 then it means to succeed.</returns>
        public override uint DoDataExchange(bool bSave)
        {
            // In summary mode every tab page is made visible before any values are exchanged.
            if (m_IsSummary)
            {
                foreach (TabPage tpCurrent in tabControlMachineLANControl.TabPages)
                {
                    tpCurrent.Visible = true;
                }
            }

            // プロトコルバージョンが中途半端な色のない時はエラー
            if (bSave && (PLOTOCOLVER_SPIN_RANGE_MAX < udProtocolVer.Value) && (udProtocolVer.Value < PLOTOCOLVER_SPIN_RANGE_MIN))
            {
                return 0xFFFF;
            }
            // The version is exchanged before any check. On save it is therefore written even when
            // a later check returns 0xFFFF, and on load it is set first so that the version 1 test
            // below sees the loaded value.
            DDX_Text(bSave, udProtocolVer, string.Format("[node],{0}", "ProtocolVer"));
            // CustomerIDValidation shows its own message for length or character errors, but it
            // returns false with no message for leading or trailing whitespace; in either case the
            // basic tab is selected and the box is focused.
            if (bSave && CustomerIDValidation() == false)
            {
                tabControlMachineLANControl.SelectedTab = tpBasic;
                this.tbCustomerID.Focus();
                return 0xFFFF;
            }
            // The device ID is checked only for version 1; for version 2
            // udProtocolVer_ValueChanged has disabled the box.
            if (udProtocolVer.Value == 1)
            {
                if (bSave)
                {
                    if (DeviceIDValidation() == false)
                    {
                        // The message text comes from the ".String" resource set in this control's
                        // namespace, and the caption comes from the base class's m_rmString.
                        ResourceManager ResolveResourceManager = new ResourceManager(this.GetType().Namespace + ".String", Assembly.GetExecutingAssembly());
                        MessageBox.Show(this, ResolveResourceManager.GetString("DeviceIDMessage"), m_rmString.GetString("MsgInput"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        tabControlMachineLANControl.SelectedTab = tpBasic;
                        this.tbDeviceID.Focus();
                        return 0xFFFF;
                    }
                }
            }
            // A nonzero result aborts before the IP address and port are exchanged; DDX_PlcModel
            // returns it only on save when no tag profile is in use.
            if (DDX_PlcModel(bSave) != 0)
            {
                // pass not execute tag setting
                return 0xFFFF;
            }

            DDX_Text(bSave, ipControl, string.Format("[node],{0}", "ipaddress"));
            DDX_Text(bSave, udDestPortNo, string.Format("[node],{0}", "portno"));
            // In summary mode the customer and device IDs are not exchanged.
            if (m_IsSummary == false)
            {
                DDX_Text(bSave, tbCustomerID, string.Format("[node],{0}", "CustomerID"));
                DDX_Text(bSave, tbDeviceID, string.Format("[node],{0}", "DeviceID"));
            }
            // 0 means success; every failure path above returns 0xFFFF.
            return 0;
        }

        #endregion

        #region Plc Model Select

        /// <summary>
        /// PLCモデル選択部分 の保存/読込みを行いますS
        /// </summary>
        /// <param name="bSave">保存する場合 true 読込みを行う場合 false</param>
        /// <remarks>DoDataExchange 内で呼び出されます</remarks>
        private uint DDX_PlcModel(bool bSave)
        {
            string sApiModel = string.Format("[node],{0}", "model");
            if (bSave)
            {
                UInt16 currentModel;
                String strMessage;
                // A save needs a tag profile in use; without one the user is told, the selector is
                // focused, and nothing is written to the model key or the tag files.
                if (!_SelectTagControl.UseTagData)
                {
                    strMessage = EVVARA_MMCC_TAG_Def.GetString("MSG_ERROR_PROFILE_EMPTY");

                    MessageBox.Show(
                        this.FindForm(),
                        strMessage,
                        this.ParentForm.Text,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    _SelectTagControl.Focus();
                    return 0xFFFF;
                }
                else
                {
                    currentModel = _SelectTagControl.GetSelectedTagModel();
                }
                // Unused tag data is removed before the change status is read and before the files
                // are saved.
                _SelectTagControl.RemoveUnuseTagData();
                int changeStatus = _SelectTagControl.GetChangeStatus();
                // If the model is the one loaded into _InitModel and the selector reports a
                // nonzero change status, the status value is stored under the model key instead of
                // the model number.
                if ((_InitModel == currentModel) && (changeStatus != 0))
                {
                    // When don't use Tag profile.
                    // Checking of profile changing status wasn't necessary.
                    // E.g.
                    // [Configuration 1]
                    // PLC = FP3
                    // Use profile = No
                    // [Configuration 2]
                    // PLC = FP3 Profile_A
                    // Use profile = Yes
                    // [Configuration 3]
                    // PLC = FP3 Profile_B
                    // Use profile = Yes
                    // If you change from configuration 2 to configuration 3. the status is set on changeStatus.
                    // You return configuration 2. If so, changeStatus is not setting.
                    m_api[sApiModel] = changeStatus;
                }
                else
                {
                    // Otherwise the model is stored as a three-digit, zero-padded decimal string,
                    // e.g. 0x0180 gives "384" and 5 gives "005".
                    if (_SelectTagControl.UseTagData)
                    {
                        // 元のモデルと新しいモデルが異なる場合は setting off .LABEL 使用モデルでも新規モデルに従う
                        m_api[sApiModel] = string.Format("{0:000}", currentModel);
                    }
                }
                // The tag files are written only after the model key has been updated.
                _SelectTagControl.SaveTagFile();
                _SelectTagControl.SaveExtraTagFile();
            }
            else
            {   // tagファイル ロード
                UInt16 value = 0;

                //From API　モデル取得  string型で取得しなおして数値に変換する
                try
                {
                    // The model is read back as a string and parsed; a missing, non-string or
                    // non-numeric value lands in the catch and leaves 0.
                    value = UInt16.Parse((string)m_api[sApiModel]);
                }
                catch
                {
                    value = 0;
                }
                // _InitModel keeps the loaded number, so that a later save can tell whether the
                // model changed; _CurrentModel starts out equal to it.
                _InitModel = value;
                _CurrentModel = _InitModel;

                // InitModel and NewModel are set before Initialize, which receives the PLC code,
                // the file count limit of 32 and the driver property.
                _SelectTagControl.InitModel = _InitModel;
                _SelectTagControl.NewModel = _CurrentModel;

                // Initialize(uint myPlcCode, uint tagFileLength, IDriverProperty driverprop)
                _SelectTagControl.Initialize(_MyPlcCode, EVVARA_MMCC_LABEL_FILE_COUNT_MAX, _DrvProp);


                // The extra tag file is loaded after Initialize, and the panel is refreshed only
                // after that.
                _SelectTagControl.LoadExtraTagFile();
                // pass used only for SelectTagControl and check!
                _SelectTagControl.UpdatePanelPublic();


                // The parsed value is written back only when it is nonzero, so a failed parse
                // leaves the stored entry unchanged.
                if (value != 0)
                {
                    m_api[sApiModel] = value;
                }
            }


            if (bSave)
            {
                // On save the selected tag's title and name are always added to the summary.
                AddSummary(_SelectTagControl.TagDataTitleName, _SelectTagControl.SelectTagName);
            }
            else
            {   // Use profile it need
                // On load the summary entry is added only when the labels bit 0x80 is set, the
                // panel is in summary mode and the selector is visible. For example, 0x0180 & 0x80
                // is nonzero, so it qualifies, while 0x0005 does not.
                if (((_CurrentModel & EVVARA_MMCC_PLC_MODEL_LABELS_SUPPORT_MASK) != 0) && (m_IsSummary) & (_SelectTagControl.Visible))
                {
                    AddSummary(_SelectTagControl.TagDataTitleName, _SelectTagControl.SelectTagName);
                }
            }


            return 0;
        }

        /// <summary>
        /// The checks run in order: leading whitespace, trailing whitespace, length of 1 to 10,
        /// then the allowed characters. For example, "AB 12" passes, " AB" fails silently, and an
        /// 11-character ID fails with a message.
        /// </summary>
        public bool CustomerIDValidation()
        {
            // ^\s matches only when the first character is whitespace; a space in the middle is
            // allowed.
            Regex r = new Regex(@"^[\s]");
            MatchCollection mc = r.Matches(this.tbCustomerID.Text);
            if (mc.Count > 0)
            {
                return false;
            }
            r = new Regex(@"[\s]$");
            mc = r.Matches(this.tbCustomerID.Text);
            if (mc.Count > 0)
            {
                return false;
            }

            // An empty box also fails here, so the character check below never runs on empty text.
            if (this.tbCustomerID.TextLength < 1 || this.tbCustomerID.TextLength > 10)
            {
                ResourceManager ResolveResourceManager = new ResourceManager(this.GetType().Namespace + ".String", Assembly.GetExecutingAssembly());
                MessageBox.Show(this, ResolveResourceManager.GetString("CustomerIDMessage"), m_rmString.GetString("MsgInput"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // The class is negated, so any character outside the letters, digits, space and the
            // listed punctuation counts as a match and rejects the ID.
            r = new Regex(@"[^0-9a-zA-Z !#$%&'*+,.`/:;<=>?@{}_{|}~""()\\\^\[\]-]");
            mc = r.Matches(this.tbCustomerID.Text);
            if (mc.Count > 0)
            {
                ResourceManager ResolveResourceManager = new
                    ResourceManager(this.GetType().Namespace + ".String", Assembly.GetExecutingAssembly());
                MessageBox.Show(this, ResolveResourceManager.GetString("CustomerIDMessage"), m_rmString.GetString("MsgInput"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }
        /// <summary>
        /// This method never shows a message; DoDataExchange shows DeviceIDMessage on failure. The
        /// ID must be 1 to 20 characters from a narrower set that has no space, e.g. "Dev_01"
        /// passes and "Dev 01" fails.
        /// </summary>
        public bool DeviceIDValidation()
        {
            if (this.tbDeviceID.TextLength < 1 || this.tbDeviceID.TextLength > 20)
            {
                return false;
            }
            Regex r = new Regex(@"[^0-9a-zA-Z#$%+,.;={}_~""()\^\]-]");
            MatchCollection mc = r.Matches(this.tbDeviceID.Text);
            if (mc.Count > 0)
            {
                return false;
            }
            return true;
        }

        #endregion


        #region 基底クラスの上書き
        /// <summary>
        /// スピン矢印でのフォーカスが外れた時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public override bool EventLeaveSpin(object sender)
        {
            // Only the protocol version spinner, and only when m_Event holds an entry for it, is
            // handled here; every other control goes to the base class.
            if (sender != udProtocolVer || m_Event[sender] == null)
            {
                return base.EventLeaveSpin(sender);
            }

            bool bAlreadyError = false;

            Control ctrlSender;
            ctrlSender = sender as Control;
            decimal decTmp = 0;
            try
            {
                // Text that does not parse sets the error flag and leaves decTmp at 0, so
                // CheckRange reports it even though 0 is never compared.
                decTmp = decimal.Parse(ctrlSender.Text);
            }
            catch
            {
                bAlreadyError = true;
            }

            return CheckRange(ctrlSender, decTmp, bAlreadyError);
        }

        /// <summary>
        /// 値チェック
        /// </summary>
        /// <param name="sender">対象コントロール</param>
        /// <param name="decVal">数値</param>
        /// <param name="bAlreadyError">反映前にエラーが出ているか</param>
        /// <returns></returns>
        private bool CheckRange(Control sender, decimal decVal, bool bAlreadyError)
        {
            string sMessage = "";
            bool bRet = true;

            if (sender == udProtocolVer)
            {
                // Values outside 1 to 2 fail; for example, leaving the spinner with "3" or "abc"
                // shows the range message built from these limits.
                if (bAlreadyError || decVal < PLOTOCOLVER_SPIN_RANGE_MIN || decVal > PLOTOCOLVER_SPIN_RANGE_MAX)
                {
                    bRet = false;
                    sMessage = String.Format(GetRangeFormat()
                        , PLOTOCOLVER_SPIN_RANGE_MIN.ToString()
                        , PLOTOCOLVER_SPIN_RANGE_MAX.ToString());
                }
            }

            // Any exception from ShowRangeError is swallowed, and the finally block then reloads
            // the control from the API entry whose key is stored in m_Event for this control.
            if (!bRet)
            {
                try
                {
                    ShowRangeError(sMessage);
                }
                catch
                {
                }
                finally
                {
                    // 範囲外エラーを出したあと、値を元に戻す
                    DDX_Text(false, sender, m_Event[sender].ToString());
                }
            }

            return bRet;
        }
        #endregion

        #region Event Handler

        private void bnDefault_Click(object sender, EventArgs e)
        {
            SetDefaultValue(true);
        }

        /// <summary>
        /// These match the spinner's Minimum and Maximum set in InitializeComponent.
        /// </summary>
        private const decimal PLOTOCOLVER_SPIN_RANGE_MIN = 1;
        private const decimal PLOTOCOLVER_SPIN_RANGE_MAX = 2;


        #region clicked event

        /// <summary>
        /// 新規作成ボタンがクリックされた時のイベント
        /// </summary>
        /// <param name="sender">Event送信元</param>
        /// <param name="e">イベント</param>
        protected void NewClicked(object sender, EventArgs e)
        {
            _SelectTagControl.NewModel = GetNewPlcModel();
        }

        private ushort GetNewPlcModel()
        {
            ushort model = 0;
            // The candidates are (i << 8) + 0x80 for i from 0 to 31: 0x0080 (128), 0x0180 (384),
            // 0x0280 (640), and so on. The first one the selector does not already hold is
            // returned, so every new model has the labels bit set and a distinct high byte.
            for (ushort i = 0; i < EVVARA_MMCC_LABEL_FILE_COUNT_MAX; i++)
            {
                model = (ushort)((i << 8) + EVVARA_MMCC_PLC_MODEL_LABELS_SUPPORT_MASK);
                /// もし model と等しい範囲のファイルがあるなら次の番号を調べる
                /// もし model と等しい範囲のファイルがなければこれを返す
                if (!this._SelectTagControl.ContainsModel(model))
                {
                    return model;
                }
            }
            // If all EVVARA_MMCC_LABEL_FILE_COUNT_MAX candidates are already present, this
            // returns the last one tried, 0x1F80.
            return model;
        }

        #endregion

        #endregion

        #region アドレス入力補助に関するもの

        /// <summary>
        /// 補助が必要な際はtrueを返して下さい
        /// </summary>
        public override bool NeedObtainAddressName()
        {
            return true;
        }

        /// <summary>
        /// PlcNameと参照しているアドレス名引数hに渡して来ますので
        /// これを独自ドライバの管理レジストリに保存して下さい
        /// 入力しやすくする為にキャッシュしておくと良いです
        /// </summary>
        public override uint NotifyUsingAddressName(string plcName, AddressInformation[] informations)
        {
            // The PLC name and address information are wrapped with a new tag data helper from the
            // driver property and handed to the selector; the method then returns 1.
            this._SelectTagControl.SetUsingTagInfo(
                new UsingTagInfomation(
                    _DrvProp.NewDriverTagDataHelper(),
                    plcName,
                    informations
                    )
                );
            return 1;
        }


        #endregion

        private void udProtocolVer_ValueChanged(object sender, EventArgs e)
        {
            // The spinner is limited to 1 and 2, so one of these branches runs; disabling the box
            // for version 2 matches DoDataExchange skipping the device ID check for that version.
            if (udProtocolVer.Value == 2)
            {
                tbDeviceID.Enabled = false;
            }
            else if (udProtocolVer.Value == 1)
            {
                tbDeviceID.Enabled = true;
            }
        }
    }
}
