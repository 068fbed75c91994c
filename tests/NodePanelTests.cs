/*
 * Tests drive the node settings panel through the example host, typing into its controls by name
 * and saving with DoDataExchange(true). After saving, they read back what was stored: node values
 * through node.Api, profile tag data through the driver's TagManager, and the profile blocks
 * through ExtraTagManager. Ui.Run performs an action, and each handler passed after it answers, in
 * turn, a dialog that the action opens. A later test opens the panel again on the same HostNode to
 * check what a reopened panel shows, so the helpers here are shared with the profile editor tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.EVVARA_MMCC;
using ExampleHost;
using Xunit;

namespace Tests
{
    /// <summary>The node panel, its communication profiles, node deletion.</summary>
    public class NodePanelTests
    {
        /// <summary>The node panel as the example host opens it (DoDataExchange(false) on open).</summary>
        internal static MachineLANControl OpenNodePanel(HostNode node)
        {
            // NewPanel takes the panel key and returns a general panel, which is cast to the node
            // panel type that the tests call directly.
            MachineLANControl panel = (MachineLANControl)node.NewPanel("guimachinelan");
            new PanelDialog(panel, "node");
            return panel;
        }

        /// <summary>Presses New on the profile tab and OK in the profile editor (renamed when name is given).</summary>
        internal static void NewProfile(Control panel, string name)
        {
            // The first handler answers the profile editor that New opens. Given null, it accepts
            // the editor's proposed name, which the tests expect to be CommunicationProfile01,
            // then 02, and so on.
            Ui.Run(() => Ui.Click(Ui.Find<Button>(panel, "_NewButton")), Ui.Ok(f =>
            {
                if (name != null)
                    Ui.Find<TextBox>(f, "_TagDataName").Text = name;
            }));
        }

        internal static ComboBox ProfileList(Control panel)
        {
            return Ui.Find<ComboBox>(panel, "_SelectedTagDataList");
        }

        internal static DriverTagData StoredTagData(HostNode node)
        {
            // The store fills a fresh tag data object passed by ref rather than returning one, so
            // this helper creates it from the same driver first.
            DriverTagData data = node.Driver.NewDriverTagDataHelper();
            node.Driver.TagManager.GetDriverTagData(HostNode.PlcCode, ref data);
            return data;
        }

        internal static byte[] StoredExtraData(HostNode node)
        {
            byte[] data;
            // The raw extra block for the node's PLC code comes back through an out byte array,
            // which AssertExtraHeader then checks.
            node.Driver.ExtraTagManager.GetDriverExtraTagData(HostNode.PlcCode, out data);
            return data;
        }

        [Fact]
        public void NodeSettingsAreSavedWithTheChosenProfile()
        {
            HostNode node = new HostNode();
            MachineLANControl panel = OpenNodePanel(node);
            Ui.Find<Control>(panel, "ipControl").Text = "127.0.0.7";
            Ui.Find<NumericUpDown>(panel, "udDestPortNo").Value = 6000;
            Ui.Find<TextBox>(panel, "tbCustomerID").Text = "AB CD";
            Ui.Find<TextBox>(panel, "tbDeviceID").Text = "DEV-9";
            NewProfile(panel, null);
            // A result of 0 means the save was accepted. The checks below read the stored values
            // back from the node rather than from the panel.
            Assert.Equal(0u, panel.DoDataExchange(true));

            Assert.Equal("127.0.0.7", node.Api["[node],ipaddress"]);
            Assert.Equal("6000", node.Api["[node],portno"]);
            Assert.Equal("AB CD", node.Api["[node],CustomerID"]);
            Assert.Equal("DEV-9", node.Api["[node],DeviceID"]);
            // The first new profile is stored under model 128. Saving puts that number into the
            // node's model value, so the node points to the chosen profile.
            Assert.Equal("128", node.Api["[node],model"]);
            Assert.Equal("CommunicationProfile01", StoredTagData(node)[128].Name);
        }

        [Fact]
        public void SavingWithoutAProfileIsRefusedAndStoresNothing()
        {
            HostNode node = new HostNode();
            MachineLANControl panel = OpenNodePanel(node);
            Ui.Find<TextBox>(panel, "tbDeviceID").Text = "OTHER";
            List<string> texts = new List<string>();
            uint result = 0;
            // With no profile chosen, the save shows one message, which this handler records and
            // answers with OK.
            Ui.Run(() => result = panel.DoDataExchange(true), Ui.Message(texts, DialogResult.OK));
            // 0xFFFF is the refusal result. The node keeps its starting values DEV01 and model 0,
            // so nothing typed above was written.
            Assert.Equal(0xFFFFu, result);
            Assert.Contains("No communication profile", texts[0]);
            Assert.Equal("DEV01", node.Api["[node],DeviceID"]);
            Assert.Equal("0", node.Api["[node],model"]);
        }

        [Fact]
        public void IdRulesRefuseWithTheirMessages()
        {
            MachineLANControl panel = OpenNodePanel(new HostNode());
            TextBox customer = Ui.Find<TextBox>(panel, "tbCustomerID");
            TextBox device = Ui.Find<TextBox>(panel, "tbDeviceID");
            List<string> texts = new List<string>();
            bool ok = true;

            customer.Text = " AB";
            // A leading space is refused. Only the two refusals that follow are collected, and
            // each must start with "The customer ID".
            Ui.Run(() => ok = panel.CustomerIDValidation());
            Assert.False(ok);
            customer.Text = "";
            Ui.Run(() => ok = panel.CustomerIDValidation(), Ui.Message(texts, DialogResult.OK));
            Assert.False(ok);
            customer.Text = "AB\u00e9";
            Ui.Run(() => ok = panel.CustomerIDValidation(), Ui.Message(texts, DialogResult.OK));
            Assert.False(ok);
            Assert.All(texts, t => Assert.StartsWith("The customer ID", t));
            // These punctuation characters are accepted in a customer ID.
            customer.Text = "A!#$%&'*+,";
            Assert.True(panel.CustomerIDValidation());

            // A device ID refuses an embedded space and 21 characters. The symbol set below is
            // accepted.
            device.Text = "DEV 1";
            Assert.False(panel.DeviceIDValidation());
            device.Text = new string('D', 21);
            Assert.False(panel.DeviceIDValidation());
            device.Text = "D#$%+,.;={}_~\"()^]-";
            Assert.True(panel.DeviceIDValidation());
        }

        [Fact]
        public void ProtocolVersion2SkipsTheDeviceIdCheck()
        {
            HostNode node = new HostNode();
            MachineLANControl panel = OpenNodePanel(node);
            Ui.Find<NumericUpDown>(panel, "udProtocolVer").Value = 2;
            // Version 2 disables the device ID box. The invalid text typed next is then saved
            // without a refusal.
            Assert.False(Ui.Find<TextBox>(panel, "tbDeviceID").Enabled);
            Ui.Find<TextBox>(panel, "tbDeviceID").Text = "not valid";
            NewProfile(panel, null);
            Assert.Equal(0u, panel.DoDataExchange(true));
            Assert.Equal("2", node.Api["[node],ProtocolVer"]);

            // Going back to version 1 brings the device ID check back, so the same text now gives
            // the refusal result and its message.
            Ui.Find<NumericUpDown>(panel, "udProtocolVer").Value = 1;
            List<string> texts = new List<string>();
            uint result = 0;
            Ui.Run(() => result = panel.DoDataExchange(true), Ui.Message(texts, DialogResult.OK));
            Assert.Equal(0xFFFFu, result);
            Assert.StartsWith("The device ID", texts[0]);
        }

        [Fact]
        public void ProtocolSpinOutOfRangeShowsTheRangeAndPutsTheOldValueBack()
        {
            MachineLANControl panel = OpenNodePanel(new HostNode());
            NumericUpDown spin = Ui.Find<NumericUpDown>(panel, "udProtocolVer");
            spin.Controls[1].Text = "5"; // typed into the spin's text box
            List<string> texts = new List<string>();
            bool ok = true;
            // EventLeaveSpin returns false for the typed 5. The message names both limits, 1 and
            // 2, and the spin goes back to its previous value, 1.
            Ui.Run(() => ok = panel.EventLeaveSpin(spin), Ui.Message(texts, DialogResult.OK));
            Assert.False(ok);
            Assert.Contains("1", texts[0]);
            Assert.Contains("2", texts[0]);
            Assert.Equal(1m, spin.Value);
        }

        [Fact]
        public void DefaultButtonPutsTheNodeDefaultsBack()
        {
            MachineLANControl panel = OpenNodePanel(new HostNode());
            Ui.Find<TextBox>(panel, "tbCustomerID").Text = "CHANGED";
            Ui.Find<NumericUpDown>(panel, "udDestPortNo").Value = 7000;
            // The button is reached through the panel's bnDefault member. It restores CUST01 and
            // port 5000 even though the panel was not saved.
            Ui.Click(panel.bnDefault);
            Assert.Equal("CUST01", Ui.Find<TextBox>(panel, "tbCustomerID").Text);
            Assert.Equal(5000m, Ui.Find<NumericUpDown>(panel, "udDestPortNo").Value);
        }
            /// <summary>Checks the extra data's header: total length, profile count, and that the size slots add up.</summary>
        internal static void AssertExtraHeader(byte[] data, int count)
        {
            // The first four bytes hold the length of the whole array. Byte 5 holds the profile
            // count.
            Assert.Equal((uint)data.Length, System.BitConverter.ToUInt32(data, 0));
            Assert.Equal(count, data[5]);
            // The header is 70 bytes: 6 bytes up front plus 32 UInt16 size slots at offsets 6 to
            // 69 (6 + 32 × 2 = 70). For example, one block of size s must give a length of 70 + s.
            int total = 70;
            for (int i = 0; i < 32; i++)
            {
                int size = System.BitConverter.ToUInt16(data, 6 + i * 2);
                // Slots below the count must hold a size greater than zero, and every later slot
                // must be zero.
                Assert.True(i < count ? size > 0 : size == 0);
                total += size;
            }
            Assert.Equal(data.Length, total);
        }

        [Fact]
        public void NewProfilesAreNumberedAndUnusedOnesLeaveOnSave()
        {
            HostNode node = new HostNode();
            MachineLANControl panel = OpenNodePanel(node);
            NewProfile(panel, null);
            NewProfile(panel, null);
            // The second New selects the new profile, so the test chooses the first one again
            // before saving.
            Assert.Equal("CommunicationProfile02", ProfileList(panel).Text);
            ProfileList(panel).SelectedItem = "CommunicationProfile01";
            List<string> texts = new List<string>();
            // Saving with a profile that no node uses shows a message naming it. Answering Yes
            // removes it, which leaves one tag file and one block.
            Ui.Run(() => Assert.Equal(0u, panel.DoDataExchange(true)), Ui.Message(texts, DialogResult.Yes));
            Assert.Contains("CommunicationProfile02", texts[0]);

            DriverTagData stored = StoredTagData(node);
            Assert.Equal(1, stored.TagFiles.Count);
            Assert.Equal("CommunicationProfile01", stored[128].Name);
            AssertExtraHeader(StoredExtraData(node), 1);
            // The first block starts right after the 70-byte header, and its first UInt16 is the
            // profile's model, 128.
            Assert.Equal(128, System.BitConverter.ToUInt16(StoredExtraData(node), 70));

            // A panel reopened on the same node lists only the kept profile and shows it as
            // chosen.
            MachineLANControl again = OpenNodePanel(node);
            Assert.Equal(new object[] { "CommunicationProfile01" }, new List<object>(ProfileList(again).Items.Cast<object>()).ToArray());
            Assert.Equal("CommunicationProfile01", ProfileList(again).Text);
        }

        [Fact]
        public void AnEditedProfileStaysChosenAfterSaving()
        {
            HostNode node = new HostNode();
            MachineLANControl panel = OpenNodePanel(node);
            NewProfile(panel, null);
            NewProfile(panel, null);
            // Answering No to the unused-profile message keeps both profiles, so the header counts
            // 2 blocks.
            Ui.Run(() => panel.DoDataExchange(true), Ui.Press(DialogResult.No));
            AssertExtraHeader(StoredExtraData(node), 2);

            MachineLANControl again = OpenNodePanel(node);
            // The reopened panel shows the last chosen profile, 02. Renaming it in the editor
            // updates the list at once.
            Assert.Equal("CommunicationProfile02", ProfileList(again).Text);
            Ui.Run(() => Ui.Click(Ui.Find<Button>(again, "_EditButton")),
                Ui.Ok(f => Ui.Find<TextBox>(f, "_TagDataName").Text = "Pumps"));
            Assert.Equal("Pumps", ProfileList(again).Text);
            Ui.Run(() => Assert.Equal(0u, again.DoDataExchange(true)), Ui.Press(DialogResult.No));
            // The second profile is stored under model 0x180. Its new name is saved there while
            // both blocks stay.
            Assert.Equal("Pumps", StoredTagData(node)[0x180].Name);
            AssertExtraHeader(StoredExtraData(node), 2);

            Assert.Equal("Pumps", ProfileList(OpenNodePanel(node)).Text);
        }

        [Fact]
        public void AStoredProfileWithoutAnExtraBlockIsEditedAndRemovedAndNewBlocksTakeTheirOwnSlots()
        {
            HostNode node = new HostNode();
            // This seeds a profile named Old under model 128 in the tag store only, with no extra
            // block written for it.
            DriverTagData data = node.Driver.NewDriverTagDataHelper();
            TagFile old = data.NewTagFileHelper();
            old.Model = 128;
            old.Name = "Old";
            data.SetTagFile(old);
            node.Driver.TagManager.ReplaceDriverTagData(data);

            MachineLANControl panel = OpenNodePanel(node);
            ProfileList(panel).SelectedItem = "Old";
            // Old is opened in the editor and accepted unchanged, then a new profile is added, and
            // the save answers Yes to removing the unused one.
            Ui.Run(() => Ui.Click(Ui.Find<Button>(panel, "_EditButton")), Ui.Ok(null));
            NewProfile(panel, null);
            Ui.Run(() => Assert.Equal(0u, panel.DoDataExchange(true)), Ui.Press(DialogResult.Yes));
            // Only the new profile remains. Its block's first UInt16 is 0x180, not 128, even
            // though it is now the only block.
            Assert.Equal(new[] { "CommunicationProfile01" }, StoredTagData(node).TagFiles.Values.Cast<TagFile>().Select(f => f.Name).ToArray());
            AssertExtraHeader(StoredExtraData(node), 1);
            Assert.Equal(0x180, System.BitConverter.ToUInt16(StoredExtraData(node), 70));
        }

        [Fact]
        public void DeletingTheLastNodeOfAProfileRemovesItWhenTheUserAgrees()
        {
            HostNode node = new HostNode();
            MachineLANControl panel = OpenNodePanel(node);
            NewProfile(panel, null);
            // The save's result is not checked here; this only sets up a stored profile that the
            // node uses.
            panel.DoDataExchange(true);

            // Deleting the node and answering No leaves the profile with a reference count of 0,
            // and its block stays.
            Ui.Run(node.DeleteNode, Ui.Press(DialogResult.No));
            Assert.Equal(0, StoredTagData(node)[128].ReferenceCount);
            AssertExtraHeader(StoredExtraData(node), 1);

            List<string> texts = new List<string>();
            // A second delete answered with Yes names the profile and removes both its tag file
            // and its block, so the count falls to 0.
            Ui.Run(node.DeleteNode, Ui.Message(texts, DialogResult.Yes));
            Assert.Contains("CommunicationProfile01", texts[0]);
            Assert.Equal(0, StoredTagData(node).TagFiles.Count);
            AssertExtraHeader(StoredExtraData(node), 0);
        }
    }
}
