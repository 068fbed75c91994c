/*
 * Specializes the base array definition for this driver by limiting the dimension count and
 * requiring each dimension's bounds to lie within the int32 range. Any remaining checks are left
 * to the base class.
 */
using BradeVel.BaseClasses.EditDriver.TagData;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    /// <summary>
    /// 0以上の配列型定義情報
    /// </summary>
    public class EVVARA_MMCC_ArrayInfo
        : BradeVel.BaseClasses.EditDriver.TagData.ArrayInfo
    {
        /// <summary>
        /// IsValid accepts 1 to 3 dimensions and returns 25 outside that range.
        /// </summary>
        public const int MAX_ARRAY_DIM = 3;

        /// <summary>
        /// 申し訳程度に初期化する
        /// </summary>
        public EVVARA_MMCC_ArrayInfo(bool UseUnicode)
            : base(UseUnicode)
        {

        }

        // int32規定の範囲内に収まっているか
        protected override bool ChkDimInfoBound(ArrayInfo.DimensionInfo dinfo) 
        {
            // Either bound falling outside int.MinValue..int.MaxValue rejects the whole dimension.
            if (dinfo.LowerBound < int.MinValue || int.MaxValue < dinfo.LowerBound ||
                dinfo.UpperBound < int.MinValue || int.MaxValue < dinfo.UpperBound)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// データの整合性を検査する
        /// </summary>
        /// <returns>
        ///  0 : 問題なし
        ///  それ以外：エラーコード
        /// </returns>
        public override uint IsValid()
        {
            // The dimension count is checked first, so an empty array or a four-dimension array
            // returns 25 without running the base checks.
            if (DimensionList.Count == 0 || DimensionList.Count > MAX_ARRAY_DIM)
            {
                //　有効な範囲外です】
                return 25;
            }
            return base.IsValid();
        }
    }
}
