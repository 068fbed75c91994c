/*
 * Decides which base data types this driver allows for subrange types and what value limits each
 * allowed type gets. GetRange first calls IsSupportSubrangeBaseDataType, so an unsupported type
 * returns false and leaves both limits at 0. Supported types either receive fixed limits here or
 * take their limits from the base class.
 */
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.Def;


namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    /// <summary>
    /// Subrange型定義情報
    /// </summary>
    public class EVVARA_MMCC_SubRangeInfo
        : BradeVel.BaseClasses.EditDriver.TagData.SubRangeInfo
    {
        /// <summary>
        /// 指定した基本データ型がYSK_MMCCでSubrangeの基本データ型としてサポートされているか
        /// </summary>
        public override bool IsSupportSubrangeBaseDataType(BradeVel.BaseClasses.EditDriver.Def.TypeID id)
        {
            bool rtn = false;
            // The first four types are accepted and the next six are refused, whatever the base
            // class would decide for them. Every other type is left to the base class.
            switch (id)
            {
                case TypeID.YBCD_2: // BCD2
                case TypeID.YBUIN_1: // BUIN1
                case TypeID.YBCD_DW: // BCDDW
                case TypeID.YBUIN_DW: // BUINDW
                    {
                        rtn = true;
                    }
                    break;
                case TypeID.NIBBLE_BYTE: // WORD
                case TypeID.NIBBLE_WORD: // DWORD
                case TypeID.BOOL: // BOOL
                case TypeID.INT:// INT
                case TypeID.UINT: // UINT
                case TypeID.DINT: // DINT
                    {
                        rtn = false;
                    }
                    break;
                // 以下は、基本データ「以外」のタイプのため
                default:
                    {
                        // Types not listed in either group keep the base class's answer, so this
                        // override only narrows or widens the named cases.
                        rtn = base.IsSupportSubrangeBaseDataType(id);
                    }
                    break;
            }
            return rtn;
        }
        /// <summary>
        /// 指定した基本データ型に対して、決められている Subrange下限・上限値を返す
        /// </summary>
        /// <param name="id">指定したデータ型 </param>
        /// <param name="MinLowRange">バッファ下限値 </param>
        /// <param name="MaxHighRange">バッファ上限値 </param>
        public override bool GetRange(BradeVel.BaseClasses.EditDriver.Def.TypeID id, out decimal MinLowRange, out decimal MaxHighRange)
        {
            // Both out values are zeroed before any return, so the early false path reports 0..0.
            MinLowRange = 0;
            MaxHighRange = 0;

            // Asking the override rather than the base class means the six refused types return
            // false here even if the base class has ranges for them.
            if (!IsSupportSubrangeBaseDataType(id))
            {
                return false;
            }

            bool rtn = true;
            switch (id)
            {
                // YBCD_DW is limited to 0..65535, YBCD_2 to 0..255, and YBUIN_DW to 0..4294967295.
                case TypeID.YBCD_DW: // BCD_DWORD
                    {
                        MinLowRange = 0;
                        MaxHighRange = 65535;
                    }
                    break;
                case TypeID.YBCD_2: // BCD_2
                    {
                        MinLowRange = 0;
                        MaxHighRange = 255;
                    }
                    break;
                case TypeID.YBUIN_DW: // WORD
                    {
                        MinLowRange = 0;
                        MaxHighRange = 4294967295;
                    }
                    break;
                // YBUIN_1 has no fixed range here; like any other supported type, it takes both
                // its limits and its result from the base GetRange.
                case TypeID.YBUIN_1:  // SINT
                default:
                    {
                        rtn = base.GetRange(id, out MinLowRange, out MaxHighRange);
                    }
                    break;
            }
            return rtn;
        }
 
        public EVVARA_MMCC_SubRangeInfo(bool UseUnicode)
            : base(UseUnicode)
        {

        }
    }
}
