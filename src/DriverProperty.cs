/*
 * Edits driver properties for a tag-based PLC driver: it builds the editing control for each
 * property group, supplies summaries and resource names, and cleans up tag files when a node is
 * removed. NodeDeleted lowers the reference count of the tag file for the node's model. Once no
 * reference is left and the user agrees, it calls DeleteExtraRowMemberFromExtraFile to cut that
 * model's block out of the extra-tag byte image. That image starts with a 4-byte little-endian
 * total length, holds a row count and a table of 2-byte block sizes, and then the blocks, each
 * beginning with its 2-byte model. The little-endian helpers read and write these fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Data;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.Interface;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control.VirtualMode;

namespace BradeVel.Drivers.EVVARA_MMCC
{
    public class DriverProperty : BradeVel.BaseClasses.EditDriver.DriverProperty
    {

        /// <summary>
        /// Assigned to this object in the DeleteNode branch of DeleteExtraRowMemberFromExtraFile,
        /// and the write in that same branch relies on that assignment having been made before the
        /// read.
        /// </summary>
        protected IDriverProperty _DrvProp;

        public DriverProperty()
            : base()
        {
        }

        /// <summary>
        /// Maps a group string to a new control: the port group, the machine group, or one of four
        /// device groups. Any other group, or a device group whose model is not a tag PLC type,
        /// yields null. Each control built is then given the tag manager, this driver's API table
        /// and the group, so it must derive from DriverControl.
        /// </summary>
        public override BradeVel.BaseClasses.EditDriver.IDriverControl NewGUI(uint DriverID, string Group)
        {
            IDriverControl ctrl = null;
            if (Group == "guiportlan") // 컴포트
            {
                ctrl = new PortControl();
            }
            else if (Group == "guimachinelan") // PLC
            {
                ctrl = new MachineLANControl(this, MyPlcCode);
            }
            else if(Group == "guibitdevice" || Group == "guiworddevice" ||
			       Group == "guidsystemdevice" || Group == "guistructuredevice")
			{
                // The model comes from the driver's "dev,model" entry and must convert to a 16-bit
                // integer before the tag-type check.
                short id = System.Convert.ToInt16(DriverAPIs(DriverID)["dev,model"]);
                if (base.TagManager.IsTagPLCType(GetPlcCode(DriverID), (ushort)id))
                    ctrl = new BradeVel.Drivers.EVVARA_MMCC.TagData.Control.VirtualMode.EVVARA_MMCC_TagAddressControl(DriverID);
            }
            if (null == ctrl)
                return null;

            ((DriverControl)(ctrl)).TagManager = base.TagManager;
            ((DriverControl)(ctrl)).DriverAPIs = DriverAPIs(DriverID);
            ((DriverControl)(ctrl)).Group = Group;
            return ctrl;
        }

        /// <summary>
        /// Acts only for tag PLCs that have a tag manager, and returns ERR_OK on every path.
        /// </summary>
        public override uint NodeDeleted(uint DriverID, ushort Model)
        {
            if (base.IsTagPlc == true && null != base.TagManager)
            {
                // 추가파일 관련
                DriverTagData data = this.NewDriverTagDataHelper();
                uint plcCode = this.GetPlcCode(DriverID);

                // If the tag data cannot be fetched, nothing is changed.
                if (base.TagManager.GetDriverTagData(plcCode, ref data) == (uint)Err.ERR_OK)
                {
                    // Reference 할 수 있는 드라이버가 모두 지워진 경우 실제로 파일을 지운다.
                    if (null != data[Model])
                    {
                        data[Model].ReferenceCount--;
                        // At zero or below, the file has no referrer left, so the user is asked
                        // before its block is removed and its entry cleared. Answering No keeps
                        // the entry with its lowered count, which is still stored by the replace
                        // call below.
                        if (0 >= data[Model].ReferenceCount)
                        {
                            string szMessage = TagDef.GetString("MSG_DELETE_FILE") + "\r\n\t" + data[Model].Name;
                            if (MessageBox.Show(szMessage, TagDef.GetString("TITLE_DELETE_FILE"),
                                      MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                DeleteExtraRowMemberFromExtraFile(data[Model], null, DriverID, true);
                                data[Model] = null;
                            }
                        }
                    }
                    // 주의사항 :기본파일과 추가파일은 같은 시점에 rename 되어야 한다.
                    base.TagManager.ReplaceDriverTagData(data);
                }
            }
            return (uint)Err.ERR_OK;
        }

        /// <summary>
        /// Removes the block belonging to File.Model from the extra-tag byte image and writes the
        /// image back. With DeleteNode true, ID is a driver ID that is turned into a PLC code, and
        /// the image is reached through this object. Otherwise ID is already the PLC code and dp
        /// supplies the manager, and a failed read on that path is not caught.
        /// </summary>
        public void DeleteExtraRowMemberFromExtraFile(TagFile File, IDriverProperty dp, uint ID, bool DeleteNode)
        {
            uint plccode = 0;

            if (DeleteNode == true)
                plccode = GetPlcCode(ID);
            else
                plccode = ID;

            //바이너리 스트림 쓰기
            List<byte> bList = new List<byte>();
            byte[] ArrByte_Info;
            if (DeleteNode)
            {
                try
                {
                    // The extra-tag manager is reached through this object's own IDriverProperty.
                    // A failed read is swallowed, and bList then stays empty.
                    _DrvProp = this;
                    _DrvProp.ExtraTagManager.GetDriverExtraTagData(plccode, out ArrByte_Info);
                    bList.AddRange(ArrByte_Info);
                }
                catch
                {
                }
            }
            else
            {
                dp.ExtraTagManager.GetDriverExtraTagData(plccode, out ArrByte_Info);
                bList.AddRange(ArrByte_Info);
            }

            ushort i = 0;
            // Without a stored block (no header, or a header alone) there is nothing to remove.
            if (bList.Count <= EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_FIRST_TAGFILE_OFFSET)
                return;
            // Byte 5 holds the row count of the extra-tag table, and at most 255 rows can be
            // counted.
            byte its_row = bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET];
            // Blocks lie end to end from the first-block offset, and the size of block i is entry
            // i of the size table. A block's start is therefore the first-block offset plus the
            // sizes of all blocks before it.
            int startIndex_Extra = EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_FIRST_TAGFILE_OFFSET;
            ignite_ExtraPattern_Extra info_Extra;

            info_Extra.dev_model = Swap16BitLowHigh(bList.ToArray(), startIndex_Extra);
            info_Extra.dev_iteams_bytes = 0;
            // rowCnt ends as the 1-based position of the matching block. For example, with three
            // rows and a match on the second, rowCnt is 2.
            byte rowCnt = 0;

            // Walks the blocks in order. If no block matches File.Model, the loop ends with i
            // equal to the row count and nothing is removed.
            for (i = 0; i < its_row; i++)
            {
                ++rowCnt;
                if (File.Model == info_Extra.dev_model) // 내 적용 디바이스와 같으면 
                {
                    // On a match, startIndex_Extra already points at the block, and only its
                    // length still has to be taken from its table entry.
                    info_Extra.dev_iteams_bytes = Swap16BitLowHigh(bList.ToArray(), EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + i * 2);
                    break;
                }
                else // 같지 않으면 다음 거 읽고 startIndex_Extra 자리 바꾸고 다시 id값 검사 
                {
                    info_Extra.dev_iteams_bytes = Swap16BitLowHigh(bList.ToArray(), EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + i * 2);
                    startIndex_Extra += info_Extra.dev_iteams_bytes;
                    // Past the last block there is no next model to read.
                    if (startIndex_Extra + 1 < bList.Count)
                        info_Extra.dev_model = Swap16BitLowHigh(bList.ToArray(), startIndex_Extra);
                }
            }
            if (i == its_row)
                return;

            // Cuts the block out, then rewrites the 4-byte total length at the start, low byte
            // first. For example, 300 bytes left (0x12C) gives 0x2C, 0x01, 0x00, 0x00.
            bList.RemoveRange(startIndex_Extra, info_Extra.dev_iteams_bytes);
            bList[0] = (byte)(bList.Count & 0x000000ff);
            bList[1] = (byte)((bList.Count >> 8) & 0x000000ff);
            bList[2] = (byte)((bList.Count >> 16) & 0x000000ff);
            bList[3] = (byte)((bList.Count >> 24) & 0x000000ff);

            // The row count is read again, and then stored one lower.
            its_row = bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET];
            bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET] = (byte)(bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_NUM_OF_TAGFILE_OFFSET] - 1);

            // If the removed block was the last row, only its size entry is cleared. Otherwise
            // every later entry moves down one slot and its old slot is zeroed, which keeps the
            // table packed. For example, with three rows and row 2 removed, entry 2 is copied to
            // entry 1 and entry 2 is zeroed.
            if (its_row == rowCnt)
            {
                bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + (byte)((rowCnt - 1) * 2)] = 0;
                bList[(EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ((byte)((rowCnt - 1) * 2))) + 1] = 0;
            }
            else
            {
                for (i = 0; i < (its_row - rowCnt); i++)
                {
                    bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + (byte)((rowCnt - 1 + i) * 2)] = bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + (byte)((rowCnt + i) * 2)];
                    bList[(EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ((byte)((rowCnt - 1 + i) * 2))) + 1] = bList[(EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + ((byte)((rowCnt + i) * 2))) + 1];
                    bList[EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + (byte)((rowCnt + i) * 2)] = 0;
                    bList[(EVVARA_MMCC_SelectTagControl.EVVARA_MMCC_TAG_FILE_SIZE_OFFSET + (byte)((rowCnt + i) * 2)) + 1] = 0;
                }
            }



            // The new image is written through the same manager it was read from. Any exception
            // raised while writing is swallowed, so the caller gets no sign of failure.
            try
            {
                if (DeleteNode == true)
                {

                    _DrvProp.ExtraTagManager.SetDriverExtraTagData(plccode, bList.ToArray());
                    System.IO.File.WriteAllBytes("K:\\MMCloud\\BinaryTest.bin", bList.ToArray());
                }
                else
                {
                    dp.ExtraTagManager.SetDriverExtraTagData(plccode, bList.ToArray());
                    System.IO.File.WriteAllBytes("K:\\MMCloud\\BinaryTest.bin", bList.ToArray());
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads two bytes as a little-endian 16-bit value: 0x34 then 0x12 give 0x1234. sIndex + 1
        /// must lie inside the array.
        /// </summary>
        public UInt16 Swap16BitLowHigh(Byte[] ByteArray, int sIndex)
        {
            return (UInt16)(ByteArray[sIndex] | ByteArray[sIndex + 1] << 8);
        }

        /// <summary>
        /// Reads four bytes as a little-endian 32-bit value, built from two 16-bit halves: 0x78,
        /// 0x56, 0x34, 0x12 give 0x12345678.
        /// </summary>
        public UInt32 Swap32BitLowHigh(Byte[] ByteArray, int sIndex)
        {
            return ByteArray[sIndex] | (UInt32)ByteArray[sIndex + 1] << 8 | (ByteArray[sIndex + 2] | (UInt32)ByteArray[sIndex + 3] << 8) << 16;
        }


        /// <summary>
        /// Writes the array's own length at Index as four little-endian bytes, so Index + 3 must
        /// lie inside the array.
        /// </summary>
        public void Set32bitToByteArray(byte[] ByteArray, int Index, MemoryStream memStream_extrainfo)
        {
            ByteArray[Index] = (byte)(ByteArray.Length & 0x000000ff);
            ByteArray[Index + 1] = (byte)((ByteArray.Length >> 8) & 0x000000ff);
            ByteArray[Index + 2] = (byte)((ByteArray.Length >> 16) & 0x000000ff);
            ByteArray[Index + 3] = (byte)((ByteArray.Length >> 24) & 0x000000ff);
        }

        /// <summary>
        /// Writes only the low 16 bits of the stream length at Index, low byte first. A length of
        /// 0x10105 is stored as 0x05, 0x01.
        /// </summary>
        public void Set16bitToByteArray(byte[] ByteArray, int Index, MemoryStream memStream_extrainfo)
        {
            ByteArray[Index] = (byte)(memStream_extrainfo.Length & 0x000000ff);
            ByteArray[Index + 1] = (byte)((memStream_extrainfo.Length >> 8) & 0x000000ff);
        }

        /// <summary>
        /// Passes the call straight through to the base class.
        /// </summary>
        public override uint InQuiry(uint DriverID, string Key)
        {
            // 사용안함
            return base.InQuiry(DriverID, Key);
        }

       

        /// <summary>
        /// Only "[node,summary]" and "[lan,summary]" are recognised. Each builds the machine or
        /// port control through NewGUI and returns that control's summary, and any other key
        /// returns null.
        /// </summary>
        public override object GetPropertySummary(uint DriverID, string strKey)
        {
            BradeVel.BaseClasses.EditDriver.DriverControl ctrl = null;
            switch (strKey) // key가 같아야함
            {
                case "[node,summary]":
                    ctrl = this.NewGUI(DriverID, "guimachinelan") as BradeVel.BaseClasses.EditDriver.DriverControl;
                    break;
                case "[lan,summary]":
                    ctrl = this.NewGUI(DriverID, "guiportlan") as BradeVel.BaseClasses.EditDriver.DriverControl;
                    break;
            }

            if(ctrl == null)
            {
                return null;
            }

            return ctrl.GetSummary();
        }

        public override object GetPropertyName(uint DriverID)
        {
            // The resource base name is this type's namespace plus ".String", looked up in the
            // executing assembly. GetPropertyMakerName uses the same table with the key
            // "MakerName".
            string ns = String.Format("{0}.String", this.GetType().Namespace);
            ResourceManager rm = new ResourceManager(ns, Assembly.GetExecutingAssembly());
            return rm.GetString("Name");
        }

        public override object GetPropertyMakerName(uint DriverID)
        {
            string ns = String.Format("{0}.String", this.GetType().Namespace);
            ResourceManager rm = new ResourceManager(ns, Assembly.GetExecutingAssembly());
            return rm.GetString("MakerName");
        }
        /// <summary>
        /// Builds this driver's tag-data object for the current PLC code. NodeDeleted uses it to
        /// receive the stored tag data.
        /// </summary>
        public override DriverTagData NewDriverTagDataHelper()
        {
                return new EVVARA_MMCC_DriverTagData(MyPlcCode, true, this);
        }

 
    }

    /// <summary>One block of the extra-tag data: its model and its length in bytes.</summary>
    public struct ignite_ExtraPattern_Extra
    {
        public ushort dev_model;
        /// <summary>
        /// Taken from the size table rather than from the block itself, and used as the number of
        /// bytes to remove.
        /// </summary>
        public ushort dev_iteams_bytes;
    }
}
