// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Collections.Generic;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>
    /// A user-defined data type of a tag file (string, structure, array or subrange).
    /// </summary>
    public class TagDataType : BaseNameTagData
    {
        /// <summary>Type numbers (same numbers as Def.TypeID).</summary>
        public enum TypeID : uint
        {
            BOOL1 = 1,
            BOOL8 = 2,
            BOOL = 3,
            BYTE = 4,
            SINT = 5,
            USINT = 6,
            WORD = 8,
            INT = 9,
            UINT = 10,
            DWORD = 12,
            DINT = 13,
            UDINT = 14,
            REAL = 15,
            TIME = 16,
            TOD = 17,
            DATE = 18,
            DT = 20,
            LREAL = 21,
            LINT = 22,
            ULINT = 23,
            LTIME = 24,
            LWORD = 25,
            STRING = 27,
            POINTER = 31,
            SubRange = 36,
            Array = 37,
            Structure = 38,
            TYPE_USER_DEFINED = 38,
        }

        /// <summary>Basic type names and their numbers, in number order.</summary>
        private static readonly KeyValuePair<string, TypeID>[] _BasicTypes = new KeyValuePair<string, TypeID>[]
        {
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_BOOL1, TypeID.BOOL1),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_BOOL8, TypeID.BOOL8),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_BOOL, TypeID.BOOL),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_BYTE, TypeID.BYTE),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_SINT, TypeID.SINT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_USINT, TypeID.USINT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_WORD, TypeID.WORD),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_INT, TypeID.INT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_UINT, TypeID.UINT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_DWORD, TypeID.DWORD),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_DINT, TypeID.DINT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_UDINT, TypeID.UDINT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_REAL, TypeID.REAL),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_TIME, TypeID.TIME),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_TIME_OF_DAY, TypeID.TOD),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_DATE, TypeID.DATE),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_DATE_AND_TIME, TypeID.DT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_LREAL, TypeID.LREAL),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_LINT, TypeID.LINT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_ULINT, TypeID.ULINT),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_LTIME, TypeID.LTIME),
            new KeyValuePair<string, TypeID>(TagDef.TYPENAME_LWORD, TypeID.LWORD),
        };

        private readonly bool _UseUnicode;

        public TagDataType(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
        }

        public bool IsUseUnicodeString
        {
            get { return _UseUnicode; }
        }

        /// <summary>Kind number: 27 string, 37 array, 38 structure, 36 subrange.</summary>
        public uint Type { get; set; }

        /// <summary>Size in bits (a STRING(10) has 80).</summary>
        public uint DataSize { get; set; }

        public BaseSubDataType SubInfo { get; set; }

        /// <summary>The members when this is a structure, else null.</summary>
        public ArrayList MemberList
        {
            get
            {
                StructureInfo info = SubInfo as StructureInfo;
                return info != null ? info.MemberList : null;
            }
        }

        /// <summary>Size in bytes (a STRING(10) has 10).</summary>
        public uint LeafCount
        {
            get { return DataSize / 8; }
        }

        /// <summary>Largest DataSize (bits) of a string type.</summary>
        public virtual uint GetMaxDataSize4String()
        {
            return 4096;
        }

        public virtual bool IsValidName(string strName, int MaxNameLength)
        {
            return strName != null && strName.Trim().Length > 0 && strName.Length <= MaxNameLength;
        }

        /// <summary>The sub-info for a kind, made through the driver's factories.</summary>
        public BaseSubDataType CreateSubInfo(TagDataType.TypeID id)
        {
            switch (id)
            {
                case TypeID.Structure:
                    return NewStructureInfoHelper();
                case TypeID.Array:
                    return NewArrayInfoHelper();
                case TypeID.SubRange:
                    return NewSubRangeInfoHelper();
            }
            return null;
        }

        /// <summary>
        /// The number of a basic type name (0 if the name is not a basic type). With bitBool,
        /// BOOL is the bit type BOOL1.
        /// </summary>
        public static uint GetBaseDataTypeID(string typeName, bool bitBool)
        {
            uint no = BasicTypeNo(typeName);
            if (bitBool && no == (uint)TypeID.BOOL)
            {
                return (uint)TypeID.BOOL1;
            }
            return no;
        }

        /// <summary>A copy made through the driver's factories.</summary>
        public TagDataType Clone()
        {
            TagDataType copy = NewTagDataTypeHelper();
            copy.Name = Name;
            copy.Type = Type;
            copy.DataSize = DataSize;
            if (SubInfo != null)
            {
                BaseSubDataType sub = null;
                if (SubInfo is StructureInfo)
                {
                    sub = copy.NewStructureInfoHelper();
                }
                else if (SubInfo is ArrayInfo)
                {
                    sub = copy.NewArrayInfoHelper();
                }
                else if (SubInfo is SubRangeInfo)
                {
                    sub = copy.NewSubRangeInfoHelper();
                }
                if (sub != null)
                {
                    SubInfo.CopyTo(sub);
                }
                copy.SubInfo = sub;
            }
            return copy;
        }

        protected virtual bool IsSupportBasicDataType(string typename)
        {
            return BasicTypeNo(typename) != 0;
        }

        protected virtual bool IsSupportUserDefinedBasementDataType(string typename)
        {
            return typename == TagDef.TYPENAME_STRING || typename == TagDef.TYPENAME_STRUCTURE
                || typename == TagDef.TYPENAME_ARRAY || typename == TagDef.TYPENAME_SUBRANGE;
        }

        protected virtual BaseSubDataType NewSubRangeInfoHelper()
        {
            return new SubRangeInfo(_UseUnicode);
        }

        protected virtual BaseSubDataType NewStructureInfoHelper()
        {
            return new StructureInfo(_UseUnicode);
        }

        protected virtual BaseSubDataType NewArrayInfoHelper()
        {
            return new ArrayInfo(_UseUnicode);
        }

        protected virtual TagDataType NewTagDataTypeHelper()
        {
            return new TagDataType(_UseUnicode);
        }

        // ---- for the tag file ----

        /// <summary>Asks the driver whether a basic type may be used.</summary>
        internal bool CanUseBasicType(string typename)
        {
            return IsSupportBasicDataType(typename);
        }

        /// <summary>Asks the driver whether this kind (STRING, ARRAY, ...) may be defined.</summary>
        internal bool CanUseAsBasement(string typename)
        {
            return IsSupportUserDefinedBasementDataType(typename);
        }

        /// <summary>The kind name of a kind number, or null.</summary>
        internal static string KindName(uint type)
        {
            switch ((TypeID)type)
            {
                case TypeID.STRING:
                    return TagDef.TYPENAME_STRING;
                case TypeID.POINTER:
                    return TagDef.TYPENAME_POINTER;
                case TypeID.SubRange:
                    return TagDef.TYPENAME_SUBRANGE;
                case TypeID.Array:
                    return TagDef.TYPENAME_ARRAY;
                case TypeID.Structure:
                    return TagDef.TYPENAME_STRUCTURE;
            }
            return null;
        }

        internal static uint BasicTypeNo(string name)
        {
            foreach (KeyValuePair<string, TypeID> t in _BasicTypes)
            {
                if (string.Equals(t.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return (uint)t.Value;
                }
            }
            return 0;
        }

        internal static string BasicTypeName(uint no)
        {
            foreach (KeyValuePair<string, TypeID> t in _BasicTypes)
            {
                if ((uint)t.Value == no)
                {
                    return t.Key;
                }
            }
            return null;
        }

        /// <summary>The basic type names and numbers, in number order.</summary>
        internal static IEnumerable<KeyValuePair<string, TypeID>> BasicTypes
        {
            get { return _BasicTypes; }
        }
    }

    /// <summary>The data types of a tag file (41 + index is a type's number).</summary>
    public class TagDataTypeList : ArrayList
    {
        public new TagDataType this[int index]
        {
            get { return (TagDataType)base[index]; }
            set { base[index] = value; }
        }
    }
}
