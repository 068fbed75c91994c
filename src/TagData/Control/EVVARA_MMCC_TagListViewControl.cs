using System;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;

using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control
{
	/// <summary>
	/// TagListViewControl for EVVARA_MMCC.
	/// </summary>
	public class EVVARA_MMCC_TagListViewControl : BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode.TagListViewControl
	{
		#region Variable Declaration

		private System.Windows.Forms.ColumnHeader _CommentCHeaderInTag;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		
		#region StatusTag Panel related with tag Delete, Add and so on.

		/// <summary>
		/// Create a new instance of EVVARA_MMCC_TagListViewControl.
		/// </summary>
		public EVVARA_MMCC_TagListViewControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components is initialized to null and never assigned, so only the base disposal
				// runs.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the Code Editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVVARA_MMCC_TagListViewControl));
			this._CommentCHeaderInTag = new System.Windows.Forms.ColumnHeader();
			this._TagListViewTab.SuspendLayout();
			this._TagPage.SuspendLayout();
			this._DataTypePage.SuspendLayout();
			this._ScopePage.SuspendLayout();
			this.SuspendLayout();
			// 
			// _TagPage
			// 
			resources.ApplyResources(this._TagPage, "_TagPage");
			this._TagPage.UseVisualStyleBackColor = true;
			// 
			// _DataTypePage
			// 
			resources.ApplyResources(this._DataTypePage, "_DataTypePage");
			this._DataTypePage.UseVisualStyleBackColor = true;
			// 
			// _ScopePage
			// 
			this._ScopePage.UseVisualStyleBackColor = true;
			// 
			// _TagView
			// 
			this._TagView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._CommentCHeaderInTag});
			// 
			// _DataTypeCHeaderInDT
			// 
			resources.ApplyResources(this._DataTypeCHeaderInDT, "_DataTypeCHeaderInDT");
			// 
			// _DataTypeCHeaderInTag
			// 
			resources.ApplyResources(this._DataTypeCHeaderInTag, "_DataTypeCHeaderInTag");
			// 
			// _CommentCHeaderInTag
			// 
			resources.ApplyResources(this._CommentCHeaderInTag, "_CommentCHeaderInTag");
			// 
			// EVVARA_MMCC_TagListViewControl
			// 
			this.Name = "EVVARA_MMCC_TagListViewControl";
			this._TagListViewTab.ResumeLayout(false);
			this._TagPage.ResumeLayout(false);
			this._DataTypePage.ResumeLayout(false);
			this._ScopePage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion


		#region Override methods
		/// <summary>
		/// Converts tag information (TagInfo and object) to the information which is necessary for additional view
		/// </summary>
		/// <param name="tagInfo">The tag information</param>
		/// <param name="addressInfo">Object with the address transparently handled by driver</param>
		/// <returns>Converted display character string</returns>
		protected override string[] TagInfoToAdditionalViewItem(TagInfo tagInfo, object addressInfo)
		{
			// One entry, for the one column this class adds to _TagView (_CommentCHeaderInTag).
			// Keep the array length matched to the added columns.
			return new string[] { tagInfo.Comment };
		}

		/// <summary>
		/// The TagListViewControl is initiated.
		/// </summary>
		/// <remarks>
		/// This method calls the Initialize() method of the base class.
		/// </remarks>
		/// <param name="DrvAPIs">The driver APIs list of the driver which owns the TagListViewControl.</param>
		/// <param name="model">The model number of the driver.</param>
		public override void Initialize(IDriverAPIs DrvAPIs, UInt16 model)
		{
			// Only delegates. Unlike the four-argument overload, this one keeps the data-type page
			// and selects no tab.
			base.Initialize(DrvAPIs, model);
		}

		/// <summary>
		/// The TagListViewControl is initiated.
		/// </summary>
		/// <remarks>
		/// This method calls the stated Initialize() method of the base class,
		/// and the DataType tab of the display components are removed.
		/// And the initial display tab is set to TagPage.
		/// </remarks>
		/// <param name="DrvAPIs">The driver APIs list of the driver which owns the TagListViewControl.</param>
		/// <param name="model">The model number of the driver.</param>
		/// <param name="isCheckedView">Display or not The element of Tag.</param>
		/// <param name="isSelectFamilyItems">Choice or not of family item.</param>
		public override void Initialize(IDriverAPIs DrvAPIs, UInt16 model,
																			bool[] isCheckedView,
																			bool[] isSelectFamilyItems)
		{
			// The base runs first, so the page removal and tab selection below are the last
			// changes applied.
			base.Initialize(DrvAPIs, model, isCheckedView, isSelectFamilyItems);
			RemovePage(TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE);
			// The Tag page is selected explicitly rather than relying on which tab remains
			// selected after the data-type page is removed.
			this._TagListViewTab.SelectedTab = this.GetTabPage(TAGLISTVIEW_PAGE_INFO.KIND.TAG);
		}
		#endregion
	}
}
