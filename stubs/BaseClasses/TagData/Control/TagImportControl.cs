// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;
using BradeVel.BaseClasses.EditDriver.TagData.Form;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
	/// <summary>
	/// Import page: choose a file, analyse it (vendor formats through the driver's AnalyzeVender),
	/// look at what was found, then import: Import adds the analysed data types and tags to the
	/// tag file itself.
	/// </summary>
	public class TagImportControl : UserControl
	{
		protected TextBox _SelectImportFilePath;
		protected OpenFileDialog _SelectImportFilePathDialog;
		protected CheckBox _UseLogFile;
		protected IDriverProperty _DrvProp;
		protected ImportLog _AnalyzeLog;
		protected ImportLog _ImportLog;

		private readonly Label _pathTitle;
		private readonly Button _browseButton;
		private readonly Button _analyzeButton;
		private readonly Panel _viewPanel;
		private TagListViewControl _analyzeView;
		private TagFile _tagFile;
		private string _analyzedPath;
		private ArrayList _dataTypeList;
		private ArrayList _tagList;

		public TagImportControl()
		{
			_pathTitle = new Label();
			_SelectImportFilePath = new TextBox();
			_browseButton = new Button();
			_analyzeButton = new Button();
			_UseLogFile = new CheckBox();
			_viewPanel = new Panel();
			_SelectImportFilePathDialog = new OpenFileDialog();
			SuspendLayout();

			_pathTitle.Text = "File:";
			_pathTitle.Location = new Point(8, 11);
			_pathTitle.Size = new Size(44, 16);

			_SelectImportFilePath.Name = "_SelectImportFilePath";
			_SelectImportFilePath.Location = new Point(56, 8);
			_SelectImportFilePath.Size = new Size(308, 20);
			_SelectImportFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			_browseButton.Text = "...";
			_browseButton.Location = new Point(370, 7);
			_browseButton.Size = new Size(30, 22);
			_browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_browseButton.Click += new EventHandler(BrowseClick);

			_analyzeButton.Text = "Analyze";
			_analyzeButton.Location = new Point(406, 7);
			_analyzeButton.Size = new Size(66, 22);
			_analyzeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_analyzeButton.Click += new EventHandler(AnalyzeClick);

			_UseLogFile.Name = "_UseLogFile";
			_UseLogFile.Text = "Write a log file beside the imported file";
			_UseLogFile.Location = new Point(8, 36);
			_UseLogFile.Size = new Size(400, 20);

			_viewPanel.Location = new Point(8, 62);
			_viewPanel.Size = new Size(464, 290);
			_viewPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			_SelectImportFilePathDialog.CheckFileExists = true;
			_SelectImportFilePathDialog.FileName = string.Empty;
			_SelectImportFilePathDialog.InitialDirectory = Environment.CurrentDirectory;

			Controls.Add(_pathTitle);
			Controls.Add(_SelectImportFilePath);
			Controls.Add(_browseButton);
			Controls.Add(_analyzeButton);
			Controls.Add(_UseLogFile);
			Controls.Add(_viewPanel);
			Name = "TagImportControl";
			Size = new Size(480, 360);
			ResumeLayout(false);
			PerformLayout();
		}

		public virtual void Initialize(IDriverProperty dp, IDriverAPIs DrvAPIs, TagFile File, uint MyPlcCode)
		{
			_DrvProp = dp;
			_tagFile = File;
			_SelectImportFilePathDialog.Filter = TagDef.GetString("IMPORT_FILTER_MODEL");

			if (_analyzeView == null)
			{
				_analyzeView = NewAnalyzeTagListView();
				_analyzeView.Dock = DockStyle.Fill;
				_viewPanel.Controls.Add(_analyzeView);
			}
			_analyzeView.Initialize(DrvAPIs, File.Model, new bool[3], new bool[3]);
		}

		/// <summary>1-based index of the host's own format in the file dialog's filter.</summary>
		protected virtual int GetProEXFormatImportFilterIndex
		{
			get { return 1; }
		}

		/// <summary>Reads a file in a driver's own format.</summary>
		protected virtual ImportLog AnalyzeVender(TagDataProgressForm progDlg, ImportFileInfo importFileInfo,
			out ExportDriverInfo ExportInfo, out ArrayList DataTypeList, out ArrayList TagList,
			out ArrayList ScopeList, out ArrayList AddrInfoList)
		{
			ExportInfo = null;
			DataTypeList = null;
			TagList = null;
			ScopeList = null;
			AddrInfoList = null;
			return null;
		}

		protected virtual void AnalyzeCompleteShowDlg()
		{
		}

		/// <summary>Tells the user that the import is done.</summary>
		protected virtual void ImportCompleteShowDlg()
		{
			ShowMessage(TagDef.GetString("XML_INFO_IMPORT_SUCCESS"), MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Writes the import log beside the imported file when the log check box is on.
		/// 0 = written (or not wanted), else it could not be written.
		/// </summary>
		protected uint OutputImportLog(out string fileName)
		{
			string path = _SelectImportFilePath.Text.Trim();
			string dir = Path.GetDirectoryName(Path.GetFullPath(path.Length != 0 ? path : "import"));
			fileName = Path.Combine(dir, Path.GetFileNameWithoutExtension(path) + "_import.log");
			if (!_UseLogFile.Checked)
			{
				return 0;
			}
			if (_ImportLog == null)
			{
				return 1;
			}
			try
			{
				_ImportLog.WriteTo(fileName);
				return 0;
			}
			catch (Exception)
			{
				return 1;
			}
		}

		protected virtual TagListViewControl NewAnalyzeTagListView()
		{
			return new TagListViewControl();
		}

		/// <summary>
		/// Imports the analysed items into the tag file (analysing first when the file has not
		/// been analysed), records them in _ImportLog and reports. False = nothing to import.
		/// </summary>
		internal bool Import()
		{
			string path = _SelectImportFilePath.Text.Trim();
			if (_tagList == null || path != _analyzedPath)
			{
				if (!Analyze())
				{
					return false;
				}
			}

			// The items are added to the tag file through its own validation, without
			// overwriting; the log tells what was imported and why the rest was not.
			_ImportLog = new ImportLog(ImportLog.WorkKind.Import, path);
			_ImportLog.AddErrorsOf(_AnalyzeLog);
			foreach (TagDataType dt in _dataTypeList)
			{
				RenumberTypes(dt);
				uint code = _tagFile.AddTagDataType(dt, null, false);
				LogItem(ImportLog.DataKind.DataType, dt.Name, code == 0 ? null : TagDef.GetErrorString(code, dt.Name));
			}
			// A command is imported only with a basic type or a data type that is in the profile.
			foreach (TagInfo tag in _tagList)
			{
				uint no = _tagFile.GetDataTypeNo(tag.TypeName);
				if (no == 0)
				{
					LogItem(ImportLog.DataKind.Tag, tag.Name, string.Format("Its data type \"{0}\" is not in the profile.", tag.TypeName));
					continue;
				}
				tag.Type = no;
				uint code = _tagFile.IsValidTagInfo(tag, null, false);
				if (code == 0)
				{
					_tagFile.SetTagInfo(null, tag);
				}
				LogItem(ImportLog.DataKind.Tag, tag.Name, code == 0 ? null : TagDef.GetErrorString(code, tag.Name));
			}

			ImportCompleteShowDlg();
			return true;
		}

		// Type numbers of user types follow the tag file's list: an imported type's base type
		// and its members are numbered again from their type names.
		private void RenumberTypes(TagDataType dt)
		{
			if (dt.SubInfo != null && !string.IsNullOrEmpty(dt.SubInfo.BaseTypeName))
			{
				uint no = _tagFile.GetDataTypeNo(dt.SubInfo.BaseTypeName);
				if (no != 0)
				{
					dt.SubInfo.BaseType = no;
				}
			}
			StructureInfo si = dt.SubInfo as StructureInfo;
			if (si != null && si.MemberList != null)
			{
				foreach (TagInfo member in si.MemberList)
				{
					uint no = _tagFile.GetDataTypeNo(member.TypeName);
					if (no != 0)
					{
						member.Type = no;
					}
				}
			}
		}

		// One import log line: imported (error null), or why not.
		private void LogItem(ImportLog.DataKind kind, string name, string error)
		{
			if (error == null)
			{
				_ImportLog.AddLog(kind, LogList.LogKind.Comment, name, "Imported.");
				_ImportLog[kind].SuccessCount += 1;
			}
			else
			{
				_ImportLog.AddLog(kind, LogList.LogKind.Error, name, error);
				_ImportLog[kind].ErrorCount += 1;
			}
		}

		// Analyses the chosen file and shows what was found; false when nothing can be imported.
		private bool Analyze()
		{
			string path = _SelectImportFilePath.Text.Trim();
			_AnalyzeLog = null;
			_analyzedPath = null;
			_dataTypeList = null;
			_tagList = null;
			ShowAnalyzed(new ArrayList(), new ArrayList());

			if (!IsVendorFile(path))
			{
				ShowMessage("This file format cannot be imported here.", MessageBoxIcon.Exclamation);
				return false;
			}

			ExportDriverInfo exportInfo;
			ArrayList dataTypes, tags, scopes, addrInfos;
			using (TagDataProgressForm progDlg = new TagDataProgressForm())
			{
				_AnalyzeLog = AnalyzeVender(progDlg, new ImportFileInfo(path), out exportInfo, out dataTypes, out tags, out scopes, out addrInfos);
			}

			bool ok = _AnalyzeLog != null && _AnalyzeLog.FatalError == TagDef.NO_ERR;
			if (ok)
			{
				_analyzedPath = path;
				_dataTypeList = dataTypes ?? new ArrayList();
				_tagList = tags ?? new ArrayList();
				ShowAnalyzed(_dataTypeList, _tagList);
			}
			AnalyzeCompleteShowDlg();
			// Format mismatch (7) has its own message in the driver.
			if (_AnalyzeLog != null && !ok && _AnalyzeLog.FatalError != 7)
			{
				ShowMessage(TagDef.GetErrorString(_AnalyzeLog.FatalError, path), MessageBoxIcon.Exclamation);
			}
			return ok;
		}

		// True when the file is not of the host's own format (the filter pair at
		// GetProEXFormatImportFilterIndex): the driver analyses every other file.
		private bool IsVendorFile(string path)
		{
			string ext = Path.GetExtension(path);
			string[] parts = (_SelectImportFilePathDialog.Filter ?? string.Empty).Split('|');
			int index = (GetProEXFormatImportFilterIndex - 1) * 2 + 1;
			if (index > 0 && index < parts.Length)
			{
				foreach (string pattern in parts[index].Split(';'))
				{
					string p = pattern.Trim();
					if (p.StartsWith("*.") && string.Equals(p.Substring(1), ext, StringComparison.OrdinalIgnoreCase))
					{
						return false;
					}
				}
			}
			return true;
		}

		// Shows the analysed items in the list view through a scratch tag file.
		private void ShowAnalyzed(ArrayList dataTypes, ArrayList tags)
		{
			if (_analyzeView == null || _DrvProp == null)
			{
				return;
			}
			TagFile scratch = _DrvProp.NewTagFileHelper();
			scratch.Model = _tagFile.Model;
			foreach (TagDataType dt in dataTypes)
			{
				scratch.SetTagDataType(null, dt.Clone());
			}
			foreach (TagInfo tag in tags)
			{
				scratch.SetTagInfo(null, tag.Clone());
			}
			_analyzeView.SetTagFile(scratch);
		}

		private void BrowseClick(object sender, EventArgs e)
		{
			string path = _SelectImportFilePath.Text.Trim();
			try
			{
				if (Directory.Exists(path))
				{
					_SelectImportFilePathDialog.InitialDirectory = path;
				}
				else if (path.Length != 0 && Directory.Exists(Path.GetDirectoryName(path)))
				{
					_SelectImportFilePathDialog.InitialDirectory = Path.GetDirectoryName(path);
					_SelectImportFilePathDialog.FileName = Path.GetFileName(path);
				}
			}
			catch (ArgumentException)
			{
				// Not a usable path: keep the dialog's last folder.
			}
			if (_SelectImportFilePathDialog.ShowDialog(FindForm()) == DialogResult.OK)
			{
				_SelectImportFilePath.Text = _SelectImportFilePathDialog.FileName;
			}
		}

		private void AnalyzeClick(object sender, EventArgs e)
		{
			Analyze();
		}

		private void ShowMessage(string text, MessageBoxIcon icon)
		{
			System.Windows.Forms.Form form = FindForm();
			MessageBox.Show(form, text, form != null ? form.Text : string.Empty, MessageBoxButtons.OK, icon);
		}
	}
}
