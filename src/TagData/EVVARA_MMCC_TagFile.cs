/*
 * Validates tag names and structure data types for this driver's tag editor, and seeds a
 * predefined structure type when constructed. The constructor builds each predefined structure
 * from paired member name and type name arrays. IsValidTagInfo refuses names that the driver API
 * parses as a device address, and names that are empty, longer than 64 characters or contain a
 * backslash or comma. IsValidDataType runs the base checks first, then checks member names,
 * lengths and offset overlaps, showing a message box and returning 0xff on schema errors. Address
 * parsing goes through a driver API object that is cached on first use.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.EVVARA_MMCC.TagData.Control.DataTypes;
using System.Windows.Forms;
namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    /// <summary>
    /// Creates driver-specific tag info and data type objects; IsValidDataType relies on this when
    /// it casts structure members to EVVARA_MMCC_TagInfo.
    /// </summary>
    public class EVVARA_MMCC_TagFile : TagFile
    {
        
        /// <summary>
        /// Upper bound on a tag's FullName length in IsValidTagInfo: 64 characters passes and 65
        /// fails.
        /// </summary>
        public const int MAX_STRUCT_COMMAND_NAME_MAX_LENGTH = 64;
        /// <summary>
        /// Status returned by IsValidDataType for each schema error that it has already reported to
        /// the user in a message box.
        /// </summary>
        public const UInt32 EVVARA_MMCC_ERR_CODE_DATA_POINT_CODE = 0xffu;
        #region --------------------Predefined structure---------------------
        /// <summary>
        /// Structure names created at construction and exempted from member validation; entry n
        /// pairs with row n of PreDefinedStructureMembers.
        /// </summary>
        public static string[] PreDefinedStuctureNames
        = new string[]{"SYSTEM_STANDARD"};
        #endregion

        #region --------------------Non supported structures-----------------
        /// <summary>
        /// Matched exactly and case-sensitively by IsNonSupportedDataType.
        /// </summary>
        public static string[] NonSupportedDataTypes = new string[] {"POINTER","LREAL","WSTRING"};
        #endregion
        /// <summary>
        /// Filled on first use by GetDriverAPIs.
        /// </summary>
        private IDriverAPIs _DrvAPIs;
        public EVVARA_MMCC_StructureDataTypeControl myStructureDataTypeControl;
        /// <summary>
        /// Flat name and type pairs per predefined structure: each even index holds a member name
        /// and the next index holds its type name, so every row needs an even length.
        /// </summary>
        public String[][] PreDefinedStructureMembers =
        new string[][]{ 
                            new string[]{"PING","WORD"}
                           
                      };
        /// <summary>
        /// Instance field initializers run before this body, so the predefined tables are already
        /// set when the default structure types are added.
        /// </summary>
        public EVVARA_MMCC_TagFile(bool UseUnicode)
            : base(UseUnicode)
        {
            SetDefaultPreDefinedDataTypes();
        }
       
        /// <summary>
        /// Scope information is not offered for this driver.
        /// </summary>
        public override bool IsSuportScopeInfo
        {
            get
            {
                return false;
            }
        }
        public override TagInfo NewTagInfoHelper()
        {
            return new EVVARA_MMCC_TagInfo(_UseUnicode);
        }

        /// <summary>
        /// Checks run in order and the first failure decides the status; OverWrite only skips the
        /// duplicate-key check.
        /// </summary>
        public override uint IsValidTagInfo(TagInfo info, bool OverWrite)
        {
            if (info == null)
                return (UInt32)StatusCodes.STATUS_CODE_INVALID_PARAM;
            if (OverWrite == false && ContainsTagInfo(info.HashKey))
            {
                return (uint)StatusCodes.STATUS_CODE_DUPLICATED_NAME;
            }

            if (info.ScopeIndex >= ScopeInfos.Count)
            {
                return (uint)StatusCodes.STATUS_CODE_INVALID_SCOPE_INDEX;
            }
            // Names that the driver API parses as a device address are refused.
            if (IsPLCAddress(info.Name))
            {
                return (uint)StatusCodes.STATUS_CODE_NAME_IS_PLC_ADDR;
            }
            else if (info.FullName.Length > EVVARA_MMCC_TagFile.MAX_STRUCT_COMMAND_NAME_MAX_LENGTH)
            {
                return (uint)StatusCodes.STATUS_CODE_NAME_IS_PLC_ADDR;
            }
            else if (info.FullName.Length == 0)
            {
                return (uint)StatusCodes.STATUS_CODE_NAME_IS_PLC_ADDR;
            }
            // The character class matches a backslash or a comma, and the optional underscore does
            // not change whether a match exists. Any name containing either character, such as
            // "A,B", is refused.
            Regex rx = new Regex(@"_?[\\\,]+");

            Match mc = rx.Match(info.FullName);
            if (mc.Success == true)
            {
                return (uint)StatusCodes.STATUS_CODE_NAME_IS_PLC_ADDR;
            }
            else
            {
                return (uint)StatusCodes.STATUS_CODE_NO_ERROR;
            }
        }

        public override TagDataType NewTagDataTypeHelper()
        {
            return new EVVARA_MMCC_TagDataType(IsUseUnicodeString);
        }

        /// <summary>
        /// Runs in stages and returns at the first problem: base validation, member names, member
        /// lengths against known types, per-type length rules, then offset overlap. The last three
        /// stages show a message box naming a 1-based row before returning
        /// EVVARA_MMCC_ERR_CODE_DATA_POINT_CODE. A type with no member list passes once the base
        /// check does.
        /// </summary>
        public override uint IsValidDataType(TagDataType DataType, bool OverWrite)
        {
            UInt32 Result = base.IsValidDataType(DataType, OverWrite);

            if (Result != 0)
                return Result;


            if (DataType.MemberList != null)
            {
                // Predefined structures are accepted without checking their members.
                for (int nCnt = 0; nCnt < PreDefinedStuctureNames.Length; nCnt++)
                {
                    if (PreDefinedStuctureNames[nCnt] == DataType.Name)
                    {

                        return ((uint)StatusCodes.STATUS_CODE_NO_ERROR); //the PreDefinedStuctureNames structure need not be validated
                    }
                }

                // Only the part of a member name before its first comma is tested; a name with no
                // comma is tested whole.
                foreach (BaseNameTagData MemberTag in DataType.MemberList)
                {
                    // Validate the members that are defined within the structure
                    if (IsPLCAddress(MemberTag.Name.Split(',')[0]))
                    {

                        return ((uint)StatusCodes.STATUS_CODE_NAME_IS_PLC_ADDR);
                    }
                }
                int DataTypeIndex = 0;
                int MemberIndex = 0;
                // For each member whose type name exactly matches a known data type, its length
                // must equal that type's LeafCount. For example, a type with LeafCount 3 against a
                // member length of 2 fails on that row. Members matching no known type go on to
                // the next stage.
                for (MemberIndex = 0; MemberIndex < DataType.MemberList.Count; MemberIndex++)
                {
                    string strDataType = ((EVVARA_MMCC_TagInfo)DataType.MemberList[MemberIndex]).TypeName;
                    for (DataTypeIndex = 0; DataTypeIndex < DataTypes.Count; DataTypeIndex++)
                    {
                        if (strDataType.CompareTo(((EVVARA_MMCC_TagDataType)DataTypes[DataTypeIndex]).Name) == 0)
                        {
                            UInt32 DataTypeLength = ((EVVARA_MMCC_TagDataType)DataTypes[DataTypeIndex]).LeafCount;
                            UInt32 MemberLength = ((EVVARA_MMCC_TagInfo)DataType.MemberList[MemberIndex])._DGVExtrainfo.usLength;
                            if (DataTypeLength != MemberLength)
                            {
                                string LengthMessageText = EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_STRING_LENGTH") + "\n" +
                                                           string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_LINE_NUMBER"), MemberIndex + 1);
                                System.Windows.Forms.MessageBox.Show(LengthMessageText, EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_TITLE_SCHEMA_ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                return EVVARA_MMCC_ERR_CODE_DATA_POINT_CODE;
                            }
                        }
                    }
                }

                // h is incremented before use, so it holds the 1-based row number shown in the
                // message.
                UInt32 h = 0;
                UInt16 rMemberCount = (UInt16)DataType.MemberList.Count;
                foreach (EVVARA_MMCC_TagInfo MemberTag in DataType.MemberList)
                {
                    string TypeName = MemberTag.TypeName;
                    UInt16 usLength = MemberTag._DGVExtrainfo.usLength;
                    h++;
                    // The base type ID derived from the type name picks the allowed lengths in
                    // ValidateStructMembers.
                    byte ucDataTypeID = (byte)TagDataType.GetBaseDataTypeID(TypeName, true);
                    if (!ValidateStructMembers(ucDataTypeID, usLength))
                    {
                        string ErrorMessageText = EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_VALUE_VALIDATE") + "\n" +
                                                  string.Format(EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_LINE_NUMBER"), h);
                        System.Windows.Forms.MessageBox.Show(ErrorMessageText, EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_TITLE_SCHEMA_ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);//err msg
                        return EVVARA_MMCC_ERR_CODE_DATA_POINT_CODE;
                    }
                }

                // Each row keeps the offset, the length and the 1-based original row number, so
                // the row number survives sorting and can be reported.
                UInt32[,] Buffer = new UInt32[rMemberCount, 3];
                h = 0;
                foreach (EVVARA_MMCC_TagInfo MemberTag in DataType.MemberList)
                {
                    Buffer[h, 0] = MemberTag._DGVExtrainfo.ulOffset;
                    Buffer[h, 1] = MemberTag._DGVExtrainfo.usLength;
                    Buffer[h, 2] = h + 1;
                    h++;
                }

                // After sorting by offset, only neighbours need comparing. Offset 0 with length 4
                // against a next offset of 2 gives 4 > 2 and fails, while a next offset of 4
                // passes because touching members are allowed.
                SortByOffset(Buffer, rMemberCount);

                h = 0;
                // With zero or one member no pair is compared, because the comparison is done in a
                // wider signed type and the bound is at most zero.
                for (; h < (rMemberCount - 1); h++)
                {
                    if ((Buffer[h, 0] + Buffer[h, 1]) > Buffer[h + 1, 0])
                    {
                        #region New#2
                        string str_Offset = EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_OFFSET");
                        string str_Length = EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_LENGTH");
                        string str_LineNum = EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SETTING_LINE_NUMBER");

                        string ErrorMessageText;//err msg
                        // The two rows are listed with the smaller original row number first,
                        // whatever their order by offset.
                        if (Buffer[h, 2] < Buffer[h + 1, 2])
                        {
                            ErrorMessageText = EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SCHEMA_ERROR") + "\r\n\t" +
                                                      string.Format(str_LineNum, Buffer[h, 2].ToString() + "    " + str_Offset + Buffer[h, 0].ToString() + ", " + str_Length + Buffer[h, 1]) + "\r\n\t" +
                                                      string.Format(str_LineNum, Buffer[h + 1, 2].ToString() + "    " + str_Offset + Buffer[h + 1, 0].ToString() + ", " + str_Length + Buffer[h + 1, 1]);
                        }
                        else
                        {
                            ErrorMessageText = EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_SCHEMA_ERROR") + "\r\n\t" +
                                                      string.Format(str_LineNum, Buffer[h + 1, 2].ToString() + "    " + str_Offset + Buffer[h + 1, 0].ToString() + ", " + str_Length + Buffer[h + 1, 1]) + "\r\n\t" +
                                                      string.Format(str_LineNum, Buffer[h, 2].ToString() + "    " + str_Offset + Buffer[h, 0].ToString() + ", " + str_Length + Buffer[h, 1]);
                        }

                        System.Windows.Forms.MessageBox.Show(ErrorMessageText, EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_TITLE_SCHEMA_ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        #endregion
                        return EVVARA_MMCC_ERR_CODE_DATA_POINT_CODE;
                    }
                }
               
            }
            return ((uint)StatusCodes.STATUS_CODE_NO_ERROR);
        }
        /// <summary>
        /// Returns whether a length suits a base type ID. The listed IDs take fixed sets of
        /// lengths, the unsupported IDs always fail, and unlisted IDs take any length up to 512.
        /// For example, ID 0x09 with length 3 fails, and an unlisted ID with length 512 passes.
        /// </summary>
        public bool ValidateStructMembers(byte ucDataTypeID, UInt16 usLength)
        {
            switch (ucDataTypeID)
            {
                case 0x01:
                    //BOOL/BYTE		can set[1]
                    if (usLength != 1)
                        return false;
                    break;

                case 0x08:
                    //BYTE			can set[1], [2]
                    if ((usLength != 1) && (usLength != 2))
                        return false;
                    break;

                case 0x09:
                case 0x0A:
                    //DWORD		can set[1], [2], [4]
                    //LONG		can set[1], [2], [4]
                    if ((usLength != 1) && (usLength != 2) && (usLength != 4))
                        return false;
                    break;

                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                    //FLOAT		can set[4]
                    //STRING		can set[4]
                    //TIME		can set[4]
                    //DATETIME	can set[4]
                    if (usLength != 4)
                        return false;
                    break;

                case 0x14:
                    //REAL		can set[8]
                    if (usLength != 8)
                        return false;
                    break;

                case 0x02:			//non supported
                case 0x04:			//non supported
                case 0x05:			//non supported
                case 0x06:			//non supported
                case 0x0C:			//non supported
                case 0x0D:			//non supported
                case 0x0E:			//non supported
                case 0x15:			//non supported
                case 0x16:			//non supported
                case 0x17:			//non supported
                case 0x18:			//non supported
                case 0x19:			//non supported
                    return false;
                // Only the upper bound is checked here, so a length of 0 passes.
                default:
                    //System define		just max length = 512
                    if (usLength > 512)	// normal DataType
                        return false;
                    break;
            }

            return true;
        }
        /// <summary>
        /// Exchange sort on column 0 in ascending order, done in place and in quadratic time. All
        /// three columns are swapped together, so each offset keeps its own length and row number;
        /// with zero or one member nothing runs.
        /// </summary>
        public void SortByOffset(UInt32[,] ulBuf, UInt16 usMemberCount)
        {
            UInt32 i = 0;
            UInt32 j = 0;
            UInt32 ulTemp = 0;

            i = 0;
            for (; i < (usMemberCount - 1); i++)
            {
                j = i + 1;
                for (; j < usMemberCount; j++)
                {
                    if (ulBuf[i, 0] > ulBuf[j, 0])
                    {
                        ulTemp = ulBuf[i, 0];
                        ulBuf[i, 0] = ulBuf[j, 0];
                        ulBuf[j, 0] = ulTemp;

                        ulTemp = ulBuf[i, 1];
                        ulBuf[i, 1] = ulBuf[j, 1];
                        ulBuf[j, 1] = ulTemp;

                        ulTemp = ulBuf[i, 2];
                        ulBuf[i, 2] = ulBuf[j, 2];
                        ulBuf[j, 2] = ulTemp;
                    }
                }
            }
        }
        /// <summary>
        /// Builds one user-defined structure type per predefined name, with members taken from the
        /// matching row of PreDefinedStructureMembers, and adds it to this file's data types.
        /// </summary>
        public void SetDefaultPreDefinedDataTypes()
        {
            for (int nCnt = 0; nCnt < PreDefinedStuctureNames.Length; nCnt++)
            {
                TagDataType DataTypeInfo = null;
                DataTypeInfo = NewTagDataTypeHelper();
                DataTypeInfo.Name = PreDefinedStuctureNames[nCnt];
                DataTypeInfo.Type = ((uint)TagDataType.TypeID.TYPE_USER_DEFINED);
                StructureInfo SubInfo =
                    DataTypeInfo.CreateSubInfo(TagDataType.TypeID.TYPE_USER_DEFINED) as StructureInfo;
                SubInfo.AdditionalInfo = 0;

                System.Collections.ArrayList MemberList = new System.Collections.ArrayList();


                // Each pair becomes a member whose Type is the base type ID looked up from its
                // type name.
                for (int nMember = 0; nMember < PreDefinedStructureMembers[nCnt].Length; nMember += 2)
                {
                    TagInfo MemberTag = NewTagInfoHelper();
                    MemberTag.Name = PreDefinedStructureMembers[nCnt][nMember];
                    MemberTag.TypeName = PreDefinedStructureMembers[nCnt][nMember + 1];
                    MemberTag.Type =
                        (uint)TagDataType.GetBaseDataTypeID(MemberTag.TypeName, true);

                    MemberList.Add(MemberTag);
                }

                SubInfo.MemberList = MemberList;

                DataTypeInfo.SubInfo = SubInfo;

                AddTagDataType(DataTypeInfo, GetAddressInfoList(DataTypeInfo), false);


            }
        }

        /// <summary>
        /// Case-sensitive exact comparison; a null name matches nothing and returns false.
        /// </summary>
        public static bool IsNonSupportedDataType(String DataTypeName)
        {
            foreach (string NonSupportedDataType in NonSupportedDataTypes)
            {
                if (DataTypeName == NonSupportedDataType)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Reads the inherited DriverAPIs once a non-null value is available and reuses it; while
        /// that value is null, each call reads it again.
        /// </summary>
        private IDriverAPIs GetDriverAPIs()
        {
            if (null == _DrvAPIs)
            {
                _DrvAPIs = DriverAPIs;
            }

            return _DrvAPIs;
        }
        /// <summary>
        /// Returns true when the driver API accepts the text as a device address with either value
        /// of its last argument, and the second call runs only if the first does not return 0. The
        /// low byte of Model is passed as the first argument, and AddrInfo is scratch space whose
        /// parsed contents are discarded.
        /// </summary>
        public bool IsPLCAddress(string DeviceAddr)
        {
            byte[] AddrInfo = new byte[GetAddressInfoSize()];
            bool result = true;
            if (0 == GetDriverAPIs().StringToDeviceItem(
                                          (UInt16)(this.Model & 0x00FF)
                                        , DeviceAddr
                                        , ref AddrInfo
                                        , true)
                ||
                0 == GetDriverAPIs().StringToDeviceItem(
                                          (UInt16)(this.Model & 0x00FF)
                                        , DeviceAddr
                                        , ref AddrInfo
                                        , false)
                )
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
    }
}
