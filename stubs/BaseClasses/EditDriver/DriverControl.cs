// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver
{
    /// <summary>What the host gets back from NewGUI.</summary>
    public interface IDriverControl
    {
    }

    /// <summary>
    /// Base of the driver's settings panels. It moves values between the node's API table
    /// (text values) and the controls, and collects summaries.
    /// </summary>
    public class DriverControl : UserControl, IDriverControl
    {
        /// <summary>The node's API table.</summary>
        protected IDriverAPIs m_api;
        /// <summary>Summary titles keyed by API key.</summary>
        protected Hashtable m_TitleTbl;
        /// <summary>Control -> API key, recorded by DDX_Text / DDX_Check.</summary>
        protected Hashtable m_Event;
        /// <summary>True while GetSummary runs DoDataExchange(false).</summary>
        protected bool m_IsSummary;
        /// <summary>The host's own texts (captions and messages).</summary>
        protected ResourceManager m_rmString;

        // Collected summary pairs (string[2]: title, value), in the order they were added.
        private ArrayList _Summary = new ArrayList();
        // Spins whose Leave event is already hooked.
        private Hashtable _LeaveHooked = new Hashtable();
        private string _Group = string.Empty;

        public DriverControl()
        {
            m_TitleTbl = new Hashtable();
            m_Event = new Hashtable();
            m_rmString = new HostStrings();
            m_IsSummary = false;
        }

        /// <summary>Tag data store of the host.</summary>
        public TagManager TagManager { internal get; set; }

        /// <summary>The node's API table (kept in m_api).</summary>
        public IDriverAPIs DriverAPIs
        {
            set { m_api = value; }
        }

        /// <summary>The GUI group this panel was made for.</summary>
        public string Group
        {
            get { return _Group; }
            set { _Group = value; }
        }

        /// <summary>Exchanges data between the API table and the controls; 0 = OK.</summary>
        public virtual uint DoDataExchange(bool bSave)
        {
            return 0;
        }

        /// <summary>
        /// Summary of the panel: an ArrayList of string[2] { title, value }, in the order the
        /// panel's DoDataExchange(false) produced them.
        /// </summary>
        public object GetSummary()
        {
            _Summary = new ArrayList();
            m_IsSummary = true;
            try
            {
                DoDataExchange(false);
            }
            finally
            {
                m_IsSummary = false;
            }
            return _Summary;
        }

        /// <summary>Adds one summary pair.</summary>
        protected void AddSummary(string title, string value)
        {
            _Summary.Add(new string[] { title ?? string.Empty, value ?? string.Empty });
        }

        /// <summary>Exchanges a control's text (or a spin's value) with the API key.</summary>
        protected void DDX_Text(bool bSave, Control ctrl, string apiKey)
        {
            if (ctrl == null || apiKey == null)
            {
                return;
            }
            Register(ctrl, apiKey);
            if (bSave)
            {
                if (m_api != null)
                {
                    m_api[apiKey] = ControlToText(ctrl);
                }
                return;
            }
            string text = ApiText(apiKey);
            if (text != null)
            {
                TextToControl(ctrl, text);
            }
            AddSummaryOf(ctrl, apiKey);
        }

        /// <summary>Exchanges a check box with the API key ("1" / "0").</summary>
        protected void DDX_Check(bool bSave, CheckBox cb, string apiKey)
        {
            if (cb == null || apiKey == null)
            {
                return;
            }
            Register(cb, apiKey);
            if (bSave)
            {
                if (m_api != null)
                {
                    m_api[apiKey] = cb.Checked ? "1" : "0";
                }
                return;
            }
            string text = ApiText(apiKey);
            if (text != null)
            {
                TextToControl(cb, text);
            }
            AddSummaryOf(cb, apiKey);
        }

        /// <summary>Finds a child control by Name, depth first; null when absent.</summary>
        protected Control ControlGet(string name)
        {
            return FindByName(this, name);
        }

        /// <summary>
        /// Range check of a spin that lost the focus. Returns true when its typed text is a
        /// number inside the spin's range; otherwise shows the range error, puts the value back
        /// and returns false.
        /// </summary>
        public virtual bool EventLeaveSpin(object sender)
        {
            NumericUpDown ud = sender as NumericUpDown;
            if (ud == null)
            {
                return true;
            }
            decimal value;
            bool ok = decimal.TryParse(ud.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value)
                && ud.Minimum <= value && value <= ud.Maximum;
            if (ok)
            {
                return true;
            }
            ShowRangeError(string.Format(GetRangeFormat(), ud.Minimum, ud.Maximum));
            if (m_Event[ud] != null)
            {
                DDX_Text(false, ud, m_Event[ud].ToString());
            }
            else
            {
                ud.Value = Clamp(ud, ud.Value);
                ud.Text = SpinText(ud, ud.Value);
            }
            return false;
        }

        /// <summary>Range message: {0} = minimum, {1} = maximum.</summary>
        protected string GetRangeFormat()
        {
            return m_rmString.GetString("MsgRange");
        }

        /// <summary>Shows a range error.</summary>
        protected void ShowRangeError(string msg)
        {
            MessageBox.Show(FindForm(), msg, m_rmString.GetString("MsgInput"),
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Puts the API table's default values back: true = into each registered control,
        /// false = into the API table itself.
        /// </summary>
        protected void SetDefaultValue(bool bToControls)
        {
            DriverAPITable table = m_api as DriverAPITable;
            if (table == null)
            {
                return;
            }
            foreach (DictionaryEntry entry in new Hashtable(m_Event))
            {
                string key = entry.Value as string;
                string def = key != null ? table.GetDefault(key) : null;
                if (def == null)
                {
                    continue;
                }
                if (bToControls)
                {
                    TextToControl((Control)entry.Key, def);
                }
                else
                {
                    m_api[key] = def;
                }
            }
        }

        /// <summary>The panel's dialog has closed: the recorded controls are dropped.</summary>
        protected void PerformClosed(object sender, EventArgs e)
        {
            m_Event.Clear();
            _LeaveHooked.Clear();
        }

        /// <summary>Whether the host should call NotifyUsingAddressName.</summary>
        public virtual bool NeedObtainAddressName()
        {
            return false;
        }

        /// <summary>The host passes the address names the project uses.</summary>
        public virtual uint NotifyUsingAddressName(string plcName, AddressInformation[] informations)
        {
            return 0;
        }

        #region helpers

        private void Register(Control ctrl, string apiKey)
        {
            m_Event[ctrl] = apiKey;
            NumericUpDown ud = ctrl as NumericUpDown;
            if (ud != null && !_LeaveHooked.ContainsKey(ud))
            {
                _LeaveHooked[ud] = true;
                ud.Leave += delegate(object s, EventArgs e) { EventLeaveSpin(s); };
            }
        }

        private string ApiText(string key)
        {
            if (m_api == null)
            {
                return null;
            }
            object value = m_api[key];
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        // In summary mode a control whose key has a title adds { title, shown value }.
        private void AddSummaryOf(Control ctrl, string apiKey)
        {
            if (!m_IsSummary || !m_TitleTbl.ContainsKey(apiKey))
            {
                return;
            }
            string value;
            CheckBox cb = ctrl as CheckBox;
            if (cb != null)
            {
                value = cb.Checked ? "On" : "Off";
            }
            else
            {
                value = ControlToText(ctrl);
            }
            AddSummary(Convert.ToString(m_TitleTbl[apiKey]), value);
        }

        private static string ControlToText(Control ctrl)
        {
            NumericUpDown ud = ctrl as NumericUpDown;
            if (ud != null)
            {
                if (ud.DecimalPlaces == 0)
                {
                    return decimal.Round(ud.Value).ToString("0", CultureInfo.InvariantCulture);
                }
                return ud.Value.ToString(CultureInfo.InvariantCulture);
            }
            CheckBox cb = ctrl as CheckBox;
            if (cb != null)
            {
                return cb.Checked ? "1" : "0";
            }
            return ctrl.Text;
        }

        private static void TextToControl(Control ctrl, string text)
        {
            NumericUpDown ud = ctrl as NumericUpDown;
            if (ud != null)
            {
                decimal value;
                if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                {
                    value = Clamp(ud, value);
                    // Also replaces text the user typed but the spin did not take yet (reading
                    // Value would first take that text).
                    ud.Text = SpinText(ud, value);
                    ud.Value = value;
                }
                return;
            }
            CheckBox cb = ctrl as CheckBox;
            if (cb != null)
            {
                string t = text.Trim();
                cb.Checked = t == "1" || string.Compare(t, "true", StringComparison.OrdinalIgnoreCase) == 0;
                return;
            }
            ctrl.Text = text;
        }

        private static string SpinText(NumericUpDown ud, decimal value)
        {
            if (ud.Hexadecimal)
            {
                return ((long)value).ToString("X", CultureInfo.InvariantCulture);
            }
            return value.ToString("F" + ud.DecimalPlaces, CultureInfo.CurrentCulture);
        }

        private static decimal Clamp(NumericUpDown ud, decimal value)
        {
            if (value < ud.Minimum)
            {
                return ud.Minimum;
            }
            if (value > ud.Maximum)
            {
                return ud.Maximum;
            }
            return value;
        }

        private static Control FindByName(Control parent, string name)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.Name == name)
                {
                    return child;
                }
                Control found = FindByName(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        #endregion

        /// <summary>The host's own plain texts; an unknown key gives the key itself.</summary>
        private class HostStrings : ResourceManager
        {
            private static readonly Hashtable Texts = new Hashtable
            {
                { "MsgInput", "Input Error" },
                { "MsgRange", "Enter a value from {0} to {1}." },
            };

            public override string GetString(string name)
            {
                return GetString(name, null);
            }

            public override string GetString(string name, CultureInfo culture)
            {
                object text = name != null ? Texts[name] : null;
                return text != null ? (string)text : name;
            }
        }
    }
}
