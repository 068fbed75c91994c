/*
 * Lets the user create and edit communication profiles through a dialog and lists them. Beside the
 * profiles it keeps, per PLC code, a binary block of structure-member data in memStream_extrainfo.
 * LoadExtraTagFile fills that stream from the driver's ExtraTagManager and SaveExtraTagFile writes
 * it back. In between, creating a profile appends a block, and editing reads the profile's block
 * into a copy before the dialog and rewrites it afterwards. Removing unused profiles saves the
 * stream, calls the driver property's delete routine and reloads. The stream holds a 70-byte
 * header (total length, format version, block count, 32 size slots), then the blocks in slot
 * order, each starting with its profile's Model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.BaseClasses.EditDriverInterface;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

using Misc;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Form;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control;
using System.IO;

namespace BradeVel.Drivers.EVVARA_MMCC
{
    public partial class EVVARA_MMCC_SelectTagControl
        : SelectTagControl
    {
        public delegate void TagDialogClosedDelegate(object sender, EventArgs e);

        /// <summary>
        /// ドライバ側での制限チェック
        /// </summary>
        private DelegateCanEditTagData EVVARA_MMCC_CanEditTagData = null;
        #region プロトコルバージョンを追加　20151110

        /// <summary>
        /// Bytes 0 to 3 of the extra data hold the whole stream's length, low byte first, as both
        /// save methods write it.
        /// </summary>
        public const int EVVARA_MMCC_TOTAL_SIZE_OFFSET = 0;//‗エクストラタグ
        /// <summary>
        /// The block count sits at byte 5, after the 4 length bytes and the format version byte
        /// that the new-file save writes at byte 4.
        /// </summary>
        public const int EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET = EVVARA_MMCC_TOTAL_SIZE_OFFSET + 1 + 4;//‗エクストラタグ
        public const byte EVVARA_MMCC_COLUMN_CNT = 4;//DGV列数
        public const byte EVVARA_MMCC_EXT_FILE_MAX = 32;
        /// <summary>
        /// Written at byte 4 when the first block creates the header.
        /// </summary>
        public const byte EVVARA_MMCC_EXT_FILE_FORMAT_VER = 1;
        public const byte EVVARA_MMCC_CLM_NAME_DATATYPE = 2;
        public const byte EVVARA_MMCC_DPC_INDEX = 1;
        /// <summary>
        /// Block count stored when the header is first created; the new-file save raises it to 1
        /// straight after.
        /// </summary>
        public const byte EVVARA_MMCC_NUM_OF_INIT_TAGFILE = 0;
        /// <summary>
        /// Block size slots start at byte 6, two bytes per block written low byte first, slot i
        /// belonging to the i-th block.
        /// </summary>
        public const byte EVVARA_MMCC_TAG_FILE_SIZE_OFFSET = EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET + 1;//‗エクストラタグ
        /// <summary>
        /// The first block begins after the 32 slots: 6 + 32 * 2 = 70. Blocks follow one another
        /// with no gaps, so block n starts at 70 plus the sizes in slots 0 to n - 1.
        /// </summary>
        public const UInt16 EVVARA_MMCC_FIRST_TAGFILE_OFFSET = EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + EVVARA_MMCC_EXT_FILE_MAX * 2;//‗エクストラタグ
        /// <summary>
        /// The edit save and load reject a found block when its Model ANDed with this value is
        /// greater than 1.
        /// </summary>
        public const UInt16 EVVARA_MMCC_TAG_NUMBER_MASK = 0xE07F;
        public const UInt16 EVVARA_MMCC_NUM_OF_COMMAND_OFFSET = 2;
        public const UInt16 EVVARA_MMCC_NUM_OF_COMMAND_LEN_OFFSET = 4;
        /// <summary>
        /// Helper instance used for the 16- and 32-bit reads from the extra data and for deleting a
        /// profile's block.
        /// </summary>
        DriverProperty EVVARA_MMCC_dp = new DriverProperty();

        #endregion

        #region
        /// <summary>
        /// Extra Tag File
        /// </summary>
        public MemoryStream memStream_extrainfo = new MemoryStream();

        #endregion
        /// <summary>
        /// memStream_extrainfo starts empty until LoadExtraTagFile fills it.
        /// </summary>
        public EVVARA_MMCC_SelectTagControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// メインのタグ情報一覧を作成します
        /// </summary>
        /// <returns>作成したタグ情報一覧</returns>
        protected override TagMainInfoControl NewTagMainListContol()
        {
            return new EVVARA_MMCC_TagMainInfoControl();
        }

        /// <summary>
        /// メインのタグ情報編集フォームのインスタンスを生成します。
        /// </summary>
        /// <returns>タグ情報編集フォームのインスタンス</returns>
        protected override TagMainInfoForm NewTagMainInfoForm()
        {
            // NewClick and EditClick both open the dialog through this factory and dispose it when
            // the dialog closes.
            return new EVVARA_MMCC_TagMainInfoForm();
        }

        /// <summary>
        /// 新規ボタンクリックイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント発生時の状況</param>
        protected override void NewClick(object sender, EventArgs e)
        {
            // Listeners of _NewClicked run before the new profile exists.
            if (_NewClicked != null)
            {
                _NewClicked(sender, e);
            }

            // The profile stays outside the driver's collection unless the dialog ends with OK and
            // SetTagFile accepts it.
            TagFile tagFile = _DrvTagData.NewTagFileHelper();
            tagFile.Model = this._NewModel;
            // Gets the first free CommunicationProfileNN name; this is an empty string when every
            // number up to _MaxTagCount is taken.
            tagFile.Name = this.CreateNewTagDataName();

            using (TagMainInfoForm tagInfoForm = NewTagMainInfoForm())
            {
                tagInfoForm.Initialize(this._DrvProp, this._DrvTagData, tagFile);
                if (tagInfoForm.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    // Stored first, so when SetTagFile refuses, nothing is appended to the extra
                    // data and the list is unchanged.
                    if (_DrvTagData.SetTagFile(tagFile) == false)
                    {
                        return;
                    }
                    // Appends the new profile's structure-member block to memStream_extrainfo; the
                    // stream reaches storage only through SaveExtraTagFile.
                    this.SaveExtraRowMemberToExtraFileforNewFile(tagFile);
                    this._SelectedTagDataList.Items.Add(tagFile.Name);
                    this._SelectedTagDataList.Enabled = true;
                    this._EditButton.Enabled = true;
                    this._SelectedTagDataList.SelectedItem = tagFile.Name;
                    this.TagDataChageStatus.AddNewAddedData(tagFile.Model);
                    
                    //外部からプロファイルが削除された後の編集ではDriverの中でのMaxTagCount文の上限チャックが
                    //効かないのでMaxTagCount文格納できなくする 20151025
                    if (this._MaxTagCount <= _DrvTagData.TagFiles.Count )
                    {
                        this._NewButton.Enabled = false;
                    }

                  //20160628　幅拡張処理追加
                    this.ExpandWidth();
                }
            }
        }

        /// <summary>
        /// 編集ボタンが押されたら選択中のタグセットの編集画面を呼び出す
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントの引数</param>
        protected override void EditClick(object sender, EventArgs e)
        {
            // ドライバ側の条件ではじかれたら、画面を開かない。
            if (EVVARA_MMCC_CanEditTagData != null &&
                    this.EVVARA_MMCC_CanEditTagData() == false)
            {
                return;
            }
            // Raised only after the driver-side check has passed.
            if (_EditClicked != null)
            {
                _EditClicked(sender, e);
            }
            // The profile is looked up by the list's current text; nothing happens when no profile
            // has that name.
            TagFile targetTagFile = GetTagFile(_SelectedTagDataList.Text);
            if (targetTagFile == null)
            {
                return;
            }
            // The dialog edits a copy, so Cancel leaves the stored profile and its extra block as
            // they were.
            TagFile tagFile = targetTagFile.Clone();
            if (tagFile == null)
            {
                // When Clone yields null, a fresh profile from the driver property helper is
                // edited instead.
                tagFile = (BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagFile)_DrvProp.NewTagFileHelper();
            }
            this.InitTagFile(tagFile);
            // Fills the copy's structure members with the offsets and lengths stored in its extra
            // block, so the dialog starts from the saved values.
            this.LaodExtraRowMemberFromExtraFileforEditFile(tagFile);

            using (TagMainInfoForm tagInfoForm = NewTagMainInfoForm())
            {
                tagInfoForm.Initialize(
                            this._DrvProp,
                            this._DrvTagData,
                            tagFile,
                            _UsingTagInfo != null ? _UsingTagInfo.Clone() : null);
                tagInfoForm.ViewMode = this.ViewMode;
                if (tagInfoForm.ShowDialog(this.FindForm()) == System.Windows.Forms.DialogResult.OK)
                {
                    // When SetTagFile refuses, the list and the extra block keep their earlier
                    // state.
                    if (_DrvTagData.SetTagFile(tagFile) == false)
                    {
                        return;
                    }
                    // The old name leaves the list once the copy is stored, and the possibly
                    // renamed one is added back below.
                    _SelectedTagDataList.Items.Remove(targetTagFile.Name);
                    if (tagInfoForm.UsingTagInfomation != null
                        && this._UsingTagInfo != null)
                    {
                        //アドレス領域の情報をコピーする。
                        this._UsingTagInfo.SetAddressInfo(
                            tagInfoForm.UsingTagInfomation.GetAddressList());
                    }
                    this._SelectedTagDataList.Items.Add(tagFile.Name);
                    this._SelectedTagDataList.SelectedItem = tagFile.Name;
                    TagDataChageStatus.ChangeStatus(tagFile.Model, tagInfoForm.ChangeTagStatus);
                    ExpandWidth();
                    // Rewrites this profile's block in memStream_extrainfo from the edited copy;
                    // when no stored block has its Model, the stream is left unchanged.
                    this.SaveExtraRowMemberToExtraFileforEditFile(tagFile);
                }
            }
        }

  #region add enhanced expanded tagfile-layout 2015.08.28
    //初期時の該当機器のみ取得
   public void LoadExtraTagFile()
   {
       // Any exception is swallowed.
       try
       {       
           byte[] data;
           // The writer is not disposed, because disposing a BinaryWriter closes
           // memStream_extrainfo too.
           BinaryWriter writer = new BinaryWriter(memStream_extrainfo);
   
           _DrvProp.ExtraTagManager.GetDriverExtraTagData(this._MyPlcCode, out data);
           // Writing starts at 0 without shortening the stream, so if data is shorter than the
           // current content the old tail stays; RemoveUnuseTagData empties the stream before
           // reloading.
           this.memStream_extrainfo.Position = 0;
           writer.Write(data);
       }
       catch
       { }
   }

   //エクストラタグファイル全てを保存
   public void SaveExtraTagFile()
   {
       // ToArray takes the whole stream, header and every block, whatever its position, and stores
       // it under this control's PLC code.
       this._DrvProp.ExtraTagManager.SetDriverExtraTagData(this._MyPlcCode, memStream_extrainfo.ToArray());
   }

   /// <summary>
   /// ExtraRow Memberを
   /// </summary>
   public bool SaveExtraRowMemberToExtraFileforEditFile(BradeVel.BaseClasses.EditDriver.TagData.TagFile File)
   {
       // The replacement block is built in a separate stream and then spliced into a byte-list
       // copy of the data.
       MemoryStream tempStream = new MemoryStream();
       BinaryWriter writer_temp = new BinaryWriter(tempStream);
       BinaryWriter writer = new BinaryWriter(memStream_extrainfo);
       List<byte> extOriginalbuf = new List<byte>();
       
       //Keepデータをとっておく
       try
       {
           extOriginalbuf.AddRange(memStream_extrainfo.ToArray());
       }
       catch { }

       UInt16 i = 0;
       UInt16 k = 0;
       // Without a stored block (no header, or a header alone) there is nothing to rewrite.
       if( extOriginalbuf.Count <= EVVARA_MMCC_FIRST_TAGFILE_OFFSET )
       {
           return false;
       }
       // The block count at byte 5 bounds the search.
       byte ucNumOfTagFile = extOriginalbuf[EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET];
       int iTagFileDataOffset = EVVARA_MMCC_FIRST_TAGFILE_OFFSET;
       // Model of the first block, read at byte 70.
       UInt16 ushCheckID = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), iTagFileDataOffset);
       UInt16 ushThisTagFileSize = 0;
       // fileCnt ends at the matching block's index plus one and picks its size slot below.
       byte fileCnt = 0;
       for( i = 0; i < ucNumOfTagFile; i++ )
       {
           fileCnt++;
           // Example: with slots 30 and 40 and a Model matching the second block, the first pass
           // adds 30 to reach offset 100 and reads the Model there. The second pass matches with
           // size 40 and fileCnt 2.
           if( File.Model == ushCheckID )
           {
               //編集機種なので、位置を検索
               ushThisTagFileSize = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( i * 2 ) ) );
               break;
           }
           else
           {
               ushThisTagFileSize = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( i * 2 ) ) );
               iTagFileDataOffset += ushThisTagFileSize;
               // Past the last block there is no next Model to read.
               if( iTagFileDataOffset + 1 < extOriginalbuf.Count )
               {
                   ushCheckID = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), iTagFileDataOffset);
               }
           }
       }
       // No stored block has this profile's Model: nothing is rewritten.
       if( i == ucNumOfTagFile )
       {
           return false;
       }
       //適当なタグ番号の場合範囲外を参照してしまうためはじく
       if( ( ushCheckID & EVVARA_MMCC_TAG_NUMBER_MASK ) > 1 )
       {
           return false;
       }
       Int32 intOffset = 0;
       // Zero bytes used for the 1-byte name terminators and the 2-byte padding.
       byte[] reserve = new byte[64];
   #region ヘッダ情報　4byte
       //2byteヘッダ
       // Block layout: Model (2), UDT count (2), then for each UDT a length-prefixed name, a 0
       // byte and its Type (2).
       writer_temp.Write(File.Model);
       intOffset += 2;
       //2byte構造体の数
       writer_temp.Write((UInt16)File.TagUdefType.Count);
       intOffset += 2;
       //可変長の構造体情報はその数だけ[名前(null終端)]、[Type]
       for( i = 0; i < File.TagUdefType.Count; i++ )
       {
           // BinaryWriter writes a string as a 7-bit encoded length followed by its UTF-8 bytes,
           // so a name under 128 bytes takes one length byte, as the loader expects when it skips
           // these entries.
           writer_temp.Write(File.TagUdefType[(int)i].FullName);
           writer_temp.Write(reserve, 0, 1);			//1byte		名前 null終端
           writer_temp.Write((UInt16)File.TagUdefType[(int)i].Type);
           try
           {
               intOffset += (byte)(1 + File.TagUdefType[(int)i].FullName.Length + 3);
           }
           catch
           { }
       }
   #endregion ヘッダ情報　4byte
   #region ユーザ定義型タグデータ
       //2byt 可変長 ユーザ定義型タグ情報数 
       UInt16 ushUserTagNum = 0;
       // Only structure data types get a record, in DataTypes order. The loader reads the
       // records back in this same order.
       for( i = 0; i < File.DataTypes.Count; i++ )
       {
           if( ( UInt16 )File.DataTypes[(int)i].Type == (uint)TagDataType.TypeID.Structure )
           {
               ushUserTagNum++;
           }
       }
       // Number of structure records that follow.
       writer_temp.Write(ushUserTagNum);
       intOffset += 2;
       //ユーザ定義型タグデータ　ユーザ構造体タグ情報の可変長の数だけ存在
       UInt16 ushUserTagOffset = 0;
       try
       {
           for( i = 0; i < File.DataTypes.Count; i++ )
           {
               if( ( UInt16 )File.DataTypes[(int)i].Type == (uint)TagDataType.TypeID.Structure )
               {
                   String chk1 = null;
                   String chk2 = File.DataTypes[(int)i].Name;
               //構造体定義のどれかをUDTそれ以外を0x0000でパディング
                   for( k = 0; k < File.TagUdefType.Count; k++ )
                   {
                       // Each structure data type is matched by name against the UDT list's
                       // TypeName; a match writes that UDT's Type before the name.
                       chk1 = File.TagUdefType[(int)k].TypeName;
                       if( chk1.CompareTo(chk2) == 0 )
                       {
                           writer_temp.Write((UInt16)File.TagUdefType[(int)k].Type);                            //2byte
                           intOffset += 2;
                           writer_temp.Write(chk1);                                		                    //可変長=8byte
                           writer_temp.Write(reserve, 0, 1);	                                                //1byte		名前 null終端
                           intOffset += (byte)(1 + chk1.Length + 1);
                           break;
                       }
                       else
                       {
                           chk1 = null;
                       }
                   }
                   // No UDT has this name, so two zero bytes take the Type's place and the record
                   // keeps the same shape for the loader.
                   if( chk1 == null )
                   {
                       writer_temp.Write(reserve, 0, 2);										//2byte		0パディング
                       intOffset += 2;
                   writer_temp.Write(chk2) ;														//可変長=8byte
                   writer_temp.Write(reserve, 0, 1);	                                            //1byte		名前 null終端
                   intOffset += (byte)(1 + chk2.Length + 1);
                   }
                   // The cast requires each structure data type to be this driver's type with
                   // EVVARA_MMCC_StructureInfo sub-info; a failing cast throws and is swallowed by
                   // the catch below.
                   BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_StructureInfo structInfo = (BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_StructureInfo)((BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagDataType)(File.DataTypes[(int)i])).SubInfo;
                   // Record tail: member count as one byte, then the constant 8, which matches the
                   // 8 bytes each member entry takes, then one entry per member.
                   writer_temp.Write((byte)structInfo.MemberList.Count);                                    //1byte
                   intOffset += 1;
                   writer_temp.Write((UInt16)8);                                                          //2byte
                   intOffset += 2;
                   ushUserTagOffset = 0;
                   foreach( BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagInfo member in structInfo.MemberList )
                   {
                       // Each member entry holds the running offset (2 bytes), then ulOffset and
                       // usLength, which the loader reads back as 4 and 2 bytes.
                       writer_temp.Write(ushUserTagOffset);                                             //2byte
                       writer_temp.Write(member._DGVExtrainfo.ulOffset);                                //
                       writer_temp.Write(member._DGVExtrainfo.usLength);                                //
                       intOffset += 8;
                       // Example: members with Type 0x30 and length 4, Type 0x10, and Type 0x30
                       // and length 2 get running offsets 0, 4 and 5; a Type of 0x29 or less
                       // always advances it by 1.
                       if( member.Type > 0x29 )//ビットでなければ列挙型であるのでbit => 8bit 要override
                       {
                           ushUserTagOffset += member._DGVExtrainfo.usLength;
                       }
                       else
                       {//以前の大本で多重化した場合はここでバグること覚えておいて。
                           ushUserTagOffset += 1;
                       }
                   }
               }
           }
       }
       catch
       { }
   //end of ユーザ定義型タグデータ
       #endregion ユーザ定義型タグデータ
	//thisデータをセーブしてすでにあるthisのExtraRowMemberTotalSize -1 をゲットしてオフセットしてDeleteして別のMemStramに
       extOriginalbuf.RemoveRange(iTagFileDataOffset, ushThisTagFileSize);

       // The new block goes in at the offset of the removed one, so later blocks shift by the size
       // difference and keep their order.
       extOriginalbuf.InsertRange(iTagFileDataOffset, tempStream.ToArray());
       
       // The total length is rewritten as the list's new count, low byte first; a block growing
       // from 40 to 52 bytes raises it by 12.
       extOriginalbuf[EVVARA_MMCC_TOTAL_SIZE_OFFSET + 0] = (byte)( ( extOriginalbuf.Count & 0x000000FF ) >> 0 );
       extOriginalbuf[EVVARA_MMCC_TOTAL_SIZE_OFFSET + 1] = (byte)( ( extOriginalbuf.Count & 0x0000FF00 ) >> 8 );
       extOriginalbuf[EVVARA_MMCC_TOTAL_SIZE_OFFSET + 2] = (byte)( ( extOriginalbuf.Count & 0x00FF0000 ) >> 16 );
       extOriginalbuf[EVVARA_MMCC_TOTAL_SIZE_OFFSET + 3] = (byte)( ( extOriginalbuf.Count & 0xFF000000 ) >> 24 );
       //Headerサイズ書き換え

       extOriginalbuf[EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( byte )( ( fileCnt - 1 ) * 2 )] = (byte)( ( tempStream.Length & 0x000000FF ) >> 0 );
       // The matching slot gets the new block size; only its low two bytes are stored, so a block
       // must stay under 65536 bytes.
       extOriginalbuf[EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( byte )( ( fileCnt - 1 ) * 2 ) + 1] = (byte)( ( tempStream.Length & 0x0000FF00 ) >> 8 );

       try
       {
           // The whole updated data is written from the start of the stream over the old content.
           memStream_extrainfo.Position = 0;
           writer.Write(extOriginalbuf.ToArray());

       }
       catch
       { }
       // Cuts off the old tail when the data shrank; without it, a shorter block would leave stale
       // bytes at the end.
       memStream_extrainfo.SetLength(memStream_extrainfo.Position);

       return true;
   }

   /// <summary>
   /// Finds the stored block for File.Model and copies each member entry's values into the matching
   /// structure's members: SetInfo2 gets the running offset and _DGVExtrainfo gets ulOffset and
   /// usLength. Any exception is swallowed and the method still returns true; false comes only from
   /// the tag-number check.
   /// </summary>
   public bool LaodExtraRowMemberFromExtraFileforEditFile(BradeVel.BaseClasses.EditDriver.TagData.TagFile File)
   {
       UInt16 i = 0;
       UInt16 k = 0;
       UInt16 ushMember = 0;
       List<byte> extOriginalbuf = new List<byte>();
       //Keepデータをとっておく
       try
       {
           extOriginalbuf.AddRange(memStream_extrainfo.ToArray());
       }
       catch { }
       try
       {
           byte ucNumOfTagFile = extOriginalbuf[EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET];
           int iTagFileDataOffset = EVVARA_MMCC_FIRST_TAGFILE_OFFSET;
           UInt16 ushCheckID = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), iTagFileDataOffset);
           UInt16 ushThisTagFileSize = 0;

           // Walks the blocks as the edit save does; a read beyond the data throws and is
           // swallowed by the outer catch.
           for( i = 0; i < ucNumOfTagFile; i++ )
           {
               if( File.Model == ushCheckID )
               {
                   //編集機種なので、位置を検索
                   ushThisTagFileSize = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( i * 2 ) ) );
                   break;
               }
               else
               {
                   ushThisTagFileSize = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( i * 2 ) ) );
                   iTagFileDataOffset += ushThisTagFileSize;
                   ushCheckID = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), iTagFileDataOffset);
               }
           }
           //適当なタグ番号の場合範囲外を参照してしまうためはじく
           if( ( ushCheckID & EVVARA_MMCC_TAG_NUMBER_MASK ) > 1 )
           {
               return false;
           }
           int intOffset = 0;
           
           //2byteヘッダ
           intOffset += 2;
           // Parsing follows the block layout the save methods write: Model, UDT count, UDT
           // entries, structure record count, then the records.
           UInt16 ushUDT = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( iTagFileDataOffset + intOffset ) );//ユーザ定義構造体の数
           intOffset += 2;

           //可変長の構造体情報はその数だけ[名前(null終端)]、[Type]
           for( i = 0; i < ushUDT; i++ )
           {
               // Each UDT entry is skipped as length byte, name, terminator and Type: the name
               // length plus 1 + 1 + 2, e.g. 12 bytes for an 8-byte name.
               intOffset += extOriginalbuf[iTagFileDataOffset + intOffset] + 2 + 2;
           }

           UInt16 ushUserTagNum = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( iTagFileDataOffset + intOffset ) );	//ユーザ定義型タグ情報数
           intOffset += 2;

           // The first record starts here: its 2-byte Type or padding, then the name whose length
           // byte sits at userTagNameOffset.
           UInt16 ushoffset = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( iTagFileDataOffset + intOffset ) );

           String chk1 = null;
           String chk2 = null;
           intOffset += 2;
           int userTagNameOffset = intOffset;
           byte userTagNameSize = extOriginalbuf[iTagFileDataOffset + intOffset];
           // Skips the length byte, the name and its terminator: size + 2.
           intOffset += userTagNameSize + 2;

           // The stored member count byte; intOffset then moves past it and the 2-byte constant to
           // the first member entry.
           byte thisExtMemberTotalSize = extOriginalbuf[iTagFileDataOffset + intOffset];
           intOffset += 3;
           try
           {
               // Records are consumed one per structure data type in DataTypes order, the order in
               // which the save methods wrote them.
               for( i = 0; i < File.DataTypes.Count; i++ )
               {
                   if( ( UInt16 )File.DataTypes[(int)i].Type == (uint)TagDataType.TypeID.Structure )
                   {
                       chk1 = null;

                       // Decodes the record's name; its entries are applied only if some structure
                       // data type still has exactly that Name.
                       chk2 = System.Text.Encoding.UTF8.GetString(extOriginalbuf.ToArray(), ( iTagFileDataOffset + userTagNameOffset + 1 ), (int)userTagNameSize);
                       //構造体定義のどれかをUDTそれ以外を0x0000でパディング
                       for( k = 0; k < File.DataTypes.Count; k++ )
                       {
                           if( ( UInt16 )File.DataTypes[(int)k].Type == (uint)TagDataType.TypeID.Structure )
                           {
                               chk1 = File.DataTypes[(int)k].Name;
                               if( chk1.CompareTo(chk2) == 0 )
                               {
                                   BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_StructureInfo structInfo = (BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_StructureInfo)((BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagDataType)(File.DataTypes[(int)k])).SubInfo;

                                   // Reads as many entries as the matching structure now has
                                   // members, so the stored member count must equal
                                   // MemberList.Count for later records to line up.
                                   for( ushMember = 0; ushMember < structInfo.MemberList.Count; ushMember++ )
                                   {
                                       ((BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagInfo)structInfo.MemberList[(int)ushMember]).SetInfo2(EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), iTagFileDataOffset + intOffset));
                                       ((BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagInfo)structInfo.MemberList[(int)ushMember])._DGVExtrainfo.ulOffset = EVVARA_MMCC_dp.Swap32BitLowHigh(extOriginalbuf.ToArray(), (UInt16)(iTagFileDataOffset + intOffset+2));
                                       ((BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagInfo)structInfo.MemberList[(int)ushMember])._DGVExtrainfo.usLength = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), (UInt16)(iTagFileDataOffset + intOffset+2+4));
                                       
                                       // Example: an entry at block offset 30 gives the running
                                       // offset from bytes 30 and 31, ulOffset from 32 to 35 and
                                       // usLength from 36 and 37.
                                       intOffset += 8;
                                   }

                                   break;
                               }
                               else
                               {
                                   chk1 = null;
                               }
                           }
                       }
                       //最後のタグデータなら終了
                       if( i == File.DataTypes.Count - 1 )
                       {
                           break;
                       }
                       //次のユーザ定義型タグデータの位置を取得
                       ushoffset = EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( iTagFileDataOffset + intOffset ) );
                       // Moves to the next record's header in the same way as for the first.
                       intOffset += 2;
                       userTagNameOffset = intOffset;
                       userTagNameSize = extOriginalbuf[iTagFileDataOffset + intOffset];
                       intOffset += userTagNameSize + 2;

                       thisExtMemberTotalSize = extOriginalbuf[iTagFileDataOffset + intOffset];
                       intOffset += 3;
                   }
               }
           }
           catch
           { }

           }
           catch
           { }

       return true;
   }

   /// <summary>
   /// Appends a block for a new profile after the stored blocks, creating the 70-byte header first
   /// when the stream is empty, then updates the total length, block count and size slot. Example:
   /// on an empty stream a 30-byte block fills bytes 70 to 99, the length field becomes 100, the
   /// count becomes 1 and slot 0 (bytes 6 and 7) holds 30.
   /// </summary>
   public bool SaveExtraRowMemberToExtraFileforNewFile(BradeVel.BaseClasses.EditDriver.TagData.TagFile File)
   {
       UInt16 i = 0;
       UInt16 k = 0;
       byte[] reserve = new byte[64];

       UInt16 ushSubTotal = 0;
           BinaryWriter writer = new BinaryWriter(this.memStream_extrainfo);
           
           List<byte> extOriginalbuf = new List<byte>();
           extOriginalbuf.AddRange(memStream_extrainfo.ToArray());
           long top = 0;
           if( memStream_extrainfo.Length == 0 )
           {
               // Placeholder for the total length, filled in after the block is written.
               writer.Write(reserve, 0, 4);

               // MemStreamのサイズ初期化前提

               writer.Write(EVVARA_MMCC_EXT_FILE_FORMAT_VER);    // n >= 0
               writer.Write(EVVARA_MMCC_NUM_OF_INIT_TAGFILE);
               // 64 zero bytes reserve all 32 size slots and bring the header to 70 bytes.
               writer.Write(reserve);
           }
           else
           {
               byte ucNumOfTagFile = extOriginalbuf[EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET];
               UInt32 previousFileoffset = EVVARA_MMCC_FIRST_TAGFILE_OFFSET;
               // The new block goes right after the last stored one, at 70 plus every slot's size;
               // slots 30 and 40 put it at 140.
               for( i = 0; i < ucNumOfTagFile; i++ )
               {
                   previousFileoffset += EVVARA_MMCC_dp.Swap16BitLowHigh(extOriginalbuf.ToArray(), ( EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( i * 2 ) ) );
               }

               memStream_extrainfo.Position = previousFileoffset;
           }
           // Start offset used to measure the written block.
           long blockStart = memStream_extrainfo.Position;
           #region ヘッダ情報　4byte
           //2byteヘッダ
           writer.Write(File.Model);
           ushSubTotal += 2;
           //2byte構造体の数
           writer.Write((UInt16)File.TagUdefType.Count);
           ushSubTotal += 2;
           //可変長の構造体情報はその数だけ[名前(null終端)]、[Type]
           for( i = 0; i < File.TagUdefType.Count; i++ )
           {
               writer.Write(File.TagUdefType[(int)i].FullName);
               writer.Write(reserve, 0, 1);			//1byte		名前 null終端
               writer.Write((UInt16)File.TagUdefType[(int)i].Type);
               try
               {
                   // Counts single-byte names under 128 bytes; the size slot takes the bytes
                   // actually written.
                   ushSubTotal += (byte)(1 + File.TagUdefType[(int)i].FullName.Length + 3);
               }
               catch
               { }
           }
           #endregion ヘッダ情報　4byte
           #region ユーザ定義型タグデータ
           //2byt 可変長 ユーザ定義型タグ情報数 
           UInt16 ushUserTagNum = 0;
           for( i = 0; i < File.DataTypes.Count; i++ )
           {
               if( ( UInt16 )File.DataTypes[(int)i].Type == (uint)TagDataType.TypeID.Structure )
               {
                   ushUserTagNum++;
               }
           }
           // The body is written in the same layout as in the edit save, so the loader reads
           // blocks from either method the same way.
           writer.Write(ushUserTagNum);
           ushSubTotal += 2;
           //ユーザ定義型タグデータ　ユーザ構造体タグ情報の可変長の数だけ存在
           UInt16 ushUserTagOffset = 0;
           try
           {
               for( i = 0; i < File.DataTypes.Count; i++ )
               {
                   if( ( UInt16 )File.DataTypes[(int)i].Type == (uint)TagDataType.TypeID.Structure )
                   {
                       String chk1 = null;
                       String chk2 = File.DataTypes[(int)i].Name;
                       //構造体定義のどれかをUDTそれ以外を0x0000でパディング
                       for( k = 0; k < File.TagUdefType.Count; k++ )
                       {
                           chk1 = File.TagUdefType[(int)k].TypeName;
                           if( chk1.CompareTo(chk2) == 0 )
                           {
                               writer.Write((UInt16)File.TagUdefType[(int)k].Type);                            //2byte
                               ushSubTotal += 2;
                               writer.Write(chk1);                                		                    //可変長=8byte
                               writer.Write(reserve, 0, 1);	                                                //1byte		名前 null終端
                               ushSubTotal += (byte)(1 + chk1.Length + 1);
                               break;
                           }
                           else
                           {
                               chk1 = null;
                           }
                       }
                       if( chk1 == null )
                       {
                           writer.Write(reserve, 0, 2);										//2byte		0パディング
                           ushSubTotal += 2;
                           writer.Write(chk2);														//可変長=8byte
                           writer.Write(reserve, 0, 1);	                                            //1byte		名前 null終端
                           ushSubTotal += (byte)(1 + chk2.Length + 1);
                       }
                       BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_StructureInfo structInfo = (BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_StructureInfo)((BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagDataType)(File.DataTypes[(int)i])).SubInfo;
                       writer.Write((byte)structInfo.MemberList.Count);                                        //1byte
                       ushSubTotal += 1;
                       writer.Write((UInt16)8);                                                           //2byte
                       ushSubTotal += 2;
                       ushUserTagOffset = 0;
                       foreach( BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagInfo member in structInfo.MemberList )
                       {
                           writer.Write(ushUserTagOffset);                                             //2byte
                           writer.Write(member._DGVExtrainfo.ulOffset);                                //
                           writer.Write(member._DGVExtrainfo.usLength);                                //
                           ushSubTotal += 8;
                           if( member.Type > 0x29 )//ビットでなければ列挙型であるのでbit => 8bit 要override
                           {
                               ushUserTagOffset += member._DGVExtrainfo.usLength;
                           }
                           else
                           {//以前の大本で多重化した場合はここでバグること覚えておいて。
                               ushUserTagOffset++;
                           }
                       }
                   }
               }
           }
           catch
           { }
           #endregion ユーザ定義型タグデータ
           // The block's size is the bytes written, whatever the names' encoded lengths.
           ushSubTotal = (UInt16)(memStream_extrainfo.Position - blockStart);

           memStream_extrainfo.Position = top;
           // The UInt32 total length at position 0 now includes the appended block.
           writer.Write((UInt32)(memStream_extrainfo.Length));//Buf[4] up
           //Headerサイズ書き換え

           memStream_extrainfo.GetBuffer()[EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET]++;
           // GetBuffer works on this expandable MemoryStream and raised the count byte in place
           // above. The appended block is the last one counted there, so its size goes into that
           // block's slot; only 32 slots exist.
           memStream_extrainfo.Position = EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ( byte )( ( memStream_extrainfo.GetBuffer()[EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET] - 1 ) * 2 );
           // Two bytes: the block size measured above.
           writer.Write((ushSubTotal));//Buf[6] offset

           memStream_extrainfo.Position = memStream_extrainfo.Length;

       return true;
   }

   #endregion add enhanced expanded tagfile-layout 2015.08.28
        /// <summary>
        /// プロジェクコンテナから、何処からも呼ばれていないタグ情報を削除する。<br/>
        /// <small><u>[Note]</u><br/>
        /// このメソッドは、プロジェクトファイルを保存する前に呼びます。<br/>
        /// 削除対象のチェックは<see cref="TagFile.ReferenceCount"/>で行われます。<br/>
        /// この量は、<see cref="UpdateReferenceCount()"/>で行われます。<br/>
        /// 品番の新規追加は、常に、使用されているものを返却し、
        /// 未使用品番は、使用するタイミングでインスタンスが追加される。<br/>
        /// 逆に、使用中を切り替えた場合は、不要になったものを削除の候補となりえる。<br/></small>
        /// </summary>
        /// <returns>成否</returns>
        public override bool RemoveUnuseTagData()
        {
            // Reference counts must be current before candidates are listed and before the loop
            // below checks ReferenceCount.
            this.UpdateReferenceCount();

            string message = string.Empty;
            // When cnt is 0 no prompt appears and the loop below still runs.
            int cnt = this.CreateDelCandidateTagNames(out message);
            if (0 < cnt)
            {
                message = string.Concat(
                            TagDef.GetString("MSG_DELETE_FILE"),
                            "\r\n\t", message);
                if (MessageBox.Show(this.FindForm(), message, TagDef.GetString("TITLE_DELETE_FILE"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    // Declining removes nothing.
                    return false;
                }
            }
            IDictionaryEnumerator iEnum = this._DrvTagData.TagFiles.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TagFile tagFile = (TagFile)iEnum.Value;
                // Profiles with a reference count of zero or less leave the driver data, the list
                // and the change status.
                if (tagFile.ReferenceCount <= 0)
                {
                    this._DrvTagData.RemoveTagFile(tagFile.Model);
                    this._SelectedTagDataList.Items.Remove(tagFile.Name);
                    // 該当タグデータを削除後、コレクションの列挙時刻の不一致であることが判明したため、TagDataからはループを抜けておく。
                    iEnum = this._DrvTagData.TagFiles.GetEnumerator();
                    this.TagDataChageStatus.DeleteData(tagFile.Model);
              #region add enhanced expanded tagfile-layout 2015.08.28
                    // Drops this profile's extra block after its tag data entry is gone. The block is
                    // removed from the stored data, so the blocks in memory are stored first and
                    // read back afterwards.
                    this.SaveExtraTagFile();
                    this.EVVARA_MMCC_dp.DeleteExtraRowMemberFromExtraFile(tagFile, _DrvProp, _MyPlcCode, false);
                    // Empties the stream because LoadExtraTagFile writes from offset 0 without
                    // shortening it; otherwise a smaller reloaded set would keep stale bytes at
                    // the end.
                    this.memStream_extrainfo.SetLength(0);
                    this.LoadExtraTagFile();
              #endregion add enhanced expanded tagfile-layout 2015.08.28
                }
            }
            return true;
        }

        /// <summary>
        /// 新規タグ情報の名称を作成します。
        /// </summary>
        /// <returns>名称</returns>
        protected override string CreateNewTagDataName()
        {
            // Example: with CommunicationProfile01 and communicationprofile03 present, 01 is taken
            // (the comparison ignores case), so 02 is free and returned.
            for(int number = 1 ; number  <= this._MaxTagCount ; ++number)
            {
                string tagDataName = string.Format("CommunicationProfile{0:00}",number);

                IDictionaryEnumerator iEnum = _DrvTagData.TagFiles.GetEnumerator();
                bool existFlag = false;
                while (iEnum.MoveNext())
                {
                           TagFile tagFile = (TagFile)iEnum.Value;
                    if (tagFile.Name.ToUpper() == tagDataName.ToUpper())
                    {
                        existFlag = true;
                        break;
                    }
                }
                if (!existFlag)
                {
                    return tagDataName;
                }
            }
            // Reached when every number up to _MaxTagCount is in use, or when _MaxTagCount is
            // below 1.
            return string.Empty;
        }

        /// <summary>
        /// 画面情報を更新する。（ドライバごと）
        /// </summary>
        public void UpdatePanelPublic()
        {
            // New starts enabled; only the _MaxTagCount check below disables it.
            this._NewButton.Enabled = true;
            // タグ情報が無効？
            if ( this._DrvTagData == null || this._DrvTagData.TagFiles.Count == 0 )
            {
                // With no tag data the list is emptied and both the list and Edit are disabled,
                // while New stays enabled.
                this._SelectedTagDataList.Items.Clear();
                this._SelectedTagDataList.Enabled = false;
                this._EditButton.Enabled = false;
                return;
            }
            this._SelectedTagDataList.Enabled = true;
            this._NewButton.Enabled = true;
            this._EditButton.Enabled = true;
            if (this._MaxTagCount <= _DrvTagData.TagFiles.Count)
            {
                this._NewButton.Enabled = false;
            }
        }

        public override bool UseTagData
        {
            get
            {
                bool useTagData = true;

                #region タグ情報が指定されているかのチェック
                if (useTagData)
                {
                    // useTagData starts true, so this lookup alone decides the result: true only
                    // when the list's text names an existing profile.
                    TagFile tagFile = this.GetTagFile(this._SelectedTagDataList.Text);
                    if (tagFile == null)
                    {
                        useTagData = false;
                    }
                }
                #endregion タグ情報が指定されているかのチェック

                return useTagData;
            }
        }
        /// <summary>
        /// プロジェクトコンテナから、何処からも呼ばれていないタグ情報を削除する。<br/>
        /// <small><u>[Note]</u><br/>
        /// このメソッドは、UIから呼ばれる。<br/>
        /// 後で、分かり易く且つ、管理しやすいように、参照カウントを
        /// タグ情報毎に管理するようにする。<br/></small>
        /// </summary>
        protected override void UpdateReferenceCount()
        {
            // Compares the profile chosen when the control was set up (_InitModel) with the one
            // now selected.
            TagFile tagFileSet = _DrvTagData[this._InitModel];
            TagFile tagFileGUI = this.GetTagFile();
            if (tagFileSet != null && tagFileGUI != null)
            {
                // Models are compared after MaskModel, so two Models that mask to the same value
                // count as no change and leave the counts alone.
                if (_DrvTagData.MaskModel(tagFileSet.Model)
                    != _DrvTagData.MaskModel(tagFileGUI.Model))
                {
                    this.IncrementReferenceCount(tagFileGUI);
                    this.DecrementReferenceCount(tagFileSet);
                }
            }
            else
            {
                this.DecrementReferenceCount(tagFileSet);
                this.IncrementReferenceCount(tagFileGUI);
            }
        }

        /// <summary>
        /// Created in InitializeComponent, added to the group box and laid out from resources.
        /// </summary>
        private System.Windows.Forms.Label lbSelectProfile;

        public System.Windows.Forms.Label lblTagFile;

    }
}
