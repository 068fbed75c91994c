/*
 * Tag info type carrying a DGVExtrainfo whose offset and length the tag file's structure
 * validation reads; instances made through NewTagInfoHelper keep this type.
 */
using BradeVel.BaseClasses.EditDriver.TagData;
using DGVExtrainfo = BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_StructureInfo.DGVExtrainfo;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    class EVVARA_MMCC_TagInfo : TagInfo
    {
        public DGVExtrainfo _DGVExtrainfo;

        public EVVARA_MMCC_TagInfo(bool UseUnicode)
            : base(UseUnicode)
        {
            _DGVExtrainfo = new DGVExtrainfo();
        }
        protected override TagInfo NewTagInfoHelper()
        {
            return new EVVARA_MMCC_TagInfo(IsUseUnicodeString);
        }
    }
}
