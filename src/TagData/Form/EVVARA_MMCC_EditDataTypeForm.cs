/*
 * Builds the EVVARA_MMCC dialog for creating or editing a data type. The constructor lays out the
 * inherited panels. Initialize then creates the driver's data-type control through the
 * NewEditDataTypeControl factory, adds it to the form and hands it the tag file, data type and
 * mode. It sets the title from the driver resource manager, and in edit mode it disables OK when
 * the tag file still uses the data type.
 */
using System.Windows.Forms;

using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Form
{
	/// <summary>
	/// Form class to create or edit datatype. (for EVVARA_MMCC)
	/// </summary>
	public class EVVARA_MMCC_EditDataTypeForm : EditDataTypeForm
	{
		private System.ComponentModel.IContainer components;

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_pnlOKCancel.SuspendLayout();
			SuspendLayout();
			// 
			// _pnlOKCancel
			// 
			_pnlOKCancel.Location = new System.Drawing.Point(176, 64);
			// 
			// _pnlControl
			// 
			_pnlControl.Size = new System.Drawing.Size(376, 48);
			// 
			// EVVARA_MMCC_EditDataTypeForm
			// 
			ClientSize = new System.Drawing.Size(392, 101);
			MinimumSize = new System.Drawing.Size(400, 135);
			Name = "EVVARA_MMCC_EditDataTypeForm";
			_pnlOKCancel.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		#region Constructor and Destructor
		public EVVARA_MMCC_EditDataTypeForm()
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

		#region Override Methods
		protected override EditDataTypeControl NewEditDataTypeControl()
		{
			return new EVVARA_MMCC_EditDataTypeControl();
		}
		public override void Initialize(TagFile tagFile, TagDataType tagDataType, bool Edit)
		{
			// Create EditDataType
			_EditDataType = NewEditDataTypeControl();
			this.Add(_EditDataType);
			_EditDataType.Initialize(tagFile, tagDataType, Edit);
			System.Resources.ResourceManager resMgr =  EVVARA_MMCC_TAG_Def.GetResourceMgr();
			this.Text = Edit ? resMgr.GetString("EVVARA_MMCC_DIALOG_TITLE_EDIT_DATAPOINT") : resMgr.GetString("EVVARA_MMCC_DIALOG_TITLE_ADD_DATAPOINT");
			// OK is disabled only when every condition holds; in add mode, or with a null
			// argument, the button keeps its state.
			if (Edit && tagFile != null && tagDataType != null && tagFile.IsUsingDataType(tagDataType))
			{
				_btnOK.Enabled = false;
			}
		}
		#endregion
	}
}
