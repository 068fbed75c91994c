// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriverInterface;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
    /// <summary>Whether a profile was changed in the editor.</summary>
    public enum CHANGE_TAG_STATUS
    {
        NOT_CHANGED = 0,
        ADDED,
        EDITED,
    }

    /// <summary>Which profiles were added, edited or removed since the list was loaded.</summary>
    public class TagDataChageStatus
    {
        private readonly Dictionary<ushort, CHANGE_TAG_STATUS> _Status = new Dictionary<ushort, CHANGE_TAG_STATUS>();

        internal TagDataChageStatus()
        {
        }

        /// <summary>A profile was created.</summary>
        public void AddNewAddedData(ushort model)
        {
            _Status[model] = CHANGE_TAG_STATUS.ADDED;
        }

        /// <summary>A profile was edited; NOT_CHANGED keeps what was recorded.</summary>
        public void ChangeStatus(ushort model, CHANGE_TAG_STATUS status)
        {
            if (status == CHANGE_TAG_STATUS.NOT_CHANGED)
            {
                return;
            }
            CHANGE_TAG_STATUS old;
            if (_Status.TryGetValue(model, out old) && old == CHANGE_TAG_STATUS.ADDED)
            {
                return;
            }
            _Status[model] = status;
        }

        /// <summary>A profile was removed.</summary>
        public void DeleteData(ushort model)
        {
            _Status.Remove(model);
        }

        internal CHANGE_TAG_STATUS GetStatus(ushort model)
        {
            CHANGE_TAG_STATUS status;
            return _Status.TryGetValue(model, out status) ? status : CHANGE_TAG_STATUS.NOT_CHANGED;
        }

        internal void Clear()
        {
            _Status.Clear();
        }
    }

    /// <summary>
    /// Chooses a node's communication profile (tag file): a list of the PLC's profiles with
    /// New and Edit buttons, and a "use" check box.
    /// </summary>
    public class SelectTagControl : UserControl
    {
        protected GroupBox _TagDataGroupBox;
        protected ComboBox _SelectedTagDataList;
        protected Button _NewButton;
        protected Button _EditButton;
        protected CheckBox _UseTagData;

        protected EventHandler _NewClicked;
        protected EventHandler _EditClicked;
        protected DriverTagData _DrvTagData;
        protected ushort _NewModel;
        protected ushort _InitModel;
        protected IDriverProperty _DrvProp;
        protected uint _MaxTagCount;
        protected UsingTagInfomation _UsingTagInfo;
        protected uint _MyPlcCode;

        private readonly TagDataChageStatus _ChangeStatus = new TagDataChageStatus();
        private EventHandler _SelectedIndexChange;
        private EventHandler _UseCheckedChange;
        private bool _Filling;

        public SelectTagControl()
        {
            _TagDataGroupBox = new GroupBox();
            _SelectedTagDataList = new ComboBox();
            _NewButton = new Button();
            _EditButton = new Button();
            _UseTagData = new CheckBox();

            _TagDataGroupBox.SuspendLayout();
            SuspendLayout();

            _UseTagData.Name = "_UseTagData";
            _UseTagData.Text = "Use a profile";
            _UseTagData.Location = new Point(12, 20);
            _UseTagData.Size = new Size(240, 22);

            _SelectedTagDataList.Name = "_SelectedTagDataList";
            _SelectedTagDataList.DropDownStyle = ComboBoxStyle.DropDownList;
            _SelectedTagDataList.Location = new Point(12, 50);
            _SelectedTagDataList.Size = new Size(240, 21);
            _SelectedTagDataList.Enabled = false;

            _NewButton.Name = "_NewButton";
            _NewButton.Text = "New...";
            _NewButton.Location = new Point(262, 49);
            _NewButton.Size = new Size(80, 24);
            _NewButton.Enabled = false;

            _EditButton.Name = "_EditButton";
            _EditButton.Text = "Edit...";
            _EditButton.Location = new Point(348, 49);
            _EditButton.Size = new Size(80, 24);
            _EditButton.Enabled = false;

            _TagDataGroupBox.Name = "_TagDataGroupBox";
            _TagDataGroupBox.Text = "Profile";
            _TagDataGroupBox.Location = new Point(8, 8);
            _TagDataGroupBox.Size = new Size(440, 90);
            _TagDataGroupBox.Controls.Add(_UseTagData);
            _TagDataGroupBox.Controls.Add(_SelectedTagDataList);
            _TagDataGroupBox.Controls.Add(_NewButton);
            _TagDataGroupBox.Controls.Add(_EditButton);

            Name = "SelectTagControl";
            Size = new Size(460, 110);
            Controls.Add(_TagDataGroupBox);

            _NewButton.Click += delegate(object s, EventArgs e) { NewClick(s, e); };
            _EditButton.Click += delegate(object s, EventArgs e) { EditClick(s, e); };
            _SelectedTagDataList.SelectedIndexChanged += ListSelectedIndexChanged;
            _UseTagData.CheckedChanged += UseCheckedChanged;

            _TagDataGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }

        #region properties

        /// <summary>Change records of this session's profiles.</summary>
        protected TagDataChageStatus TagDataChageStatus
        {
            get { return _ChangeStatus; }
        }

        /// <summary>Read-only: profiles can be viewed but not created or changed.</summary>
        public bool ViewMode { get; set; }

        /// <summary>True when the list names an existing profile.</summary>
        public virtual bool UseTagData
        {
            get { return GetTagFile() != null; }
        }

        /// <summary>Set by the driver's designer code; nothing asks it.</summary>
        public DelegateCanEditTagData CanEditTagData { get; set; }

        public EventHandler EditClicked
        {
            get { return _EditClicked; }
            set { _EditClicked = value; }
        }

        public EventHandler NewClicked
        {
            get { return _NewClicked; }
            set { _NewClicked = value; }
        }

        public EventHandler SelectedTagDataListSelectedIndexChange
        {
            get { return _SelectedIndexChange; }
            set { _SelectedIndexChange = value; }
        }

        public EventHandler UseTagDataCheckedChange
        {
            get { return _UseCheckedChange; }
            set { _UseCheckedChange = value; }
        }

        /// <summary>Summary title of the profile.</summary>
        public string TagDataTitleName
        {
            get { return _TagDataGroupBox.Text; }
        }

        /// <summary>Name of the chosen profile.</summary>
        public string SelectTagName
        {
            get { return _SelectedTagDataList.Text; }
        }

        /// <summary>Model saved in the node (chooses the profile on Initialize).</summary>
        public ushort InitModel
        {
            set { _InitModel = value; }
        }

        /// <summary>Model given to the next new profile.</summary>
        public ushort NewModel
        {
            set { _NewModel = value; }
        }

        #endregion

        /// <summary>
        /// Loads the PLC's profiles from the tag manager, lists them and chooses the one whose
        /// model matches InitModel (compared through DriverTagData.MaskModel). The chosen
        /// profile's own model then becomes _InitModel.
        /// </summary>
        public void Initialize(uint myPlcCode, uint tagFileLength, IDriverProperty driverprop)
        {
            _MyPlcCode = myPlcCode;
            _MaxTagCount = tagFileLength;
            _DrvProp = driverprop;
            _ChangeStatus.Clear();
            _DrvTagData = driverprop != null ? driverprop.NewDriverTagDataHelper() : null;
            if (_DrvTagData != null && driverprop.TagManager != null)
            {
                driverprop.TagManager.GetDriverTagData(myPlcCode, ref _DrvTagData);
            }

            _Filling = true;
            try
            {
                _SelectedTagDataList.Items.Clear();
                TagFile chosen = null;
                foreach (TagFile file in Files())
                {
                    _SelectedTagDataList.Items.Add(file.Name);
                    if (chosen == null && _DrvTagData.MaskModel(file.Model).Equals(_DrvTagData.MaskModel(_InitModel)))
                    {
                        chosen = file;
                    }
                }
                if (chosen != null)
                {
                    _InitModel = chosen.Model;
                    _SelectedTagDataList.SelectedItem = chosen.Name;
                }
                _UseTagData.Checked = chosen != null;
            }
            finally
            {
                _Filling = false;
            }
            UpdateButtons();
            ExpandWidth();
        }

        /// <summary>Model of the chosen profile (0 = none).</summary>
        public ushort GetSelectedTagModel()
        {
            TagFile file = GetTagFile();
            return file != null ? file.Model : (ushort)0;
        }

        /// <summary>
        /// 0 when the chosen profile was not added or edited since Initialize; otherwise the
        /// profile's model with bit 0 set (MaskModel ignores that bit, so the value written
        /// as the node's model still chooses the same profile next time).
        /// </summary>
        public int GetChangeStatus()
        {
            TagFile file = GetTagFile();
            if (file == null || _ChangeStatus.GetStatus(file.Model) == CHANGE_TAG_STATUS.NOT_CHANGED)
            {
                return 0;
            }
            return file.Model | 1;
        }

        /// <summary>Stores the profiles in the tag manager.</summary>
        public void SaveTagFile()
        {
            if (_DrvTagData != null && _DrvProp != null && _DrvProp.TagManager != null)
            {
                _DrvProp.TagManager.ReplaceDriverTagData(_DrvTagData);
            }
        }

        /// <summary>True when a profile has this model.</summary>
        public bool ContainsModel(ushort model)
        {
            foreach (TagFile file in Files())
            {
                if (file.Model == model)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetUsingTagInfo(UsingTagInfomation info)
        {
            _UsingTagInfo = info;
        }

        #region factories

        protected virtual TagMainInfoControl NewTagMainListContol()
        {
            return new TagMainInfoControl();
        }

        protected virtual TagMainInfoForm NewTagMainInfoForm()
        {
            return new TagMainInfoForm();
        }

        #endregion

        #region New / Edit

        /// <summary>The driver overrides this.</summary>
        protected virtual void NewClick(object sender, EventArgs e)
        {
        }

        /// <summary>The driver overrides this.</summary>
        protected virtual void EditClick(object sender, EventArgs e)
        {
        }

        /// <summary>The driver overrides this.</summary>
        protected virtual string CreateNewTagDataName()
        {
            return string.Empty;
        }

        /// <summary>The profile with this name, or null.</summary>
        protected TagFile GetTagFile(string name)
        {
            foreach (TagFile file in Files())
            {
                if (file.Name == name)
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>The profile chosen in the list, or null.</summary>
        protected TagFile GetTagFile()
        {
            return GetTagFile(_SelectedTagDataList.Text);
        }

        /// <summary>
        /// Prepares a copy (or a fresh file) for the editor: it belongs to this PLC's tag data
        /// and, when fresh, takes the chosen profile's model and name.
        /// </summary>
        protected void InitTagFile(TagFile f)
        {
            if (f == null)
            {
                return;
            }
            if (f.Parent == null)
            {
                f.Parent = _DrvTagData;
            }
            TagFile chosen = GetTagFile();
            if (f.Model == 0)
            {
                f.Model = chosen != null ? chosen.Model : _NewModel;
            }
            if (string.IsNullOrEmpty(f.Name) && chosen != null)
            {
                f.Name = chosen.Name;
            }
        }

        /// <summary>Makes the drop-down wide enough for the longest name.</summary>
        protected void ExpandWidth()
        {
            int width = _SelectedTagDataList.Width;
            foreach (object item in _SelectedTagDataList.Items)
            {
                int w = TextRenderer.MeasureText(Convert.ToString(item), _SelectedTagDataList.Font).Width
                    + SystemInformation.VerticalScrollBarWidth + 8;
                if (w > width)
                {
                    width = w;
                }
            }
            _SelectedTagDataList.DropDownWidth = width;
        }

        #endregion

        #region reference counts

        /// <summary>The driver overrides this.</summary>
        public virtual bool RemoveUnuseTagData()
        {
            return false;
        }

        /// <summary>The driver overrides this.</summary>
        protected virtual void UpdateReferenceCount()
        {
        }

        /// <summary>Number of profiles nobody refers to; message = their names.</summary>
        protected int CreateDelCandidateTagNames(out string message)
        {
            List<string> names = new List<string>();
            foreach (TagFile file in Files())
            {
                if (file.ReferenceCount <= 0)
                {
                    names.Add(file.Name);
                }
            }
            message = string.Join("\r\n\t", names.ToArray());
            return names.Count;
        }

        protected void IncrementReferenceCount(TagFile f)
        {
            if (f != null)
            {
                f.ReferenceCount++;
            }
        }

        protected void DecrementReferenceCount(TagFile f)
        {
            if (f != null)
            {
                f.ReferenceCount--;
            }
        }

        #endregion

        #region helpers

        // The profiles (a copy of the list, so callers may remove while walking it).
        private List<TagFile> Files()
        {
            List<TagFile> files = new List<TagFile>();
            if (_DrvTagData != null && _DrvTagData.TagFiles != null)
            {
                IDictionaryEnumerator en = _DrvTagData.TagFiles.GetEnumerator();
                while (en.MoveNext())
                {
                    TagFile file = en.Value as TagFile;
                    if (file != null)
                    {
                        files.Add(file);
                    }
                }
            }
            return files;
        }

        private void UpdateButtons()
        {
            int count = Files().Count;
            _SelectedTagDataList.Enabled = count > 0;
            _EditButton.Enabled = count > 0 && GetTagFile() != null;
            _NewButton.Enabled = !ViewMode && _DrvTagData != null && count < _MaxTagCount;
        }

        private void ListSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_Filling)
            {
                _Filling = true;
                _UseTagData.Checked = GetTagFile() != null;
                _Filling = false;
                UpdateButtons();
            }
            if (_SelectedIndexChange != null)
            {
                _SelectedIndexChange(sender, e);
            }
        }

        // Unchecking "use" clears the choice; checking it chooses the first profile.
        private void UseCheckedChanged(object sender, EventArgs e)
        {
            if (!_Filling)
            {
                _Filling = true;
                if (!_UseTagData.Checked)
                {
                    _SelectedTagDataList.SelectedIndex = -1;
                }
                else if (_SelectedTagDataList.SelectedIndex < 0 && _SelectedTagDataList.Items.Count > 0)
                {
                    _SelectedTagDataList.SelectedIndex = 0;
                }
                _UseTagData.Checked = GetTagFile() != null;
                _Filling = false;
                UpdateButtons();
            }
            if (_UseCheckedChange != null)
            {
                _UseCheckedChange(sender, e);
            }
        }

        #endregion
    }
}
