/*
 * A WinForms control that edits the members of a structure data type in a four-column grid: name,
 * data type, start byte and length. SetCurrentDataTypeInfo fills the grid from the stored
 * StructureInfo. MemberList reads the grid back into EVVARA_MMCC_TagInfo objects, packing start
 * byte and length into each member name as "name,offset,length" so that loading can split the name
 * at the first comma. InitializeGridColumns binds the data type combo to dataTypeList, whose first
 * entry is also the default type for new rows. Cell and row handlers keep each length within what
 * its type allows, copy a chosen type's leaf count into the length, cap the number of members, and
 * mark a member that the tag file reports as invalid.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataGridViewElements;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control.DataTypes
{
	public class EVVARA_MMCC_StructureDataTypeControl : StructureDataTypeControl
	{
		/// <summary>
		/// Grid column positions: 1 is the data type combo and 3 is the length, matching the order
		/// set in InitializeComponent and the ColumnIndex enum.
		/// </summary>
		public const byte DRV_DEF_EVVARA_MMCC_DATATYPE_CLM_IDX			= 1;
		public const byte DRV_DEF_EVVARA_MMCC_LENGTH_CLM_IDX			= 3;
	
		/// <summary>
		/// Used as the initial start byte and length (value 1) of each new member, in
		/// DefaultValuesNeeded and in the add menu item; the data type cell gets DefaultDatatype
		/// instead.
		/// </summary>
		public const byte DRV_DEF_EVVARA_MMCC_DATATYPE_INIT_VALUE		= 0x01;
		
		/// <summary>
		/// Member limit. ChangeRowCount counts the new row in RowCount, so with 100 rows (99
		/// members plus the new row) the new row stays editable, and at 101 it is locked; the add
		/// menu item is enabled only while RowCount is below 100.
		/// </summary>
		public const int DRV_DEF_EVVARA_MMCC_DGV_MAX_ROW_CNT			= 100;

		protected const byte EVVARA_MMCC_EXTRA_FILE_VER					= 0x01;

		/// <summary>
		/// STRUCTURE_TYPE_ID goes to _MyTypeID and to CreateSubInfo, STRING_TYPE_ID selects which
		/// tag file data types join the combo list, and the two error codes are the ones
		/// NotifyAddTagDataTypeError reacts to.
		/// </summary>
		private const uint STRUCTURE_TYPE_ID						= 38;
		private const uint STRING_TYPE_ID						= 27;
		private const uint ERR_ST_INVALID_DATA0						= 28;
		private const uint ERR_ST_INVALID_DATA1						= 29;

		private DataGridView dataGridView_memberList;
		private IContainer components;
		private ContextMenuStrip contextMenuStrip_memberList;
		private ToolStripMenuItem toolStripMenuItem_add_member;
		private ToolStripMenuItem toolStripMenuItem_delete_member;
		private ToolStripMenuItem ToolStripMenuItem_move_up;
		private ToolStripMenuItem ToolStripMenuItem_move_down;
		private DataGridViewTextBoxColumn ColumnMemberName;
		private DataGridViewComboBoxColumn ColumnDatatype;
		private DGVNumericUpDownColumn ColumnStartByte;
		private DGVNumericUpDownColumn ColumnLength;

		/// <summary>
		/// Bound as the DataSource of the data type column and rebuilt by InitializeGridColumns
		/// with the supported basic types first and the sorted user types after, so index 0 is what
		/// DefaultDatatype hands to new rows.
		/// </summary>
		private List<DataTypeItem> dataTypeList = new List<DataTypeItem>();

		public List<byte> DGVExtraData					= new List<byte>();
		/// <summary>
		/// Read by InitializeGridSortMode and InitializeContextMenuStrip; setting it through
		/// EnableSort reapplies the column sort modes.
		/// </summary>
		public bool _EnableSort = true;
		public EVVARA_MMCC_SelectTagControl MYSelectTagControl = new EVVARA_MMCC_SelectTagControl();
        /// <summary>
        /// Only this constructor sets _MyTypeID to STRUCTURE_TYPE_ID; the parameterless one passes
        /// a null parent and leaves _MyTypeID to the base.
        /// </summary>
        public EVVARA_MMCC_StructureDataTypeControl(EditDataTypeControl parent) : base(parent)
        {
			_MyTypeID = STRUCTURE_TYPE_ID;
            InitializeComponent();
        }

        public EVVARA_MMCC_StructureDataTypeControl() : base(null)
        {
            InitializeComponent();
        }

		/// <summary>
		/// The designer container also owns the context menu strip, which was created with it, so
		/// both are disposed before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Builds the grid with its columns in the fixed order name, data type, start byte, length,
		/// and sets the spinner ranges (start byte 1 to 32767, length 1 to 999). It also attaches
		/// the context menu and wires the grid and menu handlers; the name limit of 16 set here is
		/// raised to 255 by InitializeGridColumns.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(EVVARA_MMCC_StructureDataTypeControl));
			this.dataGridView_memberList = new System.Windows.Forms.DataGridView();
			this.ColumnMemberName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnDatatype = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.ColumnStartByte = new BradeVel.BaseClasses.EditDriver.TagData.Control.DataGridViewElements.DGVNumericUpDownColumn();
			this.ColumnLength = new BradeVel.BaseClasses.EditDriver.TagData.Control.DataGridViewElements.DGVNumericUpDownColumn();
			this.contextMenuStrip_memberList = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem_add_member = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_delete_member = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItem_move_up = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItem_move_down = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_memberList)).BeginInit();
			this.contextMenuStrip_memberList.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView_memberList
			// 
			this.dataGridView_memberList.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dataGridView_memberList, "dataGridView_memberList");
			this.dataGridView_memberList.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_memberList.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
			this.dataGridView_memberList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGridView_memberList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnMemberName,
            this.ColumnDatatype,
            this.ColumnStartByte,
            this.ColumnLength});
			this.dataGridView_memberList.ContextMenuStrip = this.contextMenuStrip_memberList;
			this.dataGridView_memberList.Name = "dataGridView_memberList";
			this.dataGridView_memberList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView_memberList.RowTemplate.Height = 21;
			this.dataGridView_memberList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_memberList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_memberList_CellValueChanged);
			this.dataGridView_memberList.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView_memberList_RowValidating);
			this.dataGridView_memberList.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView_memberList_RowPostPaint);
			this.dataGridView_memberList.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView_memberList_CellValidating);
			this.dataGridView_memberList.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dataGridView_memberList_RowsAdded);
			this.dataGridView_memberList.DefaultValuesNeeded += new DataGridViewRowEventHandler(this.dataGridView_memberList_DefaultValuesNeeded);
			this.dataGridView_memberList.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dataGridView_memberList_RowsRemoved);
			this.dataGridView_memberList.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dataGridView_memberList_RowStateChanged);
			// 
			// ColumnMemberName
			// 
			resources.ApplyResources(this.ColumnMemberName, "ColumnMemberName");
			this.ColumnMemberName.MaxInputLength = 16;
			this.ColumnMemberName.Name = "ColumnMemberName";
			// 
			// ColumnDatatype
			// 
			this.ColumnDatatype.DisplayStyleForCurrentCellOnly = true;
			resources.ApplyResources(this.ColumnDatatype, "ColumnDatatype");
			this.ColumnDatatype.Name = "ColumnDatatype";
			this.ColumnDatatype.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ColumnDatatype.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// ColumnStartByte
			// 
			resources.ApplyResources(this.ColumnStartByte, "ColumnStartByte");
			this.ColumnStartByte.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ColumnStartByte.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
			this.ColumnStartByte.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ColumnStartByte.Name = "ColumnStartByte";
			this.ColumnStartByte.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ColumnStartByte.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// ColumnLength
			// 
			resources.ApplyResources(this.ColumnLength, "ColumnLength");
			this.ColumnLength.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ColumnLength.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
			this.ColumnLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ColumnLength.Name = "ColumnLength";
			this.ColumnLength.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ColumnLength.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// contextMenuStrip_memberList
			// 
			this.contextMenuStrip_memberList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_add_member,
            this.toolStripMenuItem_delete_member,
            this.ToolStripMenuItem_move_up,
            this.ToolStripMenuItem_move_down});
			this.contextMenuStrip_memberList.Name = "contextMenuStrip_memberList";
			this.contextMenuStrip_memberList.ShowImageMargin = false;
			resources.ApplyResources(this.contextMenuStrip_memberList, "contextMenuStrip_memberList");
			this.contextMenuStrip_memberList.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_memberList_Opening);
			// 
			// toolStripMenuItem_add_member
			// 
			this.toolStripMenuItem_add_member.Name = "toolStripMenuItem_add_member";
			resources.ApplyResources(this.toolStripMenuItem_add_member, "toolStripMenuItem_add_member");
			this.toolStripMenuItem_add_member.Click += new System.EventHandler(this.toolStripMenuItem_add_member_Click);
			// 
			// toolStripMenuItem_delete_member
			// 
			this.toolStripMenuItem_delete_member.Name = "toolStripMenuItem_delete_member";
			resources.ApplyResources(this.toolStripMenuItem_delete_member, "toolStripMenuItem_delete_member");
			this.toolStripMenuItem_delete_member.Click += new System.EventHandler(this.toolStripMenuItem_delete_member_Click);
			// 
			// ToolStripMenuItem_move_up
			// 
			this.ToolStripMenuItem_move_up.CheckOnClick = true;
			this.ToolStripMenuItem_move_up.Name = "ToolStripMenuItem_move_up";
			resources.ApplyResources(this.ToolStripMenuItem_move_up, "ToolStripMenuItem_move_up");
			this.ToolStripMenuItem_move_up.Click += new System.EventHandler(this.toolStripMenuItem_move_up_Click);
			// 
			// ToolStripMenuItem_move_down
			// 
			this.ToolStripMenuItem_move_down.Name = "ToolStripMenuItem_move_down";
			resources.ApplyResources(this.ToolStripMenuItem_move_down, "ToolStripMenuItem_move_down");
			this.ToolStripMenuItem_move_down.Click += new System.EventHandler(this.toolStripMenuItem_move_down_Click);
			// 
			// EVVARA_MMCC_StructureDataTypeControl
			// 
			this.Controls.Add(this.dataGridView_memberList);
			this.Name = "EVVARA_MMCC_StructureDataTypeControl";
			resources.ApplyResources(this, "$this");
			this.Controls.SetChildIndex(this.dataGridView_memberList, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_memberList)).EndInit();
			this.contextMenuStrip_memberList.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        /// <summary>
        /// Finds a control by Name anywhere below this control, or returns null when none matches.
        /// </summary>
        protected System.Windows.Forms.Control ControlGet(string strName)
        {
            return ControlGetHelper(this.Controls, strName);
        }

        /// <summary>
        /// Searches depth first and checks a control's descendants before the control itself, so
        /// when a parent and its child share a name the child is returned; otherwise the first
        /// match in Controls order wins.
        /// </summary>
        protected System.Windows.Forms.Control ControlGetHelper(System.Windows.Forms.Control.ControlCollection ctls, string strName)
        {
            for (int i = 0; i < ctls.Count; i++)
            {
                System.Windows.Forms.Control ctl = ControlGetHelper(ctls[i].Controls, strName);
                if (ctl != null)
                {
                    return ctl;
                }
                if (ctls[i].Name == strName)
                {
                    return ctls[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The order matters: the columns and the data type list come first, then the sort mode is
        /// applied to those columns, then the move items are removed from the menu if sorting is
        /// on.
        /// </summary>
        protected override void InitializeControls()
        {
            InitializeGridColumns();
            InitializeGridSortMode();
            InitializeContextMenuStrip();
        }

		protected override void InitializeGridColumns()
		{
			// Replaces the limit of 16 set in InitializeComponent.
			ColumnMemberName.MaxInputLength = 255;
			dataTypeList.Clear();
			foreach (TagDataType.TypeID typeID in TagFile.GetSupportedBasicDataTypeIDs())
			{
				dataTypeList.Add(new DataTypeItem(typeID));
			}

			List<DataTypeItem> userDefineTypeList = new List<DataTypeItem>();
			foreach (TagDataType dt in TagFile.DataTypes)
			{
				// Only data types whose Type equals STRING_TYPE_ID are offered as user types, each
				// keyed by its number from GetDataTypeNo.
				if (dt.Type == STRING_TYPE_ID)
				{
					userDefineTypeList.Add(new DataTypeItem((TagDataType.TypeID)(int)TagFile.GetDataTypeNo(dt.Name), dt.Name));
				}
			}

			// User types are sorted by the comparer and appended after the basic types, which keep
			// the order given by GetSupportedBasicDataTypeIDs.
			userDefineTypeList.Sort(new DataTypeItem.DataTypeItemComparer());
			dataTypeList.AddRange(userDefineTypeList);

			// The combo stores TypeID in the cell and shows TypeName, so Cells[1].Value is a type
			// id and FormattedValue is the display name; MemberList and CellValueChanged rely on
			// both.
			ColumnDatatype.DataSource = dataTypeList;
			ColumnDatatype.ValueMember = "TypeID";
			ColumnDatatype.DisplayMember = "TypeName";

			// Runs after DataSource is set, since it measures the entries of the bound list.
			ExpandWidthList(ColumnDatatype);

			// set last column width to fill remaining space.
			int remainingWidth = dataGridView_memberList.Width - 2 - SystemInformation.VerticalScrollBarWidth - dataGridView_memberList.RowHeadersWidth;
			int i;
			for (i = 0; i < dataGridView_memberList.Columns.Count - 1; i++)
			{
				remainingWidth -= dataGridView_memberList.Columns[i].Width;
			}
			// Example: grid width 400, scrollbar 17, row headers 41 and first three columns 100,
			// 80 and 60 give 400 - 2 - 17 - 41 - 240 = 100 for the length column.
			dataGridView_memberList.Columns[dataGridView_memberList.Columns.Count - 1].Width = remainingWidth;
		}

		/// <summary>
		/// Widens the drop-down list, not the column, to the widest entry text measured in the
		/// grid's font, and never makes it narrower than the column's own width.
		/// </summary>
		protected override void ExpandWidthList(DataGridViewComboBoxColumn ctrl)
		{
			int w = ctrl.Width;
			Graphics g = this.CreateGraphics();
			// With a DataSource the list's entries are there, and Items stays empty.
			foreach (object o in (ctrl.DataSource as IList) ?? ctrl.Items)
			{
				SizeF dsize = new SizeF();
				string typeString = string.Empty;
				// DataTypeItem entries are measured by their ToString text; other entries are
				// measured as strings.
				DataTypeItem item = o as DataTypeItem;
				if (item == null)
				{
					typeString = o as string;
				}
				else
				{
					typeString = item.ToString();
				}
				dsize = g.MeasureString(typeString, ctrl.DataGridView.Font);
				w = w < dsize.Width ? (int)dsize.Width : w;
			}
			g.Dispose();
			ctrl.DropDownWidth = w;
		}

		/// <summary>
		/// Each column gets Automatic or NotSortable from _EnableSort, replacing the Automatic
		/// modes set in InitializeComponent.
		/// </summary>
		protected override void InitializeGridSortMode()
		{
			foreach (DataGridViewColumn dgvc in dataGridView_memberList.Columns)
			{
				if (_EnableSort)
					dgvc.SortMode = DataGridViewColumnSortMode.Automatic;
				else
					dgvc.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
		}

		protected override void InitializeContextMenuStrip()
		{
			// With sorting on, the move up and move down items are taken out of the menu.
			if (_EnableSort && contextMenuStrip_memberList != null)
			{
				contextMenuStrip_memberList.Items.Remove(ToolStripMenuItem_move_up);
				contextMenuStrip_memberList.Items.Remove(ToolStripMenuItem_move_down);
			}
		}

		#region Tag에 관한 설정 부분
		/// <summary>
		/// Adds one row per stored member in a single call, then fills the rows in member order;
		/// nothing happens unless the old data type carries a StructureInfo.
		/// </summary>
		protected override void SetCurrentDataTypeInfo()
		{
			if (OldDataType.SubInfo as StructureInfo is StructureInfo)
			{
				StructureInfo st = OldDataType.SubInfo as StructureInfo;
				dataGridView_memberList.Rows.Add(st.MemberList.Count);

				int index = 0;
				foreach (EVVARA_MMCC_TagInfo info in st.MemberList)
				{
					// The stored member name has the form "name,offset,length", which MemberList
					// builds; only the part before the first comma goes back into the grid. For
					// example, "Speed,10,2" shows as "Speed", and a name without a comma shows whole.
					int nIndex = info.Name.IndexOf(",");
					
					dataGridView_memberList.Rows[index].Cells[0].Value = nIndex < 0 ? info.Name : info.Name.Substring(0, nIndex);
					dataGridView_memberList.Rows[index].Cells[1].Value = (BradeVel.BaseClasses.EditDriver.Def.TypeID)(int)info.Type;
					// Offset and length go in as decimal because the two spinner columns hold
					// decimal values; if reading them throws, the exception is swallowed and those
					// two cells keep what they had.
					try
					{
						dataGridView_memberList.Rows[index].Cells[2].Value = (decimal)info._DGVExtrainfo.ulOffset;
						dataGridView_memberList.Rows[index].Cells[3].Value = (decimal)info._DGVExtrainfo.usLength;
					}
					catch
					{
					}
					++index;
				}
			}
		}

		/// <summary>
		/// Read-only mode also drops the context menu and the new row, so ChangeRowCount returns
		/// early and DefaultValuesNeeded does nothing.
		/// </summary>
		protected override void SetControlReadOnly()
		{
			dataGridView_memberList.ReadOnly = true;
			dataGridView_memberList.ContextMenuStrip = null;
			dataGridView_memberList.AllowUserToAddRows = false;
		}

		protected override void SetDefaultDataTypeInfo()
		{
		}
		#endregion

		/// <summary>
		/// Takes Bottom out of the grid's anchor while the base places the information label, so
		/// the grid's height does not follow the bottom edge during that layout; the XOR toggles
		/// the flag, clearing it when it is set. The finally block restores the saved anchor even
		/// if the base throws.
		/// </summary>
		protected override void SetInfomationLabel()
		{
			AnchorStyles preGridAnchor = dataGridView_memberList.Anchor;
			try
			{
				dataGridView_memberList.Anchor = (dataGridView_memberList.Anchor ^ AnchorStyles.Bottom);
				base.SetInfomationLabel();
			}
			finally
			{
				dataGridView_memberList.Anchor = preGridAnchor;
			}
		}

		/// <summary>
		/// Builds a fresh StructureInfo with AdditionalInfo 0 and the members read through
		/// MemberList, then replaces the data type's SubInfo with it.
		/// </summary>
		protected override void GetTagDataTypeAdditionalInfo(ref TagDataType datatype)
		{
			StructureInfo subInfo = datatype.CreateSubInfo((TagDataType.TypeID)STRUCTURE_TYPE_ID) as StructureInfo;

			subInfo.AdditionalInfo = 0;
			subInfo.MemberList = MemberList;
			datatype.SubInfo = subInfo;
		}

		/// <summary>
		/// Reads the members in display order and skips the new row; SetInfo2 gives each member an
		/// order number counting from 0, so moving or sorting rows changes the saved order.
		/// </summary>
		protected override ArrayList MemberList
		{
			get
			{
				ushort iOrderNum = 0;
				ArrayList members = new ArrayList();
				
				foreach (DataGridViewRow r in dataGridView_memberList.Rows)
				{
					if (!r.IsNewRow)
					{
						// Each member starts as a fresh tag info from the tag file; an offset or
						// length cell that is empty or fails to parse leaves that field at its
						// initial value.
						EVVARA_MMCC_TagInfo info = (EVVARA_MMCC_TagInfo)TagFile.NewTagInfoHelper();

						if (r.Cells[2].Value != null)
						{
							try
							{
								info._DGVExtrainfo.ulOffset = uint.Parse(r.Cells[2].Value.ToString());
							}
							catch
							{
							}
						}
						

						if (r.Cells[3].Value != null)
						{
							try
							{
								info._DGVExtrainfo.usLength = ushort.Parse(r.Cells[3].Value.ToString());
							}
							catch
							{
							}
						}
						
						// The name is stored with offset and length appended: "Temp" with start
						// byte 5 and length 4 becomes "Temp,5,4". A row whose name cell holds no
						// string keeps the name the fresh tag info came with.
						if (r.Cells[0].Value is string)
						{   
							info.Name = r.Cells[0].Value as string;
							info.Name += ",";
							info.Name += info._DGVExtrainfo.ulOffset.ToString();
							info.Name += ",";
							info.Name += info._DGVExtrainfo.usLength.ToString();

						}

						// The combo cell holds a type id, so the cast gives the type number, and
						// TypeName takes the displayed text.
						info.Type = (uint)r.Cells[1].Value;
						
						if (r.Cells[1].FormattedValue is string)
						{
							info.TypeName = r.Cells[1].FormattedValue as string;
						}
						info.SetInfo2(iOrderNum);
						++iOrderNum ;
						members.Add(info);
					}
				}
				return members;
			}
		}

		/// <summary>
		/// Only the two structure member error codes are handled: IsValid on the StructureInfo
		/// names the invalid member, and that row is marked with the message for the code; other
		/// codes are ignored.
		/// </summary>
		public override void NotifyAddTagDataTypeError(uint errorCode, TagDataType dataType)
		{
			TagInfo errTagInfo;
			switch (errorCode)
			{
				case ERR_ST_INVALID_DATA0:		//< ST tag의 member가 invalid하면 발생.
				case ERR_ST_INVALID_DATA1:		//< ST tag의 member가 invalid하면 발생.
					if (dataType.SubInfo as StructureInfo is StructureInfo)
					{
						((StructureInfo)dataType.SubInfo).IsValid(out errTagInfo);
						ShowErrorIcon(errTagInfo, TagDef.GetErrorString(errorCode, ""));
					}
					break;
			}
		}

		/// <summary>
		/// Clears the current selection first, then marks only the first non-new row whose name
		/// equals the part of the member's stored name before the first comma.
		/// </summary>
		protected override void ShowErrorIcon(TagInfo errorMemberInfo, string errorMessage)
		{
			foreach (DataGridViewRow r in dataGridView_memberList.SelectedRows)
			{
				r.Selected = false;
			}

			foreach (DataGridViewRow r in dataGridView_memberList.Rows)
			{
				if (!r.IsNewRow && r.Cells[0].Value is string && errorMemberInfo.Name.Split(',')[0] == r.Cells[0].Value as string)
				{
					// Selecting the row raises RowStateChanged, which clears ErrorText, so the
					// error text has to be set after Selected, as it is here.
					r.Selected = true;
					dataGridView_memberList.FirstDisplayedScrollingRowIndex = r.Index;
					r.ErrorText = errorMessage;
					break;
				}
			}
		}

		/// <summary>
		/// Fills the new row when the user starts a member: the type from DefaultDatatype, and
		/// start byte and length of 1. Skipped in read-only mode or when the row does not have all
		/// four cells.
		/// </summary>
		protected override void dataGridView_memberList_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
			if (!dataGridView_memberList.ReadOnly && e.Row.Cells.Count == 4)
			{
				e.Row.Cells[1].Value = DefaultDatatype.TypeID;
				e.Row.Cells[2].Value = DRV_DEF_EVVARA_MMCC_DATATYPE_INIT_VALUE;
				e.Row.Cells[3].Value = DRV_DEF_EVVARA_MMCC_DATATYPE_INIT_VALUE;
			}
		}

		/// <summary>
		/// Returns the first entry of dataTypeList, the type listed first in the combo; the
		/// fallback is an empty DataTypeItem.
		/// </summary>
		protected override DataTypeItem DefaultDatatype
		{
			get
			{
				DataTypeItem value = null;
				if (dataTypeList != null && dataTypeList[0] != null)
				{
					value = dataTypeList[0];
				}
				else
				{
					value = new DataTypeItem();
				}
				return value;
			}
		}

		/// <summary>
		/// Any change of row state, selection included, clears the error mark that ShowErrorIcon
		/// set.
		/// </summary>
		protected override void dataGridView_memberList_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
		{
			e.Row.ErrorText = null;
		}

		/// <summary>
		/// Adding and removing rows both recheck the member limit.
		/// </summary>
		private void dataGridView_memberList_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			dataGridView_memberList_ChangeRowCount();
		}

		private void dataGridView_memberList_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			dataGridView_memberList_ChangeRowCount();
		}

		/// <summary>
		/// Locks or unlocks the new row against the member limit. While RowCount, which includes
		/// the new row, is at most DRV_DEF_EVVARA_MMCC_DGV_MAX_ROW_CNT, the new row is editable
		/// with its normal back color; above that it turns read-only and grey. Styles change only
		/// when ReadOnly actually flips.
		/// </summary>
		protected void dataGridView_memberList_ChangeRowCount()
		{
			// With no new row, NewRowIndex is -1 and indexing Rows with it would throw. Mono's grid
			// also gives -1 for a moment while it binds or is disposed.
			if (!dataGridView_memberList.AllowUserToAddRows || dataGridView_memberList.NewRowIndex < 0)
			{
				return;
			}

			DataGridViewRow newRow = dataGridView_memberList.Rows[dataGridView_memberList.NewRowIndex];

			if (dataGridView_memberList.RowCount <= DRV_DEF_EVVARA_MMCC_DGV_MAX_ROW_CNT)
			{
				if (newRow.ReadOnly)
				{
					newRow.ReadOnly = false;
					foreach (DataGridViewCell cell in newRow.Cells)
					{
						cell.Style.BackColor = newRow.DefaultCellStyle.BackColor;
					}
				}
			}
			else
			{
				if (!newRow.ReadOnly)
				{
					newRow.ReadOnly = true;
					foreach (DataGridViewCell cell in newRow.Cells)
					{
						cell.Style.BackColor = SystemColors.Control;
					}
				}
			}
		}

		/// <summary>
		/// Add is enabled only with exactly one row selected and fewer than
		/// DRV_DEF_EVVARA_MMCC_DGV_MAX_ROW_CNT rows, counting the new row; the other items are left
		/// as they are.
		/// </summary>
		protected void contextMenuStrip_memberList_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool canAdd = false;
			if (dataGridView_memberList.SelectedRows.Count == 1 && dataGridView_memberList.RowCount < DRV_DEF_EVVARA_MMCC_DGV_MAX_ROW_CNT)
			{
				canAdd = true;
			}
			toolStripMenuItem_add_member.Enabled = canAdd;
		}

		/// <summary>
		/// Inserts a blank member above the first entry of SelectedRows, with the default type and
		/// a start byte and length of 1; the insert raises RowsAdded, which rechecks the limit.
		/// </summary>
		protected override void toolStripMenuItem_add_member_Click(object sender, EventArgs e)
		{
			if (dataGridView_memberList.SelectedRows.Count > 0)
			{
				object[] objArr = new object[] { string.Empty, DefaultDatatype.TypeID, DRV_DEF_EVVARA_MMCC_DATATYPE_INIT_VALUE, DRV_DEF_EVVARA_MMCC_DATATYPE_INIT_VALUE };
				dataGridView_memberList.Rows.Insert(dataGridView_memberList.SelectedRows[0].Index, objArr);
			}
		}

		/// <summary>
		/// Removes every selected row except the new row.
		/// </summary>
		protected override void toolStripMenuItem_delete_member_Click(object sender, EventArgs e)
		{
			if (dataGridView_memberList.SelectedRows.Count > 0)
			{
				foreach (DataGridViewRow r in dataGridView_memberList.SelectedRows)
				{
					if (!r.IsNewRow)
					{
						dataGridView_memberList.Rows.Remove(r);
					}
				}
			}
		}

		/// <summary>
		/// The swaps move cell values and Selected flags, not row objects, so the selection travels
		/// with the data. Example: rows 2 and 3 selected, row 1 not. Row 2 swaps with 1, then row 3
		/// finds row 2 unselected and swaps with it, leaving rows 1 and 2 selected. A block that
		/// starts at row 0 stays where it is.
		/// </summary>
		protected void toolStripMenuItem_move_up_Click(object sender, EventArgs e)
		{
			if (dataGridView_memberList.SelectedRows.Count > 0)
			{
				// 선택된 row들을 정렬했기 때문에 PreRow는 전체 단계를 통해 선택되지 않은 Row 개체임이 보장된다.
				foreach (DataGridViewRow r in GetSortedRows(dataGridView_memberList.SelectedRows))
				{
					if (!r.IsNewRow && r.Index > 0 && !dataGridView_memberList.Rows[r.Index - 1].Selected)
					{
						SwapdataGridViewRow(r.Index, r.Index - 1);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors move up in descending index order, so the bottom-most selected row moves first
		/// and the rows above it follow into the slots it frees; the new row is never swapped,
		/// since SwapdataGridViewRow refuses it.
		/// </summary>
		protected void toolStripMenuItem_move_down_Click(object sender, EventArgs e)
		{
			if (dataGridView_memberList.SelectedRows.Count > 0)
			{
				// 선택된 row들을 역으로 정렬했기 때문에 NextRow는 전체 단계를 통해 선택되지 않은 Row 개체임이 보장된다.
				foreach (DataGridViewRow r in GetReverseSortedRows(dataGridView_memberList.SelectedRows))
				{
					if (!r.IsNewRow && r.Index < dataGridView_memberList.Rows.Count && !dataGridView_memberList.Rows[r.Index + 1].Selected)
					{
						SwapdataGridViewRow(r.Index, r.Index + 1);
					}
				}
			}
		}

		protected override List<DataGridViewRow> GetSortedRows(DataGridViewSelectedRowCollection selectedRows)
		{
			return SortSelectedRows(selectedRows, false);
		}

		protected override List<DataGridViewRow> GetReverseSortedRows(DataGridViewSelectedRowCollection selectedRows)
		{
			return SortSelectedRows(selectedRows, true);
		}

		/// <summary>
		/// SelectedRows need not be in index order, so a SortedList keyed by row index maps back to
		/// each row's position in the collection, and its Values come out by ascending index;
		/// reverse gives descending order. A null collection gives an empty list.
		/// </summary>
		protected virtual List<DataGridViewRow> SortSelectedRows(DataGridViewSelectedRowCollection selectedRows, bool reverse)
		{
			List<DataGridViewRow> members = new List<DataGridViewRow>();
			if (selectedRows != null)
			{
				SortedList sortedRowDic = new SortedList(selectedRows.Count);
				int i = 0;
				foreach (DataGridViewRow r in selectedRows)
				{
					sortedRowDic.Add(r.Index, i);
					++i;
				}

				foreach (int idx in sortedRowDic.Values)
				{
					members.Add(selectedRows[idx]);
				}

				if (reverse)
				{
					members.Reverse();
				}
			}
			return members;
		}

		/// <summary>
		/// Exchanges the two rows' contents cell by cell by column position, then their Selected
		/// flags; nothing changes if either row is the new row.
		/// </summary>
		protected override void SwapdataGridViewRow(int source, int destination)
		{
			int i = 0;
			DataGridViewRow sourceRow = dataGridView_memberList.Rows[source];
			DataGridViewRow destinationRow = dataGridView_memberList.Rows[destination];

			if (sourceRow != null && destinationRow != null && !sourceRow.IsNewRow && !destinationRow.IsNewRow)
			{
				object temp;
				foreach (DataGridViewCell cell in sourceRow.Cells)
				{
					temp = cell.Value;
					cell.Value = destinationRow.Cells[i].Value;
					destinationRow.Cells[i].Value = temp;
					++i;
				}
				bool tempSelected = sourceRow.Selected;
				sourceRow.Selected = destinationRow.Selected;
				destinationRow.Selected = tempSelected;
			}
		}

		#region Public Member			

		/// <summary>
		/// Setting the property reapplies the sort mode to every column at once.
		/// </summary>
		public override bool EnableSort
		{
			get { return _EnableSort; }
			set 
			{ 
				_EnableSort = value;
				InitializeGridSortMode();
			}
		}

        /// <summary>
        /// Checks only edits to the length column. The row's data type cell text goes through
        /// GetDataTypeID with BitBool true, and the typed text is parsed, with 0 kept on a parse
        /// failure. ValidateStRow then decides, and may show its own warning box.
        /// </summary>
        private void dataGridView_memberList_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;

            String strDataType = grid[DRV_DEF_EVVARA_MMCC_DATATYPE_CLM_IDX, e.RowIndex].Value.ToString();
            byte ucDataTypeID = GetDataTypeID(strDataType, true);

            ushort usLenght = 0;
            bool bValidateReturn = false;
            if (grid.Columns[e.ColumnIndex].Name == "ColumnLength")
            {
                try
                {
                    usLenght = ushort.Parse(e.FormattedValue.ToString());
                }
                catch
                {

                }
                bValidateReturn = ValidateStRow(ucDataTypeID, usLenght);
                // A typed length that the type does not allow keeps the cell in edit until it is
                // mended or the edit is cancelled.
                e.Cancel = !bValidateReturn && grid.IsCurrentCellInEditMode;
            }
        }

        /// <summary>
        /// When a data type cell changes, looks up its display name among the tag file's data types
        /// and copies the first match's LeafCount into the length cell; for example, a type with
        /// leaf count 8 sets the length to 8. With no match the length stays, and header changes
        /// (row -1) are ignored.
        /// </summary>
        private void dataGridView_memberList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            DataGridView grid = (DataGridView)sender;
            if (grid.Columns[e.ColumnIndex].Name == "ColumnDatatype")
            {
                String strDataTypeName = grid[DRV_DEF_EVVARA_MMCC_DATATYPE_CLM_IDX, e.RowIndex].FormattedValue.ToString();
                int i = 0;
                for (i = 0; i < this.TagFile.DataTypes.Count; i++)
                {
                    EVVARA_MMCC_TagDataType dataType = (EVVARA_MMCC_TagDataType)this.TagFile.DataTypes[i];
                    if (strDataTypeName.CompareTo(dataType.Name) == 0)
                    {
                        grid[DRV_DEF_EVVARA_MMCC_LENGTH_CLM_IDX, e.RowIndex].Value = dataType.LeafCount;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a type name to its number by the table below, with 0 for any other name; BOOL_BIT
        /// gives 1, the BOOL1 number, when BitBool is true, and 2, the BOOL8 number, otherwise.
        /// </summary>
        public byte GetDataTypeID(String strDataType, bool BitBool)
        {
            switch (strDataType)
            {
                case "BOOL_BIT":
                    if (BitBool)
                        return 1;
                    return 2;
                case "BOOL1":
                    return 1;
                case "BOOL8":
                    return 2;
                case "BYTE":
                    return 4;
                case "SINT":
                    return 5;
                case "USINT":
                    return 6;
                case "WORD":
                    return 8;
                case "INT":
                    return 9;
                case "UINT":
                    return 10;
                case "DWORD":
                    return 12;
                case "DINT":
                    return 13;
                case "UDINT":
                    return 14;
                case "REAL":
                    return 15;
                case "TIME":
                    return 16;
                case "TOD":
                    return 17;
                case "DATE":
                    return 18;
                case "DT":
                    return 20;
                case "LREAL":
                    return 21;
                case "LINT":
                    return 22;
                case "ULINT":
                    return 23;
                case "LTIME":
                    return 24;
                case "LWORD":
                    return 25;
            }
            return 0;
        }

        /// <summary>
        /// Returns whether a length fits the type number. Type 1 allows only 1; 8 allows 1 or 2; 9
        /// and 10 allow 1, 2 or 4; 15 to 18 need 4; 20 needs 8; any unlisted number, including 0,
        /// allows up to 512. The group from 2 to 25 is refused without a message. Other refusals
        /// show a warning built from the formatted resource string plus the remaining allowed
        /// values; for example, INT maps to 9, so length 3 names 1, 2 and 4.
        /// </summary>
        public bool ValidateStRow(byte ucDataTypeID, ushort usLength)
        {
            string errorMsg = null;

            switch (ucDataTypeID)
            {
                case 1:
                    {
                        //Bool
                        if (usLength != 1)
                        {
                            errorMsg = string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_VALUE"), 1);
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    }
                case 8:
                    {
                        //WORD
                        if (usLength != 1 && usLength != 2)
                        {
                            errorMsg = string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_VALUE"), 1) + ", " + 2;
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    }
                case 9:
                case 10:
                    {
                        //INT/UINT
                        if (usLength != 1 && usLength != 2 && usLength != 4)
                        {
                            errorMsg = string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_VALUE"), 1) + ", " + 2 + ", " + 4;
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    }
                case 15://REAL
                case 16://TIME
                case 17://TOD
                case 18://DATE			
                    {
                        //Time, Date, TOD
                        if (usLength != 4)
                        {
                            errorMsg = string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_VALUE"), 4);
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    }			
                case 20:
                    {
                        //DT
                        if (usLength != 8 )
                        {
                            errorMsg = string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_VALUE"), 8);
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    }			
                case 2://BOOL8
                case 4://BYTE
                case 5://SINT
                case 6://USINT
                case 12://DWORD
                case 13://DINT
                case 14://UDINT
                case 21://LREAL
                case 22://LINT
                case 23://ULINT
                case 24://LTIME
                case 25://LWORD
                    {
                        return false;
                    }
                default:
                    {
                        if (usLength > 512)
                        {
                            errorMsg = string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_VALUE"), 1) + "-" + 512;
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    }
            }

            MessageBox.Show(errorMsg,
                EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_TITLE_VALUE_WARN"),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Numbers each row from 1 in its header, right aligned; row index 0 shows "1".
        /// </summary>
        private void dataGridView_memberList_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Get a reference to the current DataGridView.
            DataGridView grid = (DataGridView)sender;

            // Only draw the row numbers if the row headers are visible.
            if (grid.RowHeadersVisible)
            {
                // Create a Rectangle for the row header, using the current row's boundary, and dimensions specified in the current DataGridView.          
                Rectangle rowNumberRectangle = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, grid.RowHeadersWidth, e.RowBounds.Height);
                // Shrink the rectangle by 2 on every side to leave some padding.
                rowNumberRectangle.Inflate(-2, -2);
                // Draw the row number.
                TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), e.InheritedRowStyle.Font, rowNumberRectangle, e.InheritedRowStyle.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// When the user leaves the new row, its pending cell edit is cancelled, so a half-typed
        /// value there is not kept.
        /// </summary>
        private void dataGridView_memberList_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            if (grid.CurrentRow.IsNewRow)
            {
                grid.CancelEdit();
            }
        }

		/// <summary>
		/// Column positions 0 to 3 in the order InitializeComponent adds the columns, with
		/// Undefined as -1 and Count as 4; elsewhere the cells are indexed by plain numbers.
		/// </summary>
		private enum ColumnIndex
		{
			Undefined = -1,
			MemberName,
			DataType,
			DGVStartByte,
			DGVByteLength,
			Count
		}
		#endregion
	}
}
