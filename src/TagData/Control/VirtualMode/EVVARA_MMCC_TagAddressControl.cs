/*
 * Builds the address tree for a tag, expanding each array dimension into leaf nodes that show a
 * name, a type and an optional address. Array elements of a user-defined type are expanded into
 * their members. Each node is greyed out when the table EVVARA_MMCC_DataTypeInfo says its data
 * type is not allowed for the control's Group. In the bit-device group, nodes get a deferred
 * per-bit expansion through SetBitItem.
 */
namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control.VirtualMode
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;
	using System.Reflection;

	using BradeVel.BaseClasses.EditDriver.TagData;
	using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;
	using TREE_LIST_VIEW_ITEM = BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode.TreeListViewItem;


	public class EVVARA_MMCC_TagAddressControl : TagAddressControl
	{
		/// <summary>
		/// Created in InitializeComponent and released in Dispose.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Indexed directly by data type number. Its 41 entries match the DataType bound in
		/// EVVARA_MMCC_CheckDevice, so an entry appended past index 40 is never read.
		/// </summary>
		protected readonly DeviceInfo[] EVVARA_MMCC_DataTypeInfo = new DeviceInfo[]{
			new DeviceInfo(false,false,false,false,false,0),	// pdbINet
			new DeviceInfo(false,true ,false,false,false,0),	// pdbIB
			new DeviceInfo(false,false,false,false,false,0),	// pdbQB
			new DeviceInfo(false,false,false,false,false,0),	// pdbMB
			new DeviceInfo(false,false,true ,false,false,8),	// pdbINetB
			new DeviceInfo(false,false,true ,false,false,8),	// pdbIB
			new DeviceInfo(false,false,true ,false,false,8),	// pdbQB
			new DeviceInfo(false,false,false,false,false,0),	// pdbMBtr
			new DeviceInfo(false,false,true ,true ,false,16),	// pdbINetW
			new DeviceInfo(false,false,true ,true ,false,16),	// pdbIW
			new DeviceInfo(false,false,true ,true ,false,16),	// pdbQW
			new DeviceInfo(false,false,false,false,false,0),	// pdbMW
			new DeviceInfo(false,false,true ,false,false,32),	// pdbINetD
			new DeviceInfo(false,false,true ,false,false,32),	// pdbID
			new DeviceInfo(false,false,true ,false,false,32),	// pdbQD
			new DeviceInfo(false,false,true ,false,false,0),	// pdbMF
			new DeviceInfo(false,false,true ,false,false,0),	// pdbMFP
			new DeviceInfo(false,false,true ,false,false,0),	// pdbMFR	
			new DeviceInfo(false,false,true ,false,false,0),	// pdbMFD	
			new DeviceInfo(false,false,false,false,false,0),	// pdbT
			new DeviceInfo(false,false,true ,false,false,0),	// pdbTV
			new DeviceInfo(false,false,true ,false,false,0),	// pdbTQ
			new DeviceInfo(false,false,true ,false,false,64),	// pdbTCTQ
			new DeviceInfo(false,false,true ,false,false,64),	// pdbTCTQC
			new DeviceInfo(false,false,true ,false,false,0),	// pdbTF
			new DeviceInfo(false,false,true ,false,false,64),	// pdbTP
			new DeviceInfo(false,false,false,false,false,0),	// pdbC
			new DeviceInfo(false,false,true ,false,false,0),	// pdbCV
			new DeviceInfo(false,false,true ,false,false,0),	// pdbCQ
			new DeviceInfo(false,false,true ,false,false,0),	// pdbCF
			new DeviceInfo(false,false,true ,false,false,0),	// pdbCN
			new DeviceInfo(false,false,true ,false,false,0),	// pdbL
			new DeviceInfo(false,false,false,false,false,0),	// pdbW
			new DeviceInfo(false,false,false,false,false,0),	// pdbF
			new DeviceInfo(false,false,false,false,false,0),	// pdbD
/* モジュール接続ユニットに関する機器情報 */
			new DeviceInfo(false,false,false,false,false,0),	// pdbINET
			new DeviceInfo(false,false,false,false,false,0),	// pdbIN
			new DeviceInfo(false,false,false,false,false,0),	// pdbOUT
/* モジュール公開データ構造用 */
			new DeviceInfo(false,false,false,false,true ,0),	// pdbSTRUCT
		
/*以下、未定擬似シンボル*/
			new DeviceInfo(false,false,false,false,false,0),	// pdbNONE
			new DeviceInfo(false,false,false,false,false,0),	// pdbUNDEF
		};


		public EVVARA_MMCC_TagAddressControl(uint DriverID)
			: base(DriverID)
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Walks one dimension per call. EachCurrentNum acts like an odometer of current indices
		/// shared by every level; it should start at each LowerBound. Example: for [0..1][0..2],
		/// the inner level emits [0,0], [0,1] and [0,2], then wraps back to 0, and the outer level
		/// moves to 1.
		/// </summary>
		protected override bool SetTreeListViewNodeArrayDimension(TagInfo StartTagInfo,int CurrentDimensionPos, ArrayInfo DataArrayInfo,
																   TREE_LIST_VIEW_ITEM ParentNode, int[] EachCurrentNum,
																   uint AddressOffsetTop, uint State, ref bool OverLimit)
		{
			ArrayInfo.DimensionInfo DimensionInf = (ArrayInfo.DimensionInfo)DataArrayInfo.DimensionList[CurrentDimensionPos];
			int NextDimensionPos = CurrentDimensionPos + 1;
			uint AddressOffset = 0;
			uint RealDataType = 0;
			// If the base type cannot be resolved, no nodes are added.
			if (!this.GetBaseTypeForPointerAlias(DataArrayInfo.BaseType, ref RealDataType))
			{
				return false;
			}

			for (long TagNumber = DimensionInf.LowerBound; TagNumber <= (long)DimensionInf.UpperBound; TagNumber++)
			{
				// OverLimit is shared through every level of recursion, so one leaf failing to add
				// stops all levels. The nested call's return value is not used; this flag carries
				// the stop.
				if (OverLimit)
				{
					return false;
				}

				if (NextDimensionPos < DataArrayInfo.DimensionList.Count)
				{
					SetTreeListViewNodeArrayDimension(StartTagInfo, NextDimensionPos, DataArrayInfo, ParentNode, EachCurrentNum, AddressOffsetTop, State, ref OverLimit);
				}
				else
				{
					// Leaves are only reached at the last dimension, where the full index set in
					// EachCurrentNum gives the element's offset.
					AddressOffset = UpdateAddressOffsetArrayDimension(AddressOffsetTop, DataArrayInfo, EachCurrentNum);

					TREE_LIST_VIEW_ITEM TreeViewItem;
					//項目名
					string[] Items = new string[GetTreeListViewColumnCount()];
					Items[0] = this.GetStringArrayDimension(CurrentDimensionPos, EachCurrentNum);
					//データタイプ
					Items[1] = this.GetTagTypeString(DataArrayInfo.BaseType);
					//アドレス
					if (this.GetTreeListViewAddressDisp())
					{
						Items[2] = this.GetAddressStringArrayDimension(StartTagInfo, AddressOffset, DataArrayInfo);
					}

					// A failed add is treated as the node limit being reached.
					if (!this.SetItem(RealDataType, Items, ParentNode, out TreeViewItem))
					{
						OverLimit = true;
						return false;
					}

					if( TagFileObj.IsUserDefinedDataType(DataArrayInfo.BaseType) )
					{
						// User-defined types are numbered from 41, so BaseType 43 maps to
						// DataTypes[2]. Their members are added below the element with bit value 2
						// set in State.
						int StructIndex = (int)DataArrayInfo.BaseType - 41;
						TagDataType tdt = (TagDataType)((ArrayList)TagFileObj.DataTypes)[StructIndex];

						this.SetTreeListViewNodeItemsBranch(
							StartTagInfo, tdt, TreeViewItem, AddressOffset, State | 2);					
					}
				}

				// Advancing past UpperBound wraps this counter to LowerBound, ready for the outer
				// dimension's next pass.
				EachCurrentNum[CurrentDimensionPos]++;
				if (DimensionInf.UpperBound < EachCurrentNum[CurrentDimensionPos])
				{
					EachCurrentNum[CurrentDimensionPos] = DimensionInf.LowerBound;
				}
			}

			return true;
		}

		/// <summary>
		/// Splits the view width equally, takes 30 from each column with a minimum of 150, and
		/// gives the 30 back to column 2. Example: width 900 with 3 columns gives 300 − 30 = 270
		/// for columns 0 and 1, and 300 for column 2. With one column, 150 − 30 is clamped back up
		/// to 150.
		/// </summary>
		protected override void InitializeTreeListView()
		{
			base.InitializeTreeListView();

			int SetWidth = 150;
			if (TreeListViewObj.Columns.Count > 1)
			{
				SetWidth = TreeListViewObj.Width / TreeListViewObj.Columns.Count;
			}

			//Columnの幅を調整
			SetWidth = SetWidth - 30;
			if (150 > SetWidth)
			{
				SetWidth = 150;
			}
			foreach (ColumnHeader ch in TreeListViewObj.Columns)
			{
				if (ch.Index == 2)
				{
					ch.Width = SetWidth + 30;
				}
				else
				{
					ch.Width = SetWidth;
				}
			}

			TreeListViewObj.UpdateView();
		}

		/// <summary>
		/// Reads the header text from the TagDataString resources in this assembly, creating a new
		/// ResourceManager on each call.
		/// </summary>
		protected override string GetTreeListViewTagNameColumnName()
		{
			ResourceManager resManager = new ResourceManager("BradeVel.Drivers.EVVARA_MMCC.TagData.TagDataString", Assembly.GetExecutingAssembly());
			return resManager.GetString("TAG_ADDRESS_COLUMN_LABEL");
		}

		/// <summary>
		/// Adds the node, greys it out as needed, then in the bit-device group attaches a deferred
		/// expansion of GetLeafBitCount children for types whose Bit flag is set. User types (41
		/// and up) fail the check, so they get no bit expansion.
		/// </summary>
		protected override bool SetItem(uint TagType, string[] Item, TREE_LIST_VIEW_ITEM ParentNode, out TREE_LIST_VIEW_ITEM ChildNode)
		{
			if (!this.AddNode(Item, ParentNode, out ChildNode))
			{
				return false;
			}
			this.GrayOutItem(TagType, ChildNode);
			if( "guibitdevice" == this.Group && EVVARA_MMCC_CheckDevice(TagType, 1))
			{
				int cnt = GetLeafBitCount( TagType );
				if( 0 < cnt )
				{
					ChildNode.SetExpandMemberInfo( cnt,  new TreeListViewItem.DelegateExpandMember( this.SetBitItem ));
				}
			}
			return true;
		}

		protected override void GrayOutItem(uint TagType, TREE_LIST_VIEW_ITEM CurrentNode)
		{
			// User types are checked by their underlying Type, since EVVARA_MMCC_CheckDevice
			// rejects numbers from 41 up.
			if (TagFileObj.IsUserDefinedDataType(TagType))
			{
				int StructIndex = (int)TagType - 41;
				TagDataType tdt = (TagDataType)((ArrayList)TagFileObj.DataTypes)[StructIndex];
				TagType = tdt.Type;
			}
			// Array and structure types are never greyed.
			if (TagType == (uint)TagDataType.TypeID.Array || TagType == (uint)TagDataType.TypeID.Structure)
			{
				return;
			}

			// An unknown group leaves kind 0, which tests the Using flag.
			int kind = 0;
			switch (this.Group)
			{
				case "guibitdevice":
					kind = 1;
					break;
				case "guiworddevice":
					kind = 2;
					break;
				case "guidsystemdevice":
					kind = 3;
					break;
				case "guistructuredevice":
					kind = 4;
					break;
			}

			if (!this.EVVARA_MMCC_CheckDevice(TagType, kind))
			{
				CurrentNode.ForeColor = GetGrayOutColor();
			}
		}

		/// <summary>
		/// Returns the flag chosen by Kind (0 Using, 1 Bit, 2 Word, 3 System, 4 Structure) for the
		/// type's table entry. A negative Kind falls to default and returns false.
		/// </summary>
		public bool EVVARA_MMCC_CheckDevice(uint DataType, int Kind)
		{
			if (41 <= DataType || 5 <= Kind)
			{
				return false;
			}
			switch (Kind)
			{
				case 0:
					return EVVARA_MMCC_DataTypeInfo[DataType].Using;
				case 1:
					return EVVARA_MMCC_DataTypeInfo[DataType].Bit;
				case 2:
					return EVVARA_MMCC_DataTypeInfo[DataType].Word;
				case 3:
					return EVVARA_MMCC_DataTypeInfo[DataType].System;
				case 4:
					return EVVARA_MMCC_DataTypeInfo[DataType].Structure;
				default:
					return false;
			}
		}
	}
}
