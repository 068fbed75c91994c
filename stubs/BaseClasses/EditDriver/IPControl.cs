// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver
{
    /// <summary>An IPv4 address box: four number fields; Text is "a.b.c.d".</summary>
    public class IPControl : UserControl
    {
        /// <summary>
        /// Lays out four three-character boxes with dot labels between; Text reads and writes them
        /// as dotted octets, each clamped to 0–255 (unparsable or negative text gives 0), and
        /// leaving a box normalizes it likewise.
        /// </summary>
        private readonly TextBox[] _Parts = new TextBox[4];

        public IPControl()
        {
            Size = new Size(160, 22);
            int x = 0;
            for (int i = 0; i < 4; i++)
            {
                TextBox tb = new TextBox();
                tb.Name = "part" + i;
                tb.MaxLength = 3;
                tb.TextAlign = HorizontalAlignment.Center;
                tb.Location = new Point(x, 0);
                tb.Size = new Size(32, 20);
                tb.Text = "0";
                tb.Leave += PartLeave;
                _Parts[i] = tb;
                Controls.Add(tb);
                x += 32;
                if (i < 3)
                {
                    Label dot = new Label();
                    dot.Text = ".";
                    dot.AutoSize = false;
                    dot.Location = new Point(x, 3);
                    dot.Size = new Size(8, 16);
                    Controls.Add(dot);
                    x += 8;
                }
            }
        }

        /// <summary>The address as "a.b.c.d".</summary>
        public override string Text
        {
            get
            {
                string[] parts = new string[4];
                for (int i = 0; i < 4; i++)
                {
                    parts[i] = Octet(_Parts[i].Text).ToString();
                }
                return string.Join(".", parts);
            }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < 4; i++)
                {
                    _Parts[i].Text = i < parts.Length ? Octet(parts[i]).ToString() : "0";
                }
                base.Text = Text;
            }
        }

        private static int Octet(string text)
        {
            int n;
            if (!int.TryParse((text ?? string.Empty).Trim(), out n) || n < 0)
            {
                return 0;
            }
            return n > 255 ? 255 : n;
        }

        private void PartLeave(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Text = Octet(tb.Text).ToString();
        }
    }
}
