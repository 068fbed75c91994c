/*
 * Tests exercise the profile editor form on a profile file built in memory, without the node
 * panel, except in the structure round trip. Helpers create a one-file tag data set under model
 * 128, open the editor with some names reported as in use, fill the command and structure dialogs,
 * and select or read rows of the editor's lists. The tests cover adding, editing and deleting
 * commands and data types. They also cover the name rules in TagFile and EVVARA_MMCC_TAG_Def,
 * structure member checks, string types that are in use, and the limits of subranges and arrays.
 * Each refusal the editor shows is collected into a list, so a test can check its text by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Form;
using ExampleHost;
using Xunit;
using Def = BradeVel.BaseClasses.EditDriver.Def;

namespace Tests
{
    /// <summary>Commands and data points in the profile editor.</summary>
    public class ProfileEditorTests
    {
        /// <summary>A node's new profile, as the node panel hands it to the profile editor.</summary>
        internal static TagFile NewProfileFile(HostNode node)
        {
            // The file is set into its parent tag data before it is returned. The editor is then
            // given file.Parent together with the file.
            DriverTagData data = node.Driver.NewDriverTagDataHelper();
            TagFile file = data.NewTagFileHelper();
            file.Model = 128;
            file.Name = "P1";
            data.SetTagFile(file);
            return file;
        }

        internal static Form OpenEditor(HostNode node, TagFile file, params string[] namesInUse)
        {
            // Each name becomes an AddressInformation on the file's model, so the editor treats
            // those commands as used by a node.
            AddressInformation[] infos = namesInUse.Select(n => new AddressInformation(file.Model, n)).ToArray();
            EVVARA_MMCC_TagMainInfoForm form = new EVVARA_MMCC_TagMainInfoForm();
            form.Initialize(node.Driver, file.Parent, file, new UsingTagInfomation(file.Parent, HostNode.PlcName, infos));
            return form;
        }

        internal static Action<Form> FillCommand(string name, decimal code, string comment)
        {
            // The returned handler fills the command dialog and presses OK. If the editor refuses,
            // the test passes further handlers for the message and for the dialog shown again.
            return Ui.Ok(f =>
            {
                Ui.Find<TextBox>(f, "_TagNameTxt").Text = name;
                Ui.Find<NumericUpDown>(f, "_udCommandCode").Value = code;
                Ui.Find<TextBox>(f, "_CommentTxt").Text = comment;
            });
        }

        internal static void Select(Form editor, string page, string name)
        {
            Ui.Find<TabControl>(editor, "_TagListViewTab").SelectedTab = Ui.Find<TabPage>(editor, page);
            ListView view = Ui.Find<ListView>(editor, page == "_TagPage" ? "_TagView" : "_DataTypeView");
            view.Handle.ToString(); // Mono keeps a selection only in a list that has a window
            foreach (ListViewItem row in view.Items)
                row.Selected = name != null && row.Text.TrimStart(' ', '+', '-') == name;
        }

        internal static string[] Rows(Form editor, string view)
        {
            // Each row becomes its subitem texts, trimmed and joined with '|', for example
            // "CMDONE|SYSTEM_STANDARD|first".
            return Ui.Find<ListView>(editor, view).Items.Cast<ListViewItem>()
                .Select(r => string.Join("|", r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text.Trim()))).ToArray();
        }

        [Fact]
        public void CommandsAreAddedEditedAndDeletedWithTheirRules()
        {
            HostNode node = new HostNode();
            TagFile file = NewProfileFile(node);
            Form editor = OpenEditor(node, file, "CMDTWO");
            Button add = Ui.Find<Button>(editor, "_AddButton");
            Select(editor, "_TagPage", null);
            Ui.Run(() => Ui.Click(add), FillCommand("CMDONE", 0x10, "first"));
            Ui.Run(() => Ui.Click(add), FillCommand("CMDTWO", 0x11, "second"));
            Assert.Equal(new[] { "CMDONE|SYSTEM_STANDARD|first", "CMDTWO|SYSTEM_STANDARD|second" }, Rows(editor, "_TagView"));
            // The command code is stored in Info1 of the command's TagInfo, in the order the
            // commands were added.
            Assert.Equal(0x11u, file.TagUdefType[1].Info1);

            // A command code already used by another command is refused, on add and on edit.
            List<string> texts = new List<string>();
            // Code 0x10 is already used by CMDONE. The add dialog gives one message, then opens
            // again and is cancelled, so no third command is added.
            Ui.Run(() => Ui.Click(add), FillCommand("CMDTHREE", 0x10, ""), Ui.Message(texts, DialogResult.OK), Ui.Press(DialogResult.Cancel));
            Select(editor, "_TagPage", "CMDTWO");
            // On edit, the first fill with 0x10 is refused. The dialog then opens again and takes
            // 0x12 with the new comment.
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_EditButton")), FillCommand("CMDTWO", 0x10, "edited"),
                Ui.Message(texts, DialogResult.OK), FillCommand("CMDTWO", 0x12, "edited"));
            Assert.All(texts, t => Assert.Contains("already used by another command", t));
            Assert.Equal(2, texts.Count);
            Assert.Equal(2, file.TagUdefType.Count);
            Assert.Equal("edited", file.TagUdefType[1].Comment);

            // A command in use asks again and is kept on No; one not in use goes.
            Select(editor, "_TagPage", "CMDTWO");
            // CMDTWO is among the names in use, so its delete asks a second time. The No there
            // keeps it, while CMDONE goes after a single Yes.
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_DeleteButton")), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.No));
            Select(editor, "_TagPage", "CMDONE");
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_DeleteButton")), Ui.Press(DialogResult.Yes));
            Assert.Equal(new[] { "CMDTWO" }, file.TagUdefType.Select(t => t.Name).ToArray());
        }

        [Fact]
        public void CommandNamesFollowTheTagFileRules()
        {
            TagFile file = NewProfileFile(new HostNode());
            TagInfo existing = file.NewTagInfoHelper();
            existing.Name = "CMDONE";
            file.TagUdefType.Add(existing);
            // These are refused: a duplicate of an existing command, "D100", 65 characters, empty,
            // a backslash and a comma. 64 'A's are accepted.
            foreach (string bad in new[] { "CMDONE", "D100", new string('A', 65), "", "A\\B", "A,B" })
            {
                TagInfo info = file.NewTagInfoHelper();
                info.Name = bad;
                Assert.NotEqual(0u, file.IsValidTagInfo(info, false));
            }
            TagInfo good = file.NewTagInfoHelper();
            good.Name = new string('A', 64);
            Assert.Equal(0u, file.IsValidTagInfo(good, false));
        }

        [Fact]
        public void IecNamesAreCheckedPerNameKind()
        {
            // For tag names, "Speed,2,4" is accepted. An underscore, four comma-separated parts
            // and a 17-character first part are refused.
            Assert.True(EVVARA_MMCC_TAG_Def.IsValidIECNames("Speed,2,4", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_TAG, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames("Sp_eed", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_TAG, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames("A,B,C,D", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_TAG, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames(new string('A', 17) + ",1", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_TAG, false));
            // For data type names, STRING(10) passes. LREAL, a semicolon and a non-Latin letter
            // are refused.
            Assert.True(EVVARA_MMCC_TAG_Def.IsValidIECNames("STRING(10)", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_DATATYPE, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames("LREAL", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_DATATYPE, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames("A;B", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_DATATYPE, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames("A\u30e2", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_DATATYPE, false));
            // An empty name passes only as a scope. As a tag name, both the empty name and a
            // leading accented letter are refused.
            Assert.True(EVVARA_MMCC_TAG_Def.IsValidIECNames("", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_SCOPE, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames("", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_TAG, false));
            Assert.False(EVVARA_MMCC_TAG_Def.IsValidIECNames("\u00e9A", 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_TAG, false));
        }
            internal static Action<Form> FillStructure(string name, params object[][] rows)
        {
            return Ui.Ok(f =>
            {
                // Each row is name, type, start and length, in the grid's column order. The
                // handler then presses OK through Ui.Ok.
                Ui.Find<ComboBox>(f, "_DataTypeSelectList").SelectedItem = "STRUCTURE";
                Ui.Find<TextBox>(f, "_DataTypeName").Text = name;
                DataGridView grid = Ui.Find<DataGridView>(f, "dataGridView_memberList");
                foreach (object[] row in rows)
                    grid.Rows.Add(row);
            });
        }

        internal static string[] GridRows(Form f)
        {
            // The new-row placeholder is skipped. The type column is read through FormattedValue,
            // so it shows the type name, for example WORD.
            return Ui.Find<DataGridView>(f, "dataGridView_memberList").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => r.Cells[0].Value + "|" + r.Cells[1].FormattedValue + "|" + r.Cells[2].Value + "|" + r.Cells[3].Value).ToArray();
        }

        [Fact]
        public void AStructureKeepsItsMembersWhenTheProfileIsEditedAgain()
        {
            HostNode node = new HostNode();
            BradeVel.Drivers.EVVARA_MMCC.MachineLANControl panel = NodePanelTests.OpenNodePanel(node);
            // The editor's handler opens the data type dialog with Add, which FillStructure
            // answers. It then accepts the editor through its AcceptButton.
            Ui.Run(() => Ui.Click(Ui.Find<Button>(panel, "_NewButton")), f =>
            {
                Select(f, "_DataTypePage", null);
                Ui.Click(Ui.Find<Button>(f, "_AddButton"));
                Ui.Click((Control)f.AcceptButton);
            }, FillStructure("ST1\u00fc", new object[] { "Speed", Def.TypeID.WORD, 1m, 2m }, new object[] { "Mode", Def.TypeID.INT, 3m, 4m }));
            Assert.Equal(0u, panel.DoDataExchange(true));
            // A name of more bytes than characters is counted in its block's size.
            NodePanelTests.AssertExtraHeader(NodePanelTests.StoredExtraData(node), 1);

            string[] rows = null;
            panel = NodePanelTests.OpenNodePanel(node);
            // The editor's handler opens the stored structure and cancels the editor afterwards.
            // The inner handler reads the member grid and cancels it.
            Ui.Run(() => Ui.Click(Ui.Find<Button>(panel, "_EditButton")), f =>
            {
                Select(f, "_DataTypePage", "ST1\u00fc");
                Ui.Click(Ui.Find<Button>(f, "_EditButton"));
                f.DialogResult = DialogResult.Cancel;
            }, f =>
            {
                rows = GridRows(f);
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal(new[] { "Speed|WORD|1|2", "Mode|INT|3|4" }, rows);
        }

        [Fact]
        public void StructureMembersFollowTheStructureRules()
        {
            HostNode node = new HostNode();
            TagFile file = NewProfileFile(node);
            Form editor = OpenEditor(node, file);
            Select(editor, "_DataTypePage", null);
            Button add = Ui.Find<Button>(editor, "_AddButton");
            List<string> texts = new List<string>();
            string errorRow = null;
            Action<Form> markedRow = f =>
            {
                // The open structure dialog is found among the application's forms. Its selected
                // row shows which member the refusal points to, and the message is then recorded.
                errorRow = Ui.Find<DataGridView>(Application.OpenForms.Cast<Form>().First(o => o is EVVARA_MMCC_EditDataTypeForm), "dataGridView_memberList")
                    .Rows.Cast<DataGridViewRow>().Where(r => r.Selected && !r.IsNewRow).Select(r => (string)r.Cells[0].Value).FirstOrDefault();
                Ui.Message(texts, DialogResult.OK)(f);
            };
            // Each refused structure adds one message to texts, so texts[2] to texts[4] belong to
            // BAD3, BAD4 and BAD5. The structure dialog reopens after each refusal and is
            // cancelled.
            Ui.Run(() => Ui.Click(add), FillStructure("BAD1", new object[] { "Good", Def.TypeID.WORD, 1m, 2m }, new object[] { "Bad_Name", Def.TypeID.WORD, 3m, 2m }),
                markedRow, Ui.Press(DialogResult.Cancel));
            Assert.Equal("Bad_Name", errorRow);
            Ui.Run(() => Ui.Click(add), FillStructure("BAD2", new object[] { "Same", Def.TypeID.WORD, 1m, 2m }, new object[] { "Same", Def.TypeID.WORD, 3m, 2m }),
                markedRow, Ui.Press(DialogResult.Cancel));
            Assert.Equal("Same", errorRow);
            // A WORD at start 1 with length 3 is refused, and the message names its line.
            Ui.Run(() => Ui.Click(add), FillStructure("BAD3", new object[] { "Wide", Def.TypeID.WORD, 1m, 3m }),
                Ui.Message(texts, DialogResult.OK), Ui.Press(DialogResult.Cancel));
            Assert.Contains("Line 1", texts[2]);
            // Starts 1 and 2, each with length 2, share position 2, so they overlap.
            Ui.Run(() => Ui.Click(add), FillStructure("BAD4", new object[] { "First", Def.TypeID.WORD, 1m, 2m }, new object[] { "Second", Def.TypeID.WORD, 2m, 2m }),
                Ui.Message(texts, DialogResult.OK), Ui.Press(DialogResult.Cancel));
            Assert.Contains("overlap", texts[3]);
            // The member name D7 is refused with a device address message.
            Ui.Run(() => Ui.Click(add), FillStructure("BAD5", new object[] { "D7", Def.TypeID.WORD, 1m, 2m }),
                Ui.Message(texts, DialogResult.OK), Ui.Press(DialogResult.Cancel));
            Assert.Contains("device address", texts[4]);
            // A typed length that the member's type does not allow is warned about and not taken.
            object length = null;
            Ui.Run(() => Ui.Click(add), f =>
            {
                Ui.Find<ComboBox>(f, "_DataTypeSelectList").SelectedItem = "STRUCTURE";
                DataGridView grid = Ui.Find<DataGridView>(f, "dataGridView_memberList");
                grid.Rows.Add("Flag", Def.TypeID.BOOL1, 1m, 1m);
                grid.CurrentCell = grid[3, 0];
                // The length cell is edited as a user would. For BOOL1, 3 gives a warning that
                // names the allowed length 1, and the cell keeps 1.
                grid.BeginEdit(true);
                grid.EditingControl.Text = "3";
                grid.EndEdit();
                length = grid[3, 0].Value;
                f.DialogResult = DialogResult.Cancel;
            }, Ui.Message(texts, DialogResult.OK));
            Assert.Contains("Allowed length for this data type: 1", texts[5]);
            Assert.Equal(1m, length);
            // Every structure above was refused or cancelled, so only the predefined
            // SYSTEM_STANDARD type remains.
            Assert.Equal(new[] { "SYSTEM_STANDARD" }, file.DataTypes.Cast<TagDataType>().Select(t => t.Name).ToArray());

            // A member stored without ",start,length" opens with its whole name.
            TagDataType plain = file.NewTagDataTypeHelper();
            plain.Name = "PLAIN";
            plain.Type = (uint)TagDataType.TypeID.Structure;
            plain.SubInfo = plain.CreateSubInfo(TagDataType.TypeID.Structure);
            TagInfo member = file.NewTagInfoHelper();
            member.Name = "Speed";
            member.Type = (uint)TagDataType.TypeID.WORD;
            plain.MemberList.Add(member);
            file.DataTypes.Add(plain);
            editor = OpenEditor(node, file);
            string[] rows = null;
            Select(editor, "_DataTypePage", "PLAIN");
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_EditButton")), f =>
            {
                rows = GridRows(f);
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.StartsWith("Speed|WORD|", rows[0]);
        }
            [Fact]
        public void AStringTypeInUseIsNeitherChangedNorDeletedAndPredefinedTypesAreLocked()
        {
            HostNode node = new HostNode();
            TagFile file = NewProfileFile(node);
            Form editor = OpenEditor(node, file);
            Select(editor, "_DataTypePage", null);
            Button add = Ui.Find<Button>(editor, "_AddButton");
            Ui.Run(() => Ui.Click(add), Ui.Ok(f =>
            {
                Ui.Find<ComboBox>(f, "_DataTypeSelectList").SelectedItem = "STRING";
                Ui.Find<TextBox>(f, "_DataTypeName").Text = "STR10";
                Ui.Find<NumericUpDown>(f, "_Length").Value = 10;
            }));
            // The member's type is picked from the cell's list as a user does; its length follows the string.
            Ui.Run(() => Ui.Click(add), Ui.Ok(f =>
            {
                Ui.Find<ComboBox>(f, "_DataTypeSelectList").SelectedItem = "STRUCTURE";
                Ui.Find<TextBox>(f, "_DataTypeName").Text = "ST2";
                DataGridView grid = Ui.Find<DataGridView>(f, "dataGridView_memberList");
                grid.Rows.Add("Text", Def.TypeID.BOOL1, 1m, 1m);
                grid.CurrentCell = grid[1, 0];
                grid.BeginEdit(true);
                // The type cell's editing control is a ComboBox. Choosing STR10 from it sets the
                // member's length to the string's length of 10.
                ComboBox cell = (ComboBox)grid.EditingControl;
                cell.SelectedIndex = cell.FindStringExact("STR10");
                grid.EndEdit();
            }));
            // The stored member name carries its start and length after commas: "Text,1,10".
            Assert.Equal("Text,1,10", file.DataTypes.Cast<TagDataType>().Single(t => t.Name == "ST2").MemberList.Cast<TagInfo>().Single().Name);
            ComboBox filter = Ui.Find<ComboBox>(editor, "_FilterDataType");
            // The filter lists ST2 and SYSTEM_STANDARD, but not STR10.
            Assert.Equal(new[] { "(All)", "ST2", "SYSTEM_STANDARD" }, filter.Items.Cast<string>().ToArray());

            string note = null;
            bool okEnabled = true;
            Select(editor, "_DataTypePage", "STR10");
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_EditButton")), f =>
            {
                // The STR10 dialog names its user "ST2" in quotes and disables OK, so the type
                // cannot be changed.
                note = Ui.Find<Label>(f, "label_infomation").Text;
                okEnabled = Ui.Find<Button>(f, "_btnOK").Enabled;
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.Contains("\"ST2\"", note);
            Assert.False(okEnabled);

            string refusal = null;
            Select(editor, "_DataTypePage", "STR10");
            // After the first Yes to delete, a form with a _Message control names STR10, and the
            // type count stays 3.
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_DeleteButton")), Ui.Press(DialogResult.Yes), f =>
            {
                refusal = Ui.Find<Control>(f, "_Message").Text;
                f.DialogResult = DialogResult.Yes;
            });
            Assert.Contains("STR10", refusal);
            Assert.Equal(3, file.DataTypes.Count);

            // The predefined type cannot be edited or deleted.
            Select(editor, "_DataTypePage", "SYSTEM_STANDARD");
            Assert.False(Ui.Find<Button>(editor, "_EditButton").Enabled);
            Assert.False(Ui.Find<Button>(editor, "_DeleteButton").Enabled);
        }

        [Fact]
        public void SubrangesAndArraysKeepTheDriversLimits()
        {
            // A subrange's range is stored on OK and shown again on Edit.
            HostNode node = new HostNode();
            TagFile file = NewProfileFile(node);
            Form editor = OpenEditor(node, file);
            Select(editor, "_DataTypePage", null);
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_AddButton")), Ui.Ok(f =>
            {
                Ui.Find<ComboBox>(f, "_DataTypeSelectList").SelectedItem = "SUBRANGE";
                Ui.Find<TextBox>(f, "_DataTypeName").Text = "SR1";
                Ui.Find<ComboBox>(f, "_BaseType").SelectedItem = Def.TypeID.WORD;
                Ui.Find<NumericUpDown>(f, "_LowRange").Value = 100;
                Ui.Find<NumericUpDown>(f, "_HighRange").Value = 6000;
            }));
            string range = null;
            Select(editor, "_DataTypePage", "SR1");
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_EditButton")), f =>
            {
                // The dialog shows the base type and range again, for example "WORD 100..6000".
                range = Ui.Find<ComboBox>(f, "_BaseType").Text + " " + Ui.Find<NumericUpDown>(f, "_LowRange").Value + ".." + Ui.Find<NumericUpDown>(f, "_HighRange").Value;
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal("WORD 100..6000", range);

            // GetRange gives a type's maximum: 255 for YBCD_2, 65535 for YBCD_DW and 4294967295
            // for YBUIN_DW. INT is refused with 0.
            EVVARA_MMCC_SubRangeInfo subrange = new EVVARA_MMCC_SubRangeInfo(false);
            decimal min, max;
            Assert.True(subrange.GetRange(Def.TypeID.YBCD_2, out min, out max));
            Assert.Equal(255m, max);
            Assert.True(subrange.GetRange(Def.TypeID.YBCD_DW, out min, out max));
            Assert.Equal(65535m, max);
            Assert.True(subrange.GetRange(Def.TypeID.YBUIN_DW, out min, out max));
            Assert.Equal(4294967295m, max);
            Assert.False(subrange.GetRange(Def.TypeID.INT, out min, out max));
            Assert.Equal(0m, max);
            Assert.False(subrange.IsSupportSubrangeBaseDataType(Def.TypeID.NIBBLE_BYTE));

            EVVARA_MMCC_ArrayInfo array = new EVVARA_MMCC_ArrayInfo(false);
            // An array with no dimensions returns 25. One to three dimensions return 0, and a
            // fourth returns 25 again.
            Assert.Equal(25u, array.IsValid());
            for (int i = 0; i < 4; i++)
            {
                ArrayInfo.DimensionInfo dim = new ArrayInfo.DimensionInfo();
                dim.UpperBound = 3;
                array.DimensionList.Add(dim);
                Assert.Equal(i < 3 ? 0u : 25u, array.IsValid());
            }
        }
    }
}
