// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Collections;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>
    /// The kind-specific part of a data type (structure, array or subrange).
    /// </summary>
    public class BaseSubDataType
    {
        private readonly bool _UseUnicode;

        public BaseSubDataType(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
            BaseTypeName = string.Empty;
        }

        public bool IsUseUnicodeString
        {
            get { return _UseUnicode; }
        }

        /// <summary>Type number of the element / base type.</summary>
        public uint BaseType { get; set; }

        public string BaseTypeName { get; set; }

        /// <summary>Copies this part into a new one of the same kind (for cloning).</summary>
        internal virtual void CopyTo(BaseSubDataType copy)
        {
            copy.BaseType = BaseType;
            copy.BaseTypeName = BaseTypeName;
        }
    }

    /// <summary>Members of a structure (TagInfo made through NewTagInfoHelper).</summary>
    public class StructureInfo : BaseSubDataType
    {
        private ArrayList _MemberList = new ArrayList();

        public StructureInfo(bool UseUnicode)
            : base(UseUnicode)
        {
        }

        public ArrayList MemberList
        {
            get { return _MemberList; }
            set { _MemberList = value ?? new ArrayList(); }
        }

        public ushort AdditionalInfo { get; set; }

        /// <summary>0 = valid (the driver's structure info does the checks).</summary>
        public virtual uint IsValid(out TagInfo error_member)
        {
            error_member = null;
            return 0;
        }

        protected virtual TagInfo NewTagInfoHelper()
        {
            return new TagInfo(IsUseUnicodeString);
        }

        internal override void CopyTo(BaseSubDataType copy)
        {
            base.CopyTo(copy);
            StructureInfo target = (StructureInfo)copy;
            target.AdditionalInfo = AdditionalInfo;
            target.MemberList = new ArrayList();
            foreach (TagInfo member in MemberList)
            {
                TagInfo m = target.NewTagInfoHelper();
                member.CopyTo(m);
                target.MemberList.Add(m);
            }
        }
    }

    /// <summary>Dimensions of an array (1 entry per dimension, in declaration order).</summary>
    public class ArrayInfo : BaseSubDataType
    {
        public class DimensionInfo
        {
            public DimensionInfo()
            {
            }

            public int LowerBound { get; set; }

            public int UpperBound { get; set; }
        }

        private readonly ArrayList _DimensionList = new ArrayList();

        public ArrayInfo(bool UseUnicode)
            : base(UseUnicode)
        {
        }

        public ArrayList DimensionList
        {
            get { return _DimensionList; }
        }

        /// <summary>0 = valid; 25 = no dimension, or a bound refused or lower above upper.</summary>
        public virtual uint IsValid()
        {
            if (DimensionList.Count == 0)
            {
                return 25;
            }
            foreach (DimensionInfo dim in DimensionList)
            {
                if (!ChkDimInfoBound(dim) || dim.LowerBound > dim.UpperBound)
                {
                    return 25;
                }
            }
            return 0;
        }

        /// <summary>Driver check of one dimension's bounds.</summary>
        protected virtual bool ChkDimInfoBound(ArrayInfo.DimensionInfo dinfo)
        {
            return true;
        }

        internal override void CopyTo(BaseSubDataType copy)
        {
            base.CopyTo(copy);
            ArrayInfo target = (ArrayInfo)copy;
            target.DimensionList.Clear();
            foreach (DimensionInfo dim in DimensionList)
            {
                DimensionInfo d = new DimensionInfo();
                d.LowerBound = dim.LowerBound;
                d.UpperBound = dim.UpperBound;
                target.DimensionList.Add(d);
            }
        }
    }

    /// <summary>A range of an integer base type (BaseType is a Def.TypeID number).</summary>
    public class SubRangeInfo : BaseSubDataType
    {
        public SubRangeInfo(bool UseUnicode)
            : base(UseUnicode)
        {
        }

        /// <summary>The lower and upper limits of the range.</summary>
        public decimal LowRange { get; set; }

        public decimal HighRange { get; set; }

        internal override void CopyTo(BaseSubDataType copy)
        {
            base.CopyTo(copy);
            ((SubRangeInfo)copy).LowRange = LowRange;
            ((SubRangeInfo)copy).HighRange = HighRange;
        }

        /// <summary>Integer basic types (and the device integer types) may be subrange bases.</summary>
        public virtual bool IsSupportSubrangeBaseDataType(TypeID id)
        {
            decimal low, high;
            return NaturalRange(id, out low, out high);
        }

        /// <summary>The natural range of the base type; false when it has none.</summary>
        public virtual bool GetRange(TypeID id, out decimal MinLowRange, out decimal MaxHighRange)
        {
            return NaturalRange(id, out MinLowRange, out MaxHighRange);
        }

        private static bool NaturalRange(TypeID id, out decimal low, out decimal high)
        {
            low = 0;
            high = 0;
            switch (id)
            {
                case TypeID.BYTE:
                case TypeID.USINT:
                case TypeID.YBUIN_1:
                    high = byte.MaxValue;
                    return true;
                case TypeID.SINT:
                    low = sbyte.MinValue;
                    high = sbyte.MaxValue;
                    return true;
                case TypeID.WORD:
                case TypeID.UINT:
                    high = ushort.MaxValue;
                    return true;
                case TypeID.INT:
                    low = short.MinValue;
                    high = short.MaxValue;
                    return true;
                case TypeID.DWORD:
                case TypeID.UDINT:
                case TypeID.YBUIN_DW:
                    high = uint.MaxValue;
                    return true;
                case TypeID.DINT:
                    low = int.MinValue;
                    high = int.MaxValue;
                    return true;
                case TypeID.LINT:
                    low = long.MinValue;
                    high = long.MaxValue;
                    return true;
                case TypeID.ULINT:
                case TypeID.LWORD:
                    high = ulong.MaxValue;
                    return true;
                case TypeID.YBCD_2:
                    high = 99;
                    return true;
                case TypeID.YBCD_DW:
                    high = 99999999;
                    return true;
            }
            return false;
        }
    }
}
