/*
 * Holds driver-level tag data for this driver and passes its settings to the base class. It
 * overrides the tag-file factory so that new tag files are this driver's type.
 */
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    /// <summary>
    /// EVVARA_MMCCDriverの、ドライバーに負荷情報
    /// </summary>
    public class EVVARA_MMCC_DriverTagData
        : BradeVel.BaseClasses.EditDriver.TagData.DriverTagData
    {
        public EVVARA_MMCC_DriverTagData(uint MyPlcCode, bool UseUnicode, DriverProperty dp)
            : base(MyPlcCode, UseUnicode, dp)
        {
        }

        public override BradeVel.BaseClasses.EditDriver.TagData.TagFile NewTagFileHelper()
        {
            // The new tag file gets the same Unicode setting as this instance.
            return new EVVARA_MMCC_TagFile(this._UseUnicode);
        }
    }
}
