/*
 * Builds a profile through the profile editor and stores it in the tag manager the way the node
 * panel does. Then it opens a device group's panel through HostNode.NewPanel and PanelDialog, as
 * the host does. It expands every row by calling the list view's OnDoubleClick through reflection
 * and compares the shown rows as text. StoreProfile and OpenPicker are internal so that other test
 * classes can reuse them. Each test makes its own HostNode, so no state is shared between tests.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control.VirtualMode;
using ExampleHost;
using Xunit;
using Def = BradeVel.BaseClasses.EditDriver.Def;
using static Tests.ProfileEditorTests;

namespace Tests
{
    /// <summary>The device-group address picker.</summary>
    public class AddressPickerTests
    {
        /// <summary>
        /// Stores a profile (model 128) with the commands PLAIN (SYSTEM_STANDARD), GRID (ARRAY[0..1,0..2] OF WORD)
        /// and REC (a structure of Flag: BOOL1, Speed: WORD): the array type made as the driver's import makes one,
        /// the rest in the profile editor, then stored in the tag manager as the node panel stores it.
        /// </summary>
        internal static void StoreProfile(HostNode node)
        {
            TagFile file = NewProfileFile(node);
            TagDataType grid = file.NewTagDataTypeHelper();
            grid.Name = "GRID_T";
            // The array type is built in code rather than in the editor: two dimensions with upper
            // bounds 1 and 2, and lower bounds left at their default. This gives the 2×3 elements
            // [0,0]..[1,2] that the word-group test expects.
            grid.Type = 37;
            ArrayInfo array = (ArrayInfo)grid.CreateSubInfo(TagDataType.TypeID.Array);
            array.BaseType = (uint)Def.TypeID.WORD;
            array.BaseTypeName = "WORD";
            foreach (int upper in new[] { 1, 2 })
                array.DimensionList.Add(new ArrayInfo.DimensionInfo { UpperBound = upper });
            grid.SubInfo = array;
            // AddTagDataType returns 0 when the type is accepted; any other value fails the test
            // here.
            Assert.Equal(0u, file.AddTagDataType(grid, null, false));

            Form editor = OpenEditor(node, file);
            Select(editor, "_DataTypePage", null);
            Ui.Run(() => Ui.Click(Ui.Find<Button>(editor, "_AddButton")),
                FillStructure("REC_T", new object[] { "Flag", Def.TypeID.BOOL1, 1m, 1m }, new object[] { "Speed", Def.TypeID.WORD, 2m, 2m }));
            Select(editor, "_TagPage", null);
            Button add = Ui.Find<Button>(editor, "_AddButton");
            Ui.Run(() => Ui.Click(add), FillCommand("PLAIN", 1, ""));
            // Typed picks the data type in _DataTypeList before the fill action runs, so GRID and
            // REC get their own types instead of the default.
            Ui.Run(() => Ui.Click(add), Typed(FillCommand("GRID", 2, ""), "GRID_T"));
            Ui.Run(() => Ui.Click(add), Typed(FillCommand("REC", 3, ""), "REC_T"));
            // Model 128 must match the profile's model. NewPanel reads it for each
            // AddressInformation it builds and copies it into "dev,model".
            node.Driver.TagManager.ReplaceDriverTagData(file.Parent);
            node.Api["[node],model"] = "128";
        }

        private static Action<Form> Typed(Action<Form> fill, string type)
        {
            return f => { Ui.Find<ComboBox>(f, "_DataTypeList").SelectedItem = type; fill(f); };
        }

        /// <summary>The group's panel opened as the host opens it, every row expanded (by a double click).</summary>
        internal static ListView OpenPicker(HostNode node, string group)
        {
            DriverControl panel = node.NewPanel(group);
            // The dialog is only constructed, never shown. Its constructor docks the panel and
            // calls DoDataExchange(false), which is enough to fill the tree.
            new PanelDialog(panel, group);
            ListView tree = Ui.Find<ListView>(panel, "_TreeListView");
            // Reading Handle creates the list view's window before rows are selected and
            // double-clicked.
            tree.Handle.ToString();
            MethodInfo doubleClick = typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // Items.Count is read again on each pass, so rows that a double click inserts are also
            // reached and expanded. Each row is selected on its own before its double click.
            for (int i = 0; i < tree.Items.Count; i++)
            {
                foreach (ListViewItem row in tree.Items)
                    row.Selected = row.Index == i;
                doubleClick.Invoke(tree, new object[] { EventArgs.Empty });
            }
            return tree;
        }

        /// <summary>Name|type|address of each shown row, " grey" added to greyed rows.</summary>
        private static string[] Rows(ListView tree)
        {
            // Leading spaces, '+' and '-' are stripped from every cell, so only the names, types
            // and addresses are compared.
            return tree.Items.Cast<ListViewItem>().Select(r => string.Join("|", r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text.TrimStart(' ', '+', '-')))
                + (r.ForeColor == System.Drawing.SystemColors.GrayText ? " grey" : "")).ToArray();
        }

        [Fact]
        public void TheWordGroupShowsCommandsElementsAndMembersAndOkGivesTheAddress()
        {
            HostNode node = new HostNode();
            StoreProfile(node);
            ListView tree = OpenPicker(node, "guiworddevice");
            Assert.Equal(new[] { "Command Name", "Data Type", "Address" }, tree.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray());
            Assert.Equal(new[] {
                "PLAIN|SYSTEM_STANDARD|PLAIN", "PING|WORD|PLAIN.PING",
                "GRID|GRID_T|GRID", "[0,0]|WORD|GRID[0,0]", "[0,1]|WORD|GRID[0,1]", "[0,2]|WORD|GRID[0,2]",
                "[1,0]|WORD|GRID[1,0]", "[1,1]|WORD|GRID[1,1]", "[1,2]|WORD|GRID[1,2]",
                "REC|REC_T|REC", "Flag|BOOL1|REC.Flag grey", "Speed|WORD|REC.Speed" }, Rows(tree));

            // Index 7 is "[1,1]" (PLAIN, PING, GRID, then [0,0], [0,1], [0,2], [1,0], [1,1]). OK
            // with it selected returns 0 and writes GRID[1,1] into "[dev],address".
            tree.Items[7].Selected = true;
            Assert.Equal(0u, ((DriverControl)tree.Parent).DoDataExchange(true));
            Assert.Equal("GRID[1,1]", node.Api["[dev],address"]);
        }

        [Fact]
        public void CheckDeviceTakesEachGroupsOwnTypes()
        {
            EVVARA_MMCC_TagAddressControl picker = new EVVARA_MMCC_TagAddressControl(HostNode.DriverID);
            // Each row gives, for kinds 1 to 4 in order, a type number the kind accepts and one it
            // refuses. For example, kind 3 accepts 9 and refuses 12.
            uint[,] acceptedRefused = { { 1, 8 }, { 8, 1 }, { 9, 12 }, { 38, 8 } }; // kinds 1 bit .. 4 structure
            for (int kind = 1; kind <= 4; kind++)
            {
                Assert.True(picker.EVVARA_MMCC_CheckDevice(acceptedRefused[kind - 1, 0], kind));
                Assert.False(picker.EVVARA_MMCC_CheckDevice(acceptedRefused[kind - 1, 1], kind));
            }
            Assert.False(picker.EVVARA_MMCC_CheckDevice(41, 2));
        }

        [Fact]
        public void NoPanelForAModelThatIsNoStoredProfile()
        {
            HostNode node = new HostNode();
            StoreProfile(node);
            // 384 is not the stored model 128, so NewPanel gives null for the system group.
            node.Api["[node],model"] = "384";
            Assert.Null(node.NewPanel("guidsystemdevice"));
        }
    }
}
