/*
 * Provides the EVVARA_MMCC dialog for adding or editing a tag. The NewEditTagControl override
 * supplies the driver's own tag control to the base EditTagForm. Initialize lets the base class do
 * the setup first, then sets the window title from the driver resource manager according to
 * EditMode.
 */
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control;
using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Form
{
	/// <summary>
	/// Form for editing or adding tags.
	/// </summary>
	public class EVVARA_MMCC_EditTagForm : EditTagForm
	{
		private System.ComponentModel.IContainer components;

		#region Constructor and Destructor
		public EVVARA_MMCC_EditTagForm()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Override methods
		public override void Initialize(TagFile tagFile, TagInfo tagInfo, IDriverAPIs DrvAPIs, bool EditMode)
		{
			base.Initialize(tagFile, tagInfo, DrvAPIs, EditMode);
			System.Resources.ResourceManager resMgr =  EVVARA_MMCC_TAG_Def.GetResourceMgr();
			// This runs after base.Initialize, so it replaces any title the base call may have
			// set.
			this.Text = EditMode ? resMgr.GetString("EVVARA_MMCC_EditDataTypeForm_ED_COMMAND") : resMgr.GetString("EVVARA_MMCC_EditDataTypeForm_ADD_COMMAND");
		}

		protected override EditTagControl NewEditTagControl()
		{
			return new EVVARA_MMCC_EditTagControl();
		}
		#endregion
	}
}
