// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Collections.Generic;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>
    /// A communication profile: its tags (commands) and its own data types. The file's data
    /// types are numbered 41 + their index in DataTypes; basic types keep their own numbers.
    /// </summary>
    public class TagFile
    {
        private const uint FIRST_USER_TYPE_NO = 41;
        private const int ADDRESS_INFO_SIZE = 16;
        private const int MAX_NAME_LENGTH = 255;

        protected bool _UseUnicode;

        private readonly TagDataTypeList _DataTypes = new TagDataTypeList();
        private readonly List<TagInfo> _Tags = new List<TagInfo>();
        private readonly ArrayList _ScopeInfos = new ArrayList();
        private string _Name = string.Empty;

        public TagFile(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
            // The default scope (name "") always exists.
            _ScopeInfos.Add(string.Empty);
        }

        public bool IsUseUnicodeString
        {
            get { return _UseUnicode; }
        }

        public virtual bool IsSuportScopeInfo
        {
            get { return true; }
        }

        public ushort Model { get; set; }

        public string Name
        {
            get { return _Name; }
            set { _Name = value ?? string.Empty; }
        }

        /// <summary>Number of nodes using this profile.</summary>
        public int ReferenceCount { get; set; }

        public DriverTagData Parent { get; set; }

        public IDriverAPIs DriverAPIs
        {
            get { return Parent != null ? Parent.DriverAPIs : null; }
        }

        /// <summary>The tags (commands), in file order.</summary>
        public List<TagInfo> TagUdefType
        {
            get { return _Tags; }
        }

        /// <summary>The file's own data types, in number order.</summary>
        public TagDataTypeList DataTypes
        {
            get { return _DataTypes; }
        }

        /// <summary>Scope names; index 0 is the default scope "".</summary>
        public ArrayList ScopeInfos
        {
            get { return _ScopeInfos; }
        }

        public virtual TagInfo NewTagInfoHelper()
        {
            return new TagInfo(_UseUnicode);
        }

        public virtual TagDataType NewTagDataTypeHelper()
        {
            return new TagDataType(_UseUnicode);
        }

        /// <summary>The driver overrides this.</summary>
        public virtual uint IsValidTagInfo(TagInfo info, bool OverWrite)
        {
            return 0;
        }

        /// <summary>The tag check as the tag editor asks it (the address info is not used here).</summary>
        public uint IsValidTagInfo(TagInfo info, object addrInfo, bool OverWrite)
        {
            return IsValidTagInfo(info, OverWrite);
        }

        /// <summary>
        /// Host checks of a data type: its name (through the driver's IsValidName), duplicates
        /// unless OverWrite, whether the driver allows its kind, and its kind-specific part
        /// (string size, StructureInfo.IsValid, ArrayInfo.IsValid, subrange base type).
        /// </summary>
        public virtual uint IsValidDataType(TagDataType dt, bool OverWrite)
        {
            if (dt == null)
            {
                return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
            }
            if (!dt.IsValidName(dt.Name, MAX_NAME_LENGTH))
            {
                return (uint)StatusCodes.STATUS_CODE_INVALID_NAME;
            }
            if (TagDataType.BasicTypeNo(dt.Name) != 0)
            {
                return (uint)StatusCodes.STATUS_CODE_DUPLICATED_NAME;
            }
            TagDataType same = GetDataType(dt.Name);
            if (!OverWrite && same != null && same != dt)
            {
                return (uint)StatusCodes.STATUS_CODE_DUPLICATED_NAME;
            }
            string kind = TagDataType.KindName(dt.Type);
            if (kind == null || !dt.CanUseAsBasement(kind))
            {
                return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
            }

            switch ((TagDataType.TypeID)dt.Type)
            {
                case TagDataType.TypeID.STRING:
                    if (dt.DataSize == 0 || dt.DataSize > dt.GetMaxDataSize4String())
                    {
                        return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
                    }
                    break;
                case TagDataType.TypeID.Structure:
                    {
                        StructureInfo info = dt.SubInfo as StructureInfo;
                        if (info == null)
                        {
                            return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
                        }
                        TagInfo errorMember;
                        uint code = info.IsValid(out errorMember);
                        if (code != 0)
                        {
                            return code;
                        }
                        foreach (TagInfo member in info.MemberList)
                        {
                            if (TagDataType.BasicTypeNo(member.TypeName) != 0 && !dt.CanUseBasicType(member.TypeName))
                            {
                                return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
                            }
                        }
                    }
                    break;
                case TagDataType.TypeID.Array:
                    {
                        ArrayInfo info = dt.SubInfo as ArrayInfo;
                        if (info == null)
                        {
                            return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
                        }
                        uint code = info.IsValid();
                        if (code != 0)
                        {
                            return code;
                        }
                        if (TagDataType.BasicTypeNo(info.BaseTypeName) != 0 && !dt.CanUseBasicType(info.BaseTypeName))
                        {
                            return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
                        }
                    }
                    break;
                case TagDataType.TypeID.SubRange:
                    {
                        SubRangeInfo info = dt.SubInfo as SubRangeInfo;
                        if (info == null || !info.IsSupportSubrangeBaseDataType((TypeID)info.BaseType))
                        {
                            return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
                        }
                    }
                    break;
            }
            return (uint)StatusCodes.STATUS_CODE_NO_ERROR;
        }

        public bool ContainsTagInfo(string hashKey)
        {
            foreach (TagInfo tag in _Tags)
            {
                if (tag.HashKey == hashKey)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Byte size of one address-info buffer.</summary>
        public int GetAddressInfoSize()
        {
            return ADDRESS_INFO_SIZE;
        }

        /// <summary>One (empty) address-info buffer per structure member.</summary>
        public object GetAddressInfoList(TagDataType dt)
        {
            ArrayList list = new ArrayList();
            if (dt != null && dt.MemberList != null)
            {
                for (int i = 0; i < dt.MemberList.Count; i++)
                {
                    list.Add(new byte[ADDRESS_INFO_SIZE]);
                }
            }
            return list;
        }

        /// <summary>
        /// Validates a data type (IsValidDataType) and, when valid, stores it in place of the
        /// same-named one or appends it. Returns the validation code. Member address info is not
        /// kept (this host resolves no member addresses).
        /// </summary>
        public uint AddTagDataType(TagDataType dt, object addrInfoList, bool OverWrite)
        {
            uint code = IsValidDataType(dt, OverWrite);
            if (code == (uint)StatusCodes.STATUS_CODE_NO_ERROR)
            {
                SetTagDataType(GetDataType(dt.Name), dt);
            }
            return code;
        }

        /// <summary>Type number of a name: basic number, 41 + index for the file's types, 0 if unknown.</summary>
        public uint GetDataTypeNo(string name)
        {
            uint no = TagDataType.BasicTypeNo(name);
            if (no != 0)
            {
                return no;
            }
            int index = IndexOfDataType(name);
            return index < 0 ? 0 : FIRST_USER_TYPE_NO + (uint)index;
        }

        /// <summary>Name of a type number, or null if unknown.</summary>
        public string GetDataTypeName(uint no)
        {
            if (IsUserDefinedDataType(no))
            {
                return _DataTypes[(int)(no - FIRST_USER_TYPE_NO)].Name;
            }
            return TagDataType.BasicTypeName(no);
        }

        public TagDataType GetDataType(string name)
        {
            int index = IndexOfDataType(name);
            return index < 0 ? null : _DataTypes[index];
        }

        public bool IsUserDefinedDataType(uint typeNo)
        {
            return typeNo >= FIRST_USER_TYPE_NO && typeNo < FIRST_USER_TYPE_NO + (uint)_DataTypes.Count;
        }

        /// <summary>
        /// Removes a data type that nothing uses (0), else an error code. Later types move down
        /// one number, and references to them follow.
        /// </summary>
        public uint RemoveDataType(TagDataType dt)
        {
            int index = dt == null ? -1 : _DataTypes.IndexOf(dt);
            if (index < 0)
            {
                return (uint)StatusCodes.STATUS_CODE_INVALID_PARAM;
            }
            if (IsUsingDataType(dt))
            {
                return (uint)StatusCodes.STATUS_CODE_DATA_TYPE_IN_USE;
            }
            uint removedNo = FIRST_USER_TYPE_NO + (uint)index;
            uint endNo = FIRST_USER_TYPE_NO + (uint)_DataTypes.Count;
            _DataTypes.RemoveAt(index);

            foreach (TagInfo tag in AllTagsAndMembers())
            {
                if (tag.Type > removedNo && tag.Type < endNo)
                {
                    tag.Type--;
                }
            }
            foreach (TagDataType other in _DataTypes)
            {
                if (other.SubInfo != null && other.SubInfo.BaseType > removedNo && other.SubInfo.BaseType < endNo)
                {
                    other.SubInfo.BaseType--;
                }
            }
            return (uint)StatusCodes.STATUS_CODE_NO_ERROR;
        }

        /// <summary>Index of a scope name ("" = the default scope), -1 if unknown.</summary>
        public int GetScopeIndex(string scopeName)
        {
            return _ScopeInfos.IndexOf(scopeName ?? string.Empty);
        }

        public TagInfo GetTagInfo(ushort scopeIndex, string name)
        {
            foreach (TagInfo tag in _Tags)
            {
                if (tag.ScopeIndex == scopeIndex && tag.Name == name)
                {
                    return tag;
                }
            }
            return null;
        }

        /// <summary>The first tag whose data type is typeNo (by number or name).</summary>
        public bool IsUsingDataTypeInTag(uint typeNo, out TagInfo useTag)
        {
            string name = GetDataTypeName(typeNo);
            foreach (TagInfo tag in _Tags)
            {
                if (RefersTo(tag.Type, tag.TypeName, typeNo, name))
                {
                    useTag = tag;
                    return true;
                }
            }
            useTag = null;
            return false;
        }

        /// <summary>The first other data type built on typeNo (member, element or base type).</summary>
        public bool IsUsingDataTypeInDataType(uint typeNo, out TagDataType useType)
        {
            string name = GetDataTypeName(typeNo);
            for (int i = 0; i < _DataTypes.Count; i++)
            {
                TagDataType dt = _DataTypes[i];
                if (FIRST_USER_TYPE_NO + (uint)i == typeNo)
                {
                    continue;
                }
                bool uses = false;
                if (dt.MemberList != null)
                {
                    foreach (TagInfo member in dt.MemberList)
                    {
                        uses |= RefersTo(member.Type, member.TypeName, typeNo, name);
                    }
                }
                else if (dt.SubInfo != null)
                {
                    uses = RefersTo(dt.SubInfo.BaseType, dt.SubInfo.BaseTypeName, typeNo, name);
                }
                if (uses)
                {
                    useType = dt;
                    return true;
                }
            }
            useType = null;
            return false;
        }

        public bool IsUsingDataType(TagDataType dt)
        {
            if (dt == null)
            {
                return false;
            }
            uint no = GetDataTypeNo(dt.Name);
            TagInfo tag;
            TagDataType other;
            return IsUsingDataTypeInTag(no, out tag) || IsUsingDataTypeInDataType(no, out other);
        }

        /// <summary>The basic types the driver allows, in number order.</summary>
        public TagDataType.TypeID[] GetSupportedBasicDataTypeIDs()
        {
            TagDataType probe = NewTagDataTypeHelper();
            List<TagDataType.TypeID> ids = new List<TagDataType.TypeID>();
            foreach (KeyValuePair<string, TagDataType.TypeID> t in TagDataType.BasicTypes)
            {
                // BOOL stands for BOOL1 / BOOL8, which are offered themselves.
                if (t.Value != TagDataType.TypeID.BOOL && probe.CanUseBasicType(t.Key))
                {
                    ids.Add(t.Value);
                }
            }
            return ids.ToArray();
        }

        /// <summary>A deep copy made through the parent's and the items' factories (null without a parent).</summary>
        public TagFile Clone()
        {
            return Parent != null ? CopyWith(Parent) : null;
        }

        // ---- for the stand-in's editors and stores ----

        /// <summary>A deep copy made by owner's factory; its Parent is owner.</summary>
        internal TagFile CopyWith(DriverTagData owner)
        {
            TagFile copy = owner.NewTagFileHelper();
            copy.Name = Name;
            copy.Model = Model;
            copy.ReferenceCount = ReferenceCount;
            copy._DataTypes.Clear();
            foreach (TagDataType dt in _DataTypes)
            {
                copy._DataTypes.Add(dt.Clone());
            }
            copy._Tags.Clear();
            foreach (TagInfo tag in _Tags)
            {
                copy._Tags.Add(tag.Clone());
            }
            copy.Parent = owner;
            return copy;
        }

        /// <summary>Puts newInfo in oldInfo's place, or appends it when oldInfo is null (no checks).</summary>
        internal void SetTagInfo(TagInfo oldInfo, TagInfo newInfo)
        {
            int index = oldInfo != null ? _Tags.IndexOf(oldInfo) : -1;
            if (index >= 0)
            {
                _Tags[index] = newInfo;
            }
            else
            {
                _Tags.Add(newInfo);
            }
        }

        internal bool RemoveTagInfo(TagInfo info)
        {
            return _Tags.Remove(info);
        }

        /// <summary>Puts newType in oldType's place (same number), or appends it when oldType is null.</summary>
        internal void SetTagDataType(TagDataType oldType, TagDataType newType)
        {
            int index = oldType != null ? _DataTypes.IndexOf(oldType) : -1;
            if (index < 0)
            {
                _DataTypes.Add(newType);
                return;
            }
            _DataTypes[index] = newType;
        }

        private int IndexOfDataType(string name)
        {
            for (int i = 0; i < _DataTypes.Count; i++)
            {
                if (string.Equals(_DataTypes[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The tags and the members of all structures.</summary>
        private IEnumerable<TagInfo> AllTagsAndMembers()
        {
            foreach (TagInfo tag in _Tags)
            {
                yield return tag;
            }
            foreach (TagDataType dt in _DataTypes)
            {
                if (dt.MemberList != null)
                {
                    foreach (TagInfo member in dt.MemberList)
                    {
                        yield return member;
                    }
                }
            }
        }

        /// <summary>True when (type, typeName) names the type typeNo / name.</summary>
        private static bool RefersTo(uint type, string typeName, uint typeNo, string name)
        {
            if (typeNo >= FIRST_USER_TYPE_NO && type == typeNo)
            {
                return true;
            }
            return name != null && string.Equals(typeName, name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
