/*
 * Provides this driver's LAN port settings page, running the base port control in TCP server mode.
 * The constructor fetches three base-class controls by name before InitializeComponent, which
 * hides them and sets the send wait to 255. It also limits the own port number to 1024 through
 * 65535. DoDataExchange moves each setting between its control and a "[lan]" key in the driver
 * property, in the direction that bSave gives.
 */
using System.Windows.Forms;
using Misc;
using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.EVVARA_MMCC
{
    /// <summary>
    /// LANポートの通信設定を行うコントロールです。
    /// </summary>
    public partial class PortControl : PortLANControl
    {
        /// <summary>
        /// PortControlのコンストラクタです。
        /// </summary>
        public PortControl()
        {
            this.TcpMode = PortLANControl.enMode.TCP_SERVER;

            // These fields must be set before InitializeComponent, which sets Visible and Value on
            // them and would otherwise hit null references.
            m_label4 = (Label)this.ControlGet("label4");
            m_label7 = (Label)this.ControlGet("label7");
            m_udTxWait = (NumericUpDown)this.ControlGet("udTxWait");

            InitializeComponent();

            NumericUpDown ud = (NumericUpDown)this.ControlGet("udMyPort");
            // Keeps the own port outside the well-known range 0 to 1023.
            ud.Minimum = 1024;
            ud.Maximum = 65535;
        }

        /// <summary>
        /// コントロールとドライバプロパティの変数とのデータを交換します。
        /// </summary>
        /// <param name="bSave">保存するなら<c>True</c>。画面の表示を更新する場合は、<c>False</c>。</param>
        /// <returns>常に0</returns>
        public override uint DoDataExchange(bool bSave)
        {
            // Each helper fetches its control by name and passes it to DDX_Check or DDX_Text with
            // a key such as "[lan],myport".
            CheckPortAuto(bSave);
            SetMyPortNo(bSave);
            SetTimeoutValue(bSave);
            SetRetryValue(bSave);
            SetTxWaitValue(bSave);
            
            return 0;
        }

        /// <summary>
        /// PortAuto（割り当て）チェックボックスのデータを交換します。
        /// </summary>
        /// <param name="bSave">保存するなら<c>True</c>。画面の表示を更新する場合は、<c>False</c>。</param>
        private void CheckPortAuto(bool bSave)
        {
            CheckBox cb = (CheckBox)this.ControlGet("chAutoAlloc");
            this.DDX_Check(bSave, cb, string.Format("[lan],{0}", "portauto"));
        }

        /// <summary>
        /// 自ポートの番号のデータを交換します。
        /// </summary>
        /// <param name="bSave">保存するなら<c>True</c>。画面の表示を更新する場合は、<c>False</c>。</param>
        private void SetMyPortNo(bool bSave)
        {
            NumericUpDown ud = (NumericUpDown)this.ControlGet("udMyPort");
            this.DDX_Text(bSave, ud, string.Format("[lan],{0}", "myport"));
        }

        /// <summary>
        /// TimeOut時間のデータを交換します。
        /// </summary>
        /// <param name="bSave">保存するなら<c>True</c>。画面の表示を更新する場合は、<c>False</c>。</param>
        private void SetTimeoutValue(bool bSave)
        {
            NumericUpDown ud = (NumericUpDown)this.ControlGet("udTimeout");
            this.DDX_Text(bSave, ud, string.Format("[lan],{0}", "timeout"));
        }

        /// <summary>
        /// リトライ回数のデータを交換します。
        /// </summary>
        /// <param name="bSave">保存するなら<c>True</c>。画面の表示を更新する場合は、<c>False</c>。</param>
        private void SetRetryValue(bool bSave)
        {
            NumericUpDown ud = (NumericUpDown)this.ControlGet("udRetry");
            this.DDX_Text(bSave, ud, string.Format("[lan],{0}", "retry"));
        }

        /// <summary>
        /// 送信待ち時間のデータを交換します。
        /// </summary>
        /// <param name="bSave">保存するなら<c>True</c>。画面の表示を更新する場合は、<c>False</c>。</param>
        private void SetTxWaitValue(bool bSave)
        {
            NumericUpDown ud = (NumericUpDown)this.ControlGet("udTxWait");
            // The hidden send-wait control is reset to 255 before every exchange, in either
            // direction.
            ud.Value = 255;
            this.DDX_Text(bSave, ud, string.Format("[lan],{0}", "txwait"));
        }        

        private System.Windows.Forms.Label m_label7;
        private System.Windows.Forms.NumericUpDown m_udTxWait;
        private System.Windows.Forms.Label m_label4;
    }
}
