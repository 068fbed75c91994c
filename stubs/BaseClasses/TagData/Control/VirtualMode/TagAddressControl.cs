// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>
    /// Address picker of a device group: the node's profile as a tree (commands, array
    /// elements, structure members, bit children in the bit group). Rows not valid for the
    /// group are greyed. OK writes the chosen row's address text ("Cmd", "Cmd[1,2]",
    /// "Cmd.member", "Cmd.3") into the API table under "[dev],address".
    /// </summary>
    public class TagAddressControl : DriverControl
    {
        /// <summary>API key of the chosen address.</summary>
        internal const string AddressKey = "[dev],address";

        // Rows the tree may hold at most.
        private const int MaxNodes = 5000;

        /// <summary>What a data type number may be used for.</summary>
        public class DeviceInfo
        {
            public readonly bool Using;
            public readonly bool Bit;
            public readonly bool Word;
            public readonly bool System;
            public readonly bool Structure;

            /// <param name="bitCount">bits of the type (the stand-in does not need it)</param>
            public DeviceInfo(bool use, bool bit, bool word, bool system, bool structure, int bitCount)
            {
                Using = use;
                Bit = bit;
                Word = word;
                System = system;
                Structure = structure;
            }
        }

        private readonly TreeListView _Tree;
        private TagFile _TagFile;
        private bool _ColumnsMade;
        private bool _OverLimit;
        // Address of the array row being filled and the indices of its last element.
        private string _ArrayAddress = string.Empty;
        private int[] _LastIndices = new int[0];

        /// <param name="DriverID">the node (reached through DriverAPIs / TagManager, set after construction)</param>
        public TagAddressControl(uint DriverID)
        {
            SuspendLayout();
            Label title = new Label();
            title.Name = "_Title";
            title.Text = "Choose a command, element or member:";
            title.Dock = DockStyle.Top;
            title.Height = 22;
            _Tree = new TreeListView();
            _Tree.Name = "_TreeListView";
            _Tree.Dock = DockStyle.Fill;
            _Tree.MultiSelect = false;
            _Tree.Size = new Size(480, 300);
            Size = new Size(480, 322);
            Controls.Add(_Tree);
            Controls.Add(title);
            ResumeLayout(false);
        }

        #region data exchange

        /// <summary>
        /// Load: builds the tree from the node's profile and selects the saved address.
        /// Save: stores the chosen row's address (0xFFFF when nothing valid is chosen).
        /// </summary>
        public override uint DoDataExchange(bool bSave)
        {
            if (!bSave)
            {
                BuildTree();
                string saved = m_api != null ? Convert.ToString(m_api[AddressKey]) : string.Empty;
                TreeListViewItem node = string.IsNullOrEmpty(saved) ? null : FindAddress(_Tree.Roots, saved);
                if (node != null)
                {
                    _Tree.SelectNode(node);
                }
                if (m_IsSummary)
                {
                    AddSummary("Address", saved);
                }
                return 0;
            }

            SelectedTreeListViewItemCollection selected = _Tree.SelectedItemsOfTree();
            if (selected.Count == 0)
            {
                if (_Tree.Roots.Count == 0)
                {
                    return 0;
                }
                MessageBox.Show(FindForm(), "Choose an address.", m_rmString.GetString("MsgInput"),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 0xFFFF;
            }
            TreeListViewItem chosen = selected[0];
            if (chosen.ForeColor == GetGrayOutColor())
            {
                MessageBox.Show(FindForm(), "This entry cannot be used in this device group.",
                    m_rmString.GetString("MsgInput"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 0xFFFF;
            }
            if (m_api != null)
            {
                m_api[AddressKey] = chosen.Address;
            }
            return 0;
        }

        #endregion

        #region tree building (what the driver overrides and calls)

        /// <summary>The profile shown.</summary>
        protected TagFile TagFileObj
        {
            get { return _TagFile; }
        }

        /// <summary>The tree.</summary>
        protected TreeListView TreeListViewObj
        {
            get { return _Tree; }
        }

        /// <summary>Makes the columns: name, data type, address.</summary>
        protected virtual void InitializeTreeListView()
        {
            _Tree.Columns.Clear();
            _Tree.Columns.Add(GetTreeListViewTagNameColumnName() ?? "Name", 200);
            _Tree.Columns.Add("Data Type", 120);
            if (GetTreeListViewAddressDisp())
            {
                _Tree.Columns.Add("Address", 160);
            }
        }

        protected virtual string GetTreeListViewTagNameColumnName()
        {
            return "Name";
        }

        protected int GetTreeListViewColumnCount()
        {
            return GetTreeListViewAddressDisp() ? 3 : 2;
        }

        /// <summary>Whether the address column is shown (always).</summary>
        protected bool GetTreeListViewAddressDisp()
        {
            return true;
        }

        /// <summary>Adds a row; false = tree full (the driver's override does the work).</summary>
        protected virtual bool SetItem(uint TagType, string[] Item, TreeListViewItem ParentNode, out TreeListViewItem ChildNode)
        {
            ChildNode = null;
            return false;
        }

        /// <summary>
        /// Adds a row; its address is the parent's address followed by the row's name
        /// ("[i,j]" directly, anything else after a "."). False when the tree is full.
        /// </summary>
        protected bool AddNode(string[] item, TreeListViewItem parent, out TreeListViewItem child)
        {
            if (_Tree.NodeCount >= MaxNodes)
            {
                child = null;
                return false;
            }
            child = _Tree.AddNode(item, parent);
            string name = child.SubItems.Length > 0 ? child.SubItems[0] : string.Empty;
            if (parent == null)
            {
                child.Address = name;
            }
            else if (name.StartsWith("["))
            {
                child.Address = parent.Address + name;
            }
            else
            {
                child.Address = parent.Address + "." + name;
            }
            if (child.SubItems.Length > 2 && child.SubItems[2].Length == 0)
            {
                child.SubItems[2] = child.Address;
            }
            return true;
        }

        /// <summary>Greys a row whose type does not suit the group (the driver's override does the work).</summary>
        protected virtual void GrayOutItem(uint TagType, TreeListViewItem CurrentNode)
        {
        }

        protected Color GetGrayOutColor()
        {
            return SystemColors.GrayText;
        }

        /// <summary>Bits of a word-like type (bit children in the bit group); 0 = none.</summary>
        protected int GetLeafBitCount(uint typeNo)
        {
            switch (typeNo)
            {
                case 2:
                case 4:
                case 5:
                case 6:
                    return 8;
                case 8:
                case 9:
                case 10:
                    return 16;
                case 12:
                case 13:
                case 14:
                    return 32;
                case 22:
                case 23:
                case 25:
                    return 64;
                default:
                    return 0;
            }
        }

        /// <summary>Creates the bit children 0..count-1 of a row (on first expansion).</summary>
        protected void SetBitItem(TreeListViewItem item, int count)
        {
            for (int i = 0; i < count; i++)
            {
                string[] items = NewItems(i.ToString(), 1);
                TreeListViewItem child;
                if (!AddNode(items, item, out child))
                {
                    return;
                }
                GrayOutItem(1, child);
            }
        }

        /// <summary>Adds the members of a structure type (or the elements of an array type) below a row.</summary>
        protected void SetTreeListViewNodeItemsBranch(TagInfo tag, TagDataType dt, TreeListViewItem node, uint offset, uint state)
        {
            if (dt == null || node == null || _OverLimit)
            {
                return;
            }
            ArrayInfo ai = dt.SubInfo as ArrayInfo;
            if (ai != null)
            {
                AddArrayElements(tag, ai, node, offset, state);
                return;
            }
            StructureInfo si = dt.SubInfo as StructureInfo;
            if (si == null || si.MemberList == null)
            {
                return;
            }
            foreach (TagInfo member in si.MemberList)
            {
                TreeListViewItem child;
                if (!SetItem(member.Type, NewItems(TagListViewControl.MemberName(member), member.Type), node, out child))
                {
                    _OverLimit = true;
                    return;
                }
                child.Data = member;
                if (_TagFile.IsUserDefinedDataType(member.Type))
                {
                    SetTreeListViewNodeItemsBranch(tag, UserType(member.Type),
                        child, offset + MemberOffset(member), state | 2);
                }
                if (_OverLimit)
                {
                    return;
                }
            }
        }

        /// <summary>Adds the element rows of one array dimension (the driver's override does the work).</summary>
        protected virtual bool SetTreeListViewNodeArrayDimension(TagInfo StartTagInfo, int CurrentDimensionPos, ArrayInfo DataArrayInfo,
            TreeListViewItem ParentNode, int[] EachCurrentNum, uint AddressOffsetTop, uint State, ref bool OverLimit)
        {
            return false;
        }

        /// <summary>
        /// The type a pointer type points at; false = no type. The stand-in makes no pointer
        /// types, so a type is its own.
        /// </summary>
        protected bool GetBaseTypeForPointerAlias(uint baseType, ref uint realType)
        {
            realType = baseType;
            return baseType != 0;
        }

        /// <summary>Element offset: top + the element's position (in elements, last index fastest).</summary>
        protected uint UpdateAddressOffsetArrayDimension(uint top, ArrayInfo info, int[] eachCurrentNum)
        {
            _LastIndices = (int[])eachCurrentNum.Clone();
            long position = 0;
            for (int d = 0; d < info.DimensionList.Count && d < eachCurrentNum.Length; d++)
            {
                ArrayInfo.DimensionInfo dim = (ArrayInfo.DimensionInfo)info.DimensionList[d];
                long size = (long)dim.UpperBound - dim.LowerBound + 1;
                position = position * Math.Max(1, size) + (eachCurrentNum[d] - dim.LowerBound);
            }
            return top + (uint)Math.Max(0, position);
        }

        /// <summary>Index text of an element, e.g. "[0,1]" (dimensions 0..pos).</summary>
        protected string GetStringArrayDimension(int pos, int[] eachCurrentNum)
        {
            string[] parts = new string[Math.Min(pos + 1, eachCurrentNum.Length)];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = eachCurrentNum[i].ToString();
            }
            return "[" + string.Join(",", parts) + "]";
        }

        /// <summary>Address text of the element made last (the array row's address + its indices).</summary>
        protected string GetAddressStringArrayDimension(TagInfo tag, uint offset, ArrayInfo info)
        {
            return _ArrayAddress + GetStringArrayDimension(_LastIndices.Length - 1, _LastIndices);
        }

        /// <summary>Display name of a type number.</summary>
        protected string GetTagTypeString(uint typeNo)
        {
            string name = _TagFile != null ? _TagFile.GetDataTypeName(typeNo) : null;
            return string.IsNullOrEmpty(name) ? typeNo.ToString() : name;
        }

        #endregion

        #region helpers

        // Reads the node's profile ("dev,model") from the tag manager, then lists every command.
        private void BuildTree()
        {
            _Tree.ClearNodes();
            _OverLimit = false;
            _TagFile = LoadProfile();
            if (!_ColumnsMade)
            {
                _ColumnsMade = true;
                InitializeTreeListView();
            }
            if (_TagFile != null)
            {
                foreach (TagInfo tag in _TagFile.TagUdefType)
                {
                    TreeListViewItem node;
                    if (!SetItem(tag.Type, NewItems(tag.Name, tag.Type), null, out node))
                    {
                        break;
                    }
                    node.Data = tag;
                    if (_TagFile.IsUserDefinedDataType(tag.Type))
                    {
                        SetTreeListViewNodeItemsBranch(tag, UserType(tag.Type), node, 0, 0);
                    }
                    if (_OverLimit)
                    {
                        break;
                    }
                }
            }
            _Tree.UpdateView();
        }

        private void AddArrayElements(TagInfo tag, ArrayInfo ai, TreeListViewItem node, uint offset, uint state)
        {
            if (ai.DimensionList == null || ai.DimensionList.Count == 0)
            {
                return;
            }
            int[] each = new int[ai.DimensionList.Count];
            for (int d = 0; d < each.Length; d++)
            {
                each[d] = ((ArrayInfo.DimensionInfo)ai.DimensionList[d]).LowerBound;
            }
            string outer = _ArrayAddress;
            _ArrayAddress = node.Address;
            bool over = false;
            SetTreeListViewNodeArrayDimension(tag, 0, ai, node, each, offset, state, ref over);
            _ArrayAddress = outer;
            if (over)
            {
                _OverLimit = true;
            }
        }

        private string[] NewItems(string name, uint typeNo)
        {
            string[] items = new string[GetTreeListViewColumnCount()];
            items[0] = name;
            items[1] = GetTagTypeString(typeNo);
            return items;
        }

        private TagDataType UserType(uint typeNo)
        {
            return (TagDataType)((ArrayList)_TagFile.DataTypes)[(int)typeNo - 41];
        }

        // Start byte of a member stored as "name,offset,length" (0 otherwise).
        private static uint MemberOffset(TagInfo member)
        {
            string[] parts = (member.Name ?? string.Empty).Split(',');
            uint offset;
            return parts.Length > 1 && uint.TryParse(parts[1].Trim(), out offset) ? offset : 0;
        }

        // The row with this address; rows on the way are expanded (their children made).
        private static TreeListViewItem FindAddress(System.Collections.Generic.List<TreeListViewItem> nodes, string address)
        {
            foreach (TreeListViewItem node in nodes)
            {
                if (node.Address == address)
                {
                    return node;
                }
                if (address.Length > node.Address.Length && address.StartsWith(node.Address)
                    && (address[node.Address.Length] == '.' || address[node.Address.Length] == '['))
                {
                    node.Expand();
                    TreeListViewItem found = FindAddress(node.Children, address);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        // The node's profile: the tag data of the PLC whose profiles hold "dev,model".
        private TagFile LoadProfile()
        {
            if (TagManager == null || m_api == null)
            {
                return null;
            }
            ushort model;
            if (!ushort.TryParse(Convert.ToString(m_api["dev,model"]), out model))
            {
                return null;
            }
            return TagManager.FindTagFile(m_api, model);
        }

        #endregion
    }
}
