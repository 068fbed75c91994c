/*
 * Tests importing tab-separated global-label files. Each test writes its files into a new
 * temporary folder and drives the profile editor's import action through Ui.Run, with scripted
 * answers to each dialog in turn. It then checks the profile's data types and commands, the
 * editor's tag view and the log file written next to the imported file. Analyze skips the editor
 * and calls the driver's import handler on a fresh driver file, so header detection can be tested
 * alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.Drivers.EVVARA_MMCC.TagData;
using ExampleHost;
using Xunit;

namespace Tests
{
    /// <summary>Importing a global-label file into a profile.</summary>
    public class ImportTests
    {
        /// <summary>
        /// Column order matters: Labels fills Label Name (2nd), Data Type (3rd) and Comment (8th).
        /// The by-position test uses the same positions.
        /// </summary>
        private const string Header = "Class\tLabel Name\tData Type\tConstant\tDevice\tAddress\tRemark\tComment";

        /// <summary>Writes the files into a new folder; returns the path of the first.</summary>
        internal static string WriteFiles(params string[] nameAndLines)
        {
            // A new folder for each call keeps one test's files and logs apart from another's. The
            // import log is looked up in this same folder.
            string dir = Path.Combine(Path.GetTempPath(), "import-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Arguments come in name/content pairs, and the returned path is the first name. An
            // odd count throws IndexOutOfRangeException when reading the last content.
            for (int i = 0; i < nameAndLines.Length; i += 2)
                File.WriteAllText(Path.Combine(dir, nameAndLines[i]), nameAndLines[i + 1]);
            return Path.Combine(dir, nameAndLines[0]);
        }

        internal static string Labels(params string[] rows)
        {
            // Each row is "name, type, comment" separated by tabs; the other columns stay empty.
            return "Global labels\n" + Header + "\n" + string.Join("\n", rows.Select(r => r.Split('\t'))
                .Select(r => "VAR_GLOBAL\t" + r[0] + "\t" + r[1] + "\t\t\t\t\t" + r[2])) + "\n";
        }

        /// <summary>The profile editor's import action, answered as the user does.</summary>
        internal static void Import(Form editor, string path, params Action<Form>[] messages)
        {
            // First throws when the editor has no TagMainInfoControl among its direct children.
            TagMainInfoControl control = (TagMainInfoControl)editor.Controls.Cast<Control>().First(c => c is TagMainInfoControl);
            List<Action<Form>> answers = new List<System.Action<Form>>();
            // The first answer fills the import dialog with the path, checks the log option and
            // presses OK. The remaining answers go to the dialogs that follow, in order.
            answers.Add(Ui.Ok(f =>
            {
                Ui.Find<TextBox>(f, "_SelectImportFilePath").Text = path;
                Ui.Find<CheckBox>(f, "_UseLogFile").Checked = true;
            }));
            answers.AddRange(messages);
            Ui.Run(control.ImportClick, answers.ToArray());
        }

        [Fact]
        public void LabelsAreImportedIntoTheProfile()
        {
            string path = WriteFiles("labels.csv", Labels(
                    "CMDA\tWORD\tplain", "CMDARR\tARRAY[0..1,0..2] of WORD\tarray", "CMDSTR\tSTRING[10]\ttext",
                    "CMDST\tMotor\tstructure", "CMDPTR\tPOINTER\tpointer", "CMDL\tLREAL\tunsupported",
                    "CMDSPARE\tMixer\tno type file"),
                "Motor.csv", "Motor\nClass\tLabel Name\tData Type\nVAR\tSpeed\tWORD\n");
            HostNode node = new HostNode();
            TagFile file = ProfileEditorTests.NewProfileFile(node);
            Form editor = ProfileEditorTests.OpenEditor(node, file);
            List<string> texts = new List<string>();
            Import(editor, path, Ui.Message(texts, DialogResult.OK), Ui.Message(texts, DialogResult.OK), Ui.Message(texts, DialogResult.OK));

            Assert.Equal(EVVARA_MMCC_TAG_Def.GetString("MSG_IMPORT_ERRORS"), texts[0]);
            Assert.Contains("Line 1", texts[1]);
            Assert.StartsWith(TagDef.GetString("XML_INFO_IMPORT_SUCCESS"), texts[2]);
            // The driver renames imported types: STRING[10] becomes STRING(10), and the array type
            // is named after its base type and bounds.
            Assert.Equal(new[] { "STRING(10)", "SYSTEM_STANDARD", "WORD[0..1,0..2]" },
                file.DataTypes.Cast<TagDataType>().Select(t => t.Name).OrderBy(n => n).ToArray());
            // The refused structure Motor and the unknown Mixer are not in the profile: their commands are left out.
            Assert.Equal(new[] { "CMDA|WORD|plain", "CMDARR|WORD[0..1,0..2]|array", "CMDSTR|STRING(10)|text" },
                file.TagUdefType.Select(t => t.Name + "|" + t.TypeName + "|" + t.Comment).OrderBy(n => n).ToArray());
            // Each array dimension keeps its own bounds; a string's size is 8 bits a character.
            Assert.Equal(new[] { "0..1", "0..2" }, ((ArrayInfo)file.GetDataType("WORD[0..1,0..2]").SubInfo).DimensionList
                .Cast<ArrayInfo.DimensionInfo>().Select(d => d.LowerBound + ".." + d.UpperBound).ToArray());
            // 10 characters × 8 bits = 80.
            Assert.Equal(80u, file.GetDataType("STRING(10)").DataSize);
            Assert.Contains("CMDA", ProfileEditorTests.Rows(editor, "_TagView").First());
            string log = File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), "labels_import.log"));
            Assert.Contains("POINTER", log);
            Assert.Contains("CMDL\tUnsupported data type: LREAL", log);
            Assert.Contains("CMDST\tIts data type \"Motor\" is not in the profile.", log);
            Assert.Contains("CMDSPARE\tIts data type \"Mixer\" is not in the profile.", log);
        }

        [Fact]
        public void FilesThatAreNotLabelFilesAreRefused()
        {
            HostNode node = new HostNode();
            Form editor = ProfileEditorTests.OpenEditor(node, ProfileEditorTests.NewProfileFile(node));
            List<string> texts = new List<string>();
            // The .txt file is refused by extension. The .csv with a header and no rows cannot be
            // opened. In both cases the message is accepted, then Cancel is pressed on the next
            // dialog.
            Import(editor, WriteFiles("labels.txt", Labels("CMDA\tWORD\t")), Ui.Message(texts, DialogResult.OK), Ui.Press(DialogResult.Cancel));
            Import(editor, WriteFiles("labels.csv", "Global labels\n" + Header + "\n"), Ui.Message(texts, DialogResult.OK), Ui.Press(DialogResult.Cancel));
            Assert.StartsWith("The file is not a file that can be imported.", texts[0]);
            Assert.StartsWith("The file could not be opened.", texts[1]);
        }

        /// <summary>The driver's own handler on a file: its data types and labels, and the log.</summary>
        internal static ImportLog Analyze(string path, out ArrayList dataTypes, out ArrayList labels)
        {
            HostNode node = new HostNode();
            EVVARA_MMCC_TagFile file = (EVVARA_MMCC_TagFile)node.Driver.NewTagFileHelper();
            EVVARA_MMCC_ImportHandler handler = new EVVARA_MMCC_ImportHandler(new TagDataProgressForm(), file, path);
            // Open returns 0 on success. GetAnalyzeData then gives the parsed data types and
            // labels and returns the log.
            Assert.Equal(0, handler.Open());
            return handler.GetAnalyzeData(out dataTypes, out labels);
        }

        [Fact]
        public void HeadersAreFoundByNameInEitherLanguageOrByPosition()
        {
            ArrayList types, labels;
            // The first line ("x") is skipped as the title. The columns are in another order and
            // are found by their names.
            Analyze(WriteFiles("a.csv", "x\nComment\tData Type\tLabel Name\nc1\tWORD\tCMDA\n"), out types, out labels);
            Assert.Equal("CMDA|WORD|c1", string.Join(",", labels.Cast<TagInfo>().Select(t => t.Name + "|" + t.TypeName + "|" + t.Comment)));
            // A second set of header names, written as Unicode escapes, is matched by name in the
            // same way.
            Analyze(WriteFiles("b.csv", "x\n\u30b3\u30e1\u30f3\u30c8\t\u30c7\u30fc\u30bf\u578b\t\u30e9\u30d9\u30eb\u540d\nc2\tINT\tCMDB\n"), out types, out labels);
            Assert.Equal("CMDB|INT|c2", string.Join(",", labels.Cast<TagInfo>().Select(t => t.Name + "|" + t.TypeName + "|" + t.Comment)));
            // None of the eight headers is known, so columns are taken by position as in Header:
            // name 2nd, type 3rd, comment 8th.
            Analyze(WriteFiles("c.csv", "x\nA\tB\tC\tD\tE\tF\tG\tH\nV\tCMDC\tUINT\t\t\t\t\tc3\n"), out types, out labels);
            Assert.Equal("CMDC|UINT|c3", string.Join(",", labels.Cast<TagInfo>().Select(t => t.Name + "|" + t.TypeName + "|" + t.Comment)));

            HostNode node = new HostNode();
            EVVARA_MMCC_TagFile file = (EVVARA_MMCC_TagFile)node.Driver.NewTagFileHelper();
            // Three unknown columns can be matched neither by name nor by position, so Open fails.
            // A header with no rows fails as well.
            Assert.NotEqual(0, new EVVARA_MMCC_ImportHandler(new TagDataProgressForm(), file, WriteFiles("d.csv", "x\nA\tB\tC\nV\tCMDD\tWORD\n")).Open());
            Assert.NotEqual(0, new EVVARA_MMCC_ImportHandler(new TagDataProgressForm(), file, WriteFiles("e.csv", "x\n" + Header + "\n")).Open());
        }
    }
}
