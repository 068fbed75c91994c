// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;

namespace Misc
{
    /// <summary>
    /// Base of a LAN port panel: own port (or automatic), timeout, retries and send wait, each
    /// with its label. The derived panel finds the controls by name.
    /// </summary>
    public class PortLANControl : DriverControl
    {
        /// <summary>How the port is used.</summary>
        public enum enMode
        {
            TCP_SERVER,
        }

        public PortLANControl()
        {
            SuspendLayout();
            Size = new Size(320, 170);

            CheckBox chAutoAlloc = new CheckBox();
            chAutoAlloc.Name = "chAutoAlloc";
            chAutoAlloc.Text = "Assign own port automatically";
            chAutoAlloc.Location = new Point(12, 10);
            chAutoAlloc.Size = new Size(290, 22);
            Controls.Add(chAutoAlloc);

            AddRow("label1", "Own port (listen):", "udMyPort", 40, 0, 65535, 1024, null);
            AddRow("label2", "Timeout (s):", "udTimeout", 70, 1, 120, 5, null);
            AddRow("label3", "Retries:", "udRetry", 100, 0, 10, 3, null);
            AddRow("label4", "Send wait:", "udTxWait", 130, 0, 255, 255, "label7");

            // Summary titles of the [lan] keys (the send wait is fixed, so it has none).
            m_TitleTbl["[lan],portauto"] = chAutoAlloc.Text;
            m_TitleTbl["[lan],myport"] = "Own port";
            m_TitleTbl["[lan],timeout"] = "Timeout (s)";
            m_TitleTbl["[lan],retry"] = "Retries";
            ResumeLayout(false);
        }

        /// <summary>Mode of the port (the labels are those of TCP_SERVER).</summary>
        public enMode TcpMode
        {
            set { }
        }

        // One "label: spin [unit]" row.
        private void AddRow(string labelName, string text, string spinName, int y,
            int min, int max, int value, string unitName)
        {
            Label label = new Label();
            label.Name = labelName;
            label.Text = text;
            label.Location = new Point(12, y + 3);
            label.Size = new Size(120, 18);
            Controls.Add(label);

            NumericUpDown ud = new NumericUpDown();
            ud.Name = spinName;
            ud.Minimum = min;
            ud.Maximum = max;
            ud.Value = value;
            ud.Location = new Point(140, y);
            ud.Size = new Size(90, 20);
            Controls.Add(ud);

            if (unitName != null)
            {
                Label unit = new Label();
                unit.Name = unitName;
                unit.Text = "ms";
                unit.Location = new Point(236, y + 3);
                unit.Size = new Size(40, 18);
                Controls.Add(unit);
            }
        }
    }
}
