// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes
{
	/// <summary>
	/// Editor for structure types. The member grid and its handlers are the driver's; this base
	/// only offers the hooks it overrides and builds the StructureInfo from MemberList.
	/// </summary>
	public class StructureDataTypeControl : BaseDataTypeControl
	{
		private bool _enableSort = true;

		public StructureDataTypeControl(EditDataTypeControl parent)
			: base(parent)
		{
			_MyTypeID = (uint)TagDataType.TypeID.Structure;
			Name = "StructureDataTypeControl";
			Size = new Size(376, 200);
		}

		/// <summary>A member grid added by the driver shows member types by name.</summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			DataGridView grid = e.Control as DataGridView;
			if (grid != null)
			{
				grid.CellFormatting += new DataGridViewCellFormattingEventHandler(MemberTypeCellFormatting);
				// Rows inherit this font; Mono leaves it empty otherwise, and row painting fails.
				grid.DefaultCellStyle.Font = grid.Font;
				grid.RowTemplate.DefaultCellStyle.Font = grid.Font;
				grid.CellBeginEdit += new DataGridViewCellCancelEventHandler(NewRowBeginEdit);
			}
		}

		// Typing into the grid's new row makes a member row with the driver's defaults and edits
		// that one (Mono's grid does not turn its new row into a row by itself).
		private void NewRowBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			if (e.RowIndex < 0 || e.RowIndex != grid.NewRowIndex)
			{
				return;
			}
			e.Cancel = true;
			int column = e.ColumnIndex;
			BeginInvoke((MethodInvoker)delegate
			{
				int row = grid.Rows.Add();
				dataGridView_memberList_DefaultValuesNeeded(grid, new DataGridViewRowEventArgs(grid.Rows[row]));
				grid.CurrentCell = grid[column, row];
				grid.BeginEdit(true);
			});
		}

		// A combo cell holding a type number is shown with the name of its list entry
		// (also for numbers that are not named members of the enum, e.g. a tag file's own types).
		private void MemberTypeCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			if (e.ColumnIndex < 0 || !(e.Value is BradeVel.BaseClasses.EditDriver.Def.TypeID))
			{
				return;
			}
			DataGridViewComboBoxColumn column = grid.Columns[e.ColumnIndex] as DataGridViewComboBoxColumn;
			IEnumerable items = column == null ? null : (column.DataSource as IEnumerable ?? column.Items);
			if (items == null)
			{
				return;
			}
			foreach (object o in items)
			{
				DataTypeItem item = o as DataTypeItem;
				if (item != null && item.TypeID.Equals(e.Value))
				{
					e.Value = item.TypeName;
					e.FormattingApplied = true;
					return;
				}
			}
		}

		protected override void InitializeControls()
		{
			InitializeGridColumns();
			InitializeGridSortMode();
			InitializeContextMenuStrip();
		}

		protected virtual void InitializeGridColumns()
		{
		}

		/// <summary>Makes a combo column's drop-down as wide as its longest entry.</summary>
		protected virtual void ExpandWidthList(DataGridViewComboBoxColumn ctrl)
		{
			int width = ctrl.Width;
			foreach (object item in ctrl.Items)
			{
				width = Math.Max(width, TextRenderer.MeasureText(Convert.ToString(item), Font).Width);
			}
			ctrl.DropDownWidth = width;
		}

		protected virtual void InitializeGridSortMode()
		{
		}

		protected virtual void InitializeContextMenuStrip()
		{
		}

		/// <summary>The members as edited (TagInfo made by the tag file).</summary>
		protected virtual ArrayList MemberList
		{
			get { return new ArrayList(); }
		}

		protected virtual void ShowErrorIcon(TagInfo errorMemberInfo, string errorMessage)
		{
		}

		protected virtual void dataGridView_memberList_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
		}

		/// <summary>The member type a new row starts with.</summary>
		protected virtual DataTypeItem DefaultDatatype
		{
			get { return new DataTypeItem(); }
		}

		protected virtual void dataGridView_memberList_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
		{
		}

		protected virtual void toolStripMenuItem_add_member_Click(object sender, EventArgs e)
		{
		}

		protected virtual void toolStripMenuItem_delete_member_Click(object sender, EventArgs e)
		{
		}

		/// <summary>The selected rows in ascending row order.</summary>
		protected virtual List<DataGridViewRow> GetSortedRows(DataGridViewSelectedRowCollection rows)
		{
			List<DataGridViewRow> list = new List<DataGridViewRow>();
			foreach (DataGridViewRow r in rows)
			{
				list.Add(r);
			}
			list.Sort((a, b) => a.Index.CompareTo(b.Index));
			return list;
		}

		/// <summary>The selected rows in descending row order.</summary>
		protected virtual List<DataGridViewRow> GetReverseSortedRows(DataGridViewSelectedRowCollection rows)
		{
			List<DataGridViewRow> list = GetSortedRows(rows);
			list.Reverse();
			return list;
		}

		protected virtual void SwapdataGridViewRow(int source, int destination)
		{
		}

		public virtual bool EnableSort
		{
			get { return _enableSort; }
			set { _enableSort = value; }
		}

		protected override void GetTagDataTypeAdditionalInfo(ref TagDataType datatype)
		{
			StructureInfo info = datatype.CreateSubInfo(TagDataType.TypeID.Structure) as StructureInfo;
			if (info != null)
			{
				info.MemberList = MemberList;
				datatype.SubInfo = info;
			}
		}
	}
}
