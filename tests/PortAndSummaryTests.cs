/*
 * Tests check the driver's display name and maker for the driver ID. They also check that the LAN
 * port panel saves its typed values with DoDataExchange(true) and that a new panel shows them
 * again after DoDataExchange(false). Further tests cover the panel's own port limits and the
 * txwait value it writes, and the summary text built from stored node and port values.
 */
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using ExampleHost;
using Xunit;

namespace Tests
{
    /// <summary>The driver's names, the port panel and the summaries.</summary>
    public class PortAndSummaryTests
    {
        [Fact]
        public void NameAndMakerComeFromTheStringResources()
        {
            HostNode node = new HostNode();
            Assert.Equal("EVVARA MMCC (Ethernet)", node.Driver.GetPropertyName(HostNode.DriverID));
            Assert.Equal("EVVARA", node.Driver.GetPropertyMakerName(HostNode.DriverID));
        }

        [Fact]
        public void PortPanelSavesWhatWasTypedAndShowsItAgain()
        {
            HostNode node = new HostNode();
            DriverControl panel = node.NewPanel("guiportlan");
            // DoDataExchange(false) loads the stored values into the controls before any typing,
            // as a host would when opening the panel.
            panel.DoDataExchange(false);
            Ui.Find<NumericUpDown>(panel, "udMyPort").Value = 2000;
            Ui.Find<NumericUpDown>(panel, "udTimeout").Value = 7;
            Ui.Find<NumericUpDown>(panel, "udRetry").Value = 2;
            Ui.Find<CheckBox>(panel, "chAutoAlloc").Checked = true;
            Assert.Equal(0u, panel.DoDataExchange(true));

            // A second panel on the same node shows that the values came from storage, not from
            // the first panel's controls.
            DriverControl again = node.NewPanel("guiportlan");
            again.DoDataExchange(false);
            Assert.Equal(2000m, Ui.Find<NumericUpDown>(again, "udMyPort").Value);
            Assert.Equal(7m, Ui.Find<NumericUpDown>(again, "udTimeout").Value);
            Assert.Equal(2m, Ui.Find<NumericUpDown>(again, "udRetry").Value);
            Assert.True(Ui.Find<CheckBox>(again, "chAutoAlloc").Checked);
        }

        [Fact]
        public void PortPanelKeepsItsOwnPortRangeAndAlwaysSavesTxWait255()
        {
            HostNode node = new HostNode();
            // Txwait is set to 100 first, so the check after saving shows that the panel writes
            // 255 over it.
            node.Api["[lan],txwait"] = "100";
            DriverControl panel = node.NewPanel("guiportlan");
            panel.DoDataExchange(false);
            NumericUpDown myPort = Ui.Find<NumericUpDown>(panel, "udMyPort");
            Assert.Equal(1024m, myPort.Minimum);
            Assert.Equal(65535m, myPort.Maximum);
            // The txwait spin is hidden, yet saving still stores 255.
            Assert.False(Ui.Find<NumericUpDown>(panel, "udTxWait").Visible);
            panel.DoDataExchange(true);
            Assert.Equal("255", node.Api["[lan],txwait"]);
        }

        [Fact]
        public void SummariesPairTheNodeTitlesWithTheStoredValues()
        {
            HostNode node = new HostNode();
            node.Api["[node],ipaddress"] = "127.0.0.2";
            node.Api["[node],portno"] = "6001";
            string summary = node.Summary("[node,summary]");
            Assert.Contains("IP Address: 127.0.0.2", summary);
            Assert.Contains("Port No.: 6001", summary);
            Assert.Contains("1024", node.Summary("[lan,summary]"));
        }
    }
}
