/*
 * Supplies the EVVARA_MMCC tag-import dialog. The constructor applies the form's localized
 * resources, and the NewTagImportControl override hands the base TagImportForm the driver's own
 * import control.
 */
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Form
{
	/// <summary>
	/// Form used when importing tags.
	/// </summary>
	public class EVVARA_MMCC_TagImportForm : TagImportForm
	{
		private System.ComponentModel.IContainer components;

		#region Constructor and Destructor

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components is never assigned in this class, so this check keeps Dispose from
				// dereferencing null.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVVARA_MMCC_TagImportForm));
			_pnlOKCancel.SuspendLayout();
			SuspendLayout();
			// 
			// EVVARA_MMCC_TagImportForm
			// 
			resources.ApplyResources(this, "$this");
			Name = "EVVARA_MMCC_TagImportForm";
			_pnlOKCancel.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		public EVVARA_MMCC_TagImportForm()
		{
			InitializeComponent();
		}

		#region Override Methothds
		protected override TagImportControl NewTagImportControl()
		{
			return new EVVARA_MMCC_TagImportControl();
		}
		#endregion
	}
}
