using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Form
{
    /// <summary>
    /// EVVARA_MMCC_TagMainInfoForm
    /// </summary>
    public partial class EVVARA_MMCC_TagMainInfoForm : TagMainInfoForm
    {
        /// <summary>
        /// EVVARA_MMCC_TagMainInfoForm
        /// </summary>
        public EVVARA_MMCC_TagMainInfoForm()
        {
            InitializeComponent();
         }

        /// <summary>
        /// Create a Tag Main Info Control
        /// </summary>
        /// <returns>The New Control</returns>
        protected override TagMainInfoControl NewTagMainInfoControl()
        {
            // Each call creates a new control of this driver's type for the base form to host as
            // its main info control.
            return new BradeVel.Drivers.EVVARA_MMCC.TagData.Control.EVVARA_MMCC_TagMainInfoControl();
        }
    }
}
