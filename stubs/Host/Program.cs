// Example host: a short program that does the host editor's part for the driver (it is not the
// real editor). It creates the driver's DriverProperty, gives it the stand-in's tag manager,
// extra-data manager and one node's API table, and offers what the host asks of a driver.
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;

namespace ExampleHost
{
    /// <summary>One node of the driver, joined the way the host editor joins it.</summary>
    public class HostNode
    {
        public const uint DriverID = 1;
        public const uint PlcCode = 0x4D4D;
        public const string PlcName = "PLC1";

        public readonly BradeVel.Drivers.EVVARA_MMCC.DriverProperty Driver;
        public readonly DriverAPITable Api;
        /// <summary>Command names the project uses, separated by commas.</summary>
        public string UsingNames = "";

        public HostNode()
        {
            Api = new DriverAPITable();
            // A new node's values; the node panel's Default button puts them back.
            string[,] defaults = {
                { "[node],ipaddress", "127.0.0.1" }, { "[node],portno", "5000" },
                { "[node],ProtocolVer", "1" }, { "[node],CustomerID", "CUST01" },
                { "[node],DeviceID", "DEV01" }, { "[node],model", "0" },
                { "[lan],portauto", "0" }, { "[lan],myport", "1024" }, { "[lan],timeout", "5" },
                { "[lan],retry", "3" }, { "[lan],txwait", "255" }, { "[dev],address", "" } };
            for (int i = 0; i < defaults.GetLength(0); i++)
            {
                Api.Defaults[defaults[i, 0]] = defaults[i, 1];
                Api[defaults[i, 0]] = defaults[i, 1];
            }
            Driver = new BradeVel.Drivers.EVVARA_MMCC.DriverProperty();
            Driver.MyPlcCode = PlcCode;
            Driver.TagManager = new TagManager();
            Driver.ExtraTagManager = new ExtraTagManager();
            Driver.AddNode(DriverID, PlcCode, Api);
        }

        /// <summary>The driver's panel for a group, or null when the driver has none.</summary>
        public DriverControl NewPanel(string group)
        {
            if (group != "guiportlan" && group != "guimachinelan")
                Api["dev,model"] = Api["[node],model"];
            DriverControl ctrl = Driver.NewGUI(DriverID, group) as DriverControl;
            if (ctrl != null && ctrl.NeedObtainAddressName())
            {
                ArrayList infos = new ArrayList();
                ushort model = ushort.Parse((string)Api["[node],model"]);
                foreach (string name in UsingNames.Split(','))
                {
                    if (name.Trim().Length > 0)
                        infos.Add(new AddressInformation(model, name.Trim()));
                }
                ctrl.NotifyUsingAddressName(PlcName, (AddressInformation[])infos.ToArray(typeof(AddressInformation)));
            }
            return ctrl;
        }

        /// <summary>The title/value pairs of a summary, one pair a line.</summary>
        public string Summary(string key)
        {
            object summary = Driver.GetPropertySummary(DriverID, key);
            StringBuilder sb = new StringBuilder();
            if (summary is IEnumerable)
            {
                foreach (object item in (IEnumerable)summary)
                {
                    string[] pair = item as string[];
                    sb.AppendLine(pair != null ? pair[0] + ": " + pair[1] : Convert.ToString(item));
                }
            }
            return sb.ToString();
        }

        public void DeleteNode()
        {
            Driver.NodeDeleted(DriverID, ushort.Parse((string)Api["[node],model"]));
        }
    }

    /// <summary>Shows a panel: DoDataExchange(false) on open, DoDataExchange(true) on OK.</summary>
    public class PanelDialog : Form
    {
        private readonly DriverControl _Panel;

        public PanelDialog(DriverControl panel, string title)
        {
            _Panel = panel;
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Size size = panel.Size;
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            Controls.Add(buttons);
            ClientSize = new Size(Math.Max(size.Width, 300), size.Height + buttons.PreferredSize.Height);
            panel.DoDataExchange(false);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && _Panel.DoDataExchange(true) != 0)
                e.Cancel = true;
            base.OnFormClosing(e);
        }
    }

    public class MainForm : Form
    {
        private readonly HostNode _Node = new HostNode();
        private readonly TextBox _Output = new TextBox();
        private readonly TextBox _Using = new TextBox();

        public MainForm()
        {
            Text = "Example host";
            ClientSize = new Size(640, 420);
            FlowLayoutPanel top = new FlowLayoutPanel();
            top.Dock = DockStyle.Top;
            top.AutoSize = true;
            Label name = new Label();
            name.AutoSize = true;
            name.Text = "Driver: " + _Node.Driver.GetPropertyName(HostNode.DriverID)
                + "    Maker: " + _Node.Driver.GetPropertyMakerName(HostNode.DriverID);
            top.Controls.Add(name);
            top.SetFlowBreak(name, true);
            AddButton(top, "Port...", delegate { ShowPanel("guiportlan"); });
            AddButton(top, "Node...", delegate { ShowPanel("guimachinelan"); });
            AddButton(top, "Bit device...", delegate { ShowPanel("guibitdevice"); });
            AddButton(top, "Word device...", delegate { ShowPanel("guiworddevice"); });
            AddButton(top, "System device...", delegate { ShowPanel("guidsystemdevice"); });
            AddButton(top, "Structure device...", delegate { ShowPanel("guistructuredevice"); });
            AddButton(top, "Summaries", delegate
            {
                _Output.Text = "[lan,summary]\r\n" + _Node.Summary("[lan,summary]")
                    + "\r\n[node,summary]\r\n" + _Node.Summary("[node,summary]");
            });
            AddButton(top, "Delete node", delegate { _Node.DeleteNode(); ShowApi(); });
            Label usingTitle = new Label();
            usingTitle.AutoSize = true;
            usingTitle.Text = "Commands in use:";
            top.Controls.Add(usingTitle);
            _Using.Width = 300;
            _Using.TextChanged += delegate { _Node.UsingNames = _Using.Text; };
            top.Controls.Add(_Using);
            _Output.Multiline = true;
            _Output.ReadOnly = true;
            _Output.ScrollBars = ScrollBars.Vertical;
            _Output.Dock = DockStyle.Fill;
            Controls.Add(_Output);
            Controls.Add(top);
            ShowApi();
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.AutoSize = true;
            b.Click += click;
            parent.Controls.Add(b);
        }

        private void ShowPanel(string group)
        {
            DriverControl panel = _Node.NewPanel(group);
            if (panel == null)
            {
                MessageBox.Show(this, "The driver has no panel for " + group + ".", Text);
                return;
            }
            using (PanelDialog dlg = new PanelDialog(panel, group))
                dlg.ShowDialog(this);
            ShowApi();
        }

        /// <summary>Lists the node's API table.</summary>
        private void ShowApi()
        {
            StringBuilder sb = new StringBuilder("Node API table:\r\n");
            ArrayList keys = new ArrayList(_Node.Api.Defaults.Keys);
            keys.Sort();
            foreach (string key in keys)
                sb.AppendLine(key + " = " + _Node.Api[key]);
            _Output.Text = sb.ToString();
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
