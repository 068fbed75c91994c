/*
 * Describes this driver's data-type catalogue. It sets the limits the driver uses (100 structure
 * members, 4096 for string data) and decides which type names count as basic types or as bases for
 * user-defined types. It also supplies the factories that create this driver's subrange,
 * structure, array, data-type and tag-info objects. Each factory passes IsUseUnicodeString on, so
 * objects built from one instance share its Unicode setting. Data-type names go through the shared
 * IEC name check using the data-type name rules.
 */
namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    /// <summary>
    /// EVVARA_MMCC TagDataType
    /// </summary>
    public class EVVARA_MMCC_TagDataType
        : BradeVel.BaseClasses.EditDriver.TagData.TagDataType
    {
        #region Define
        /// <summary>
        /// 構造データ型のメンバ数上限
        /// </summary>
        public const uint EVVARA_MMCC_MAX_STRUCT_MEMBER_NUM = 100;
        /// <summary>
        /// Structure Member Length
        /// </summary>
        public enum StructureMemberLength
        {
            /// <summary>
            /// Not define 
            /// </summary>
            Undefined = 0,
            /// <summary>
            /// 1byte
            /// </summary>
            Length_1 = 1,
            /// <summary>
            /// 2byte
            /// </summary>
            Length_2 = 2,
            /// <summary>
            /// 3byte
            /// </summary>
            Length_3 = 3,
            /// <summary>
            /// 4byte
            /// </summary>
            Length_4 = 4,
            /// <summary>
            /// 8byte
            /// </summary>
            Length_8 = 8,
            /// <summary>
            /// 512byte
            /// </summary>
            Length_512 = 512,
            /// <summary>
            /// Max
            /// </summary>
            Length_Max = 513,
        }
        #endregion Define

        #region Constructor
        /// <summary>
        /// EVVARA_MMCC TagDataType
        /// </summary>
        public EVVARA_MMCC_TagDataType(bool UseUnicode)
            : base(UseUnicode)
        {

        }
        #endregion Constructor
        #region public - Methods
        /// <summary>
        /// 文字列型の最大データ量を返す
        /// </summary>
        /// <returns>文字列型の最大データ量</returns>
        public override uint GetMaxDataSize4String()
        {
            // The value is fixed and does not depend on the Unicode setting.
            return 4096;
        }
        /// <summary>
        /// 名称の確認
        /// </summary>
        /// <param name="strName">名称</param>
        /// <param name="MaxNameLength">最大文字数</param>
        /// <returns>true:OK,false:NG</returns>
        public override bool IsValidName(string strName, int MaxNameLength)
        {
            // MaxNameLength is not used: the limit passed on is always 255. The check applies
            // data-type name rules, not the tag-name rules that structure members use.
            return EVVARA_MMCC_TAG_Def.IsValidIECNames(strName, 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_DATATYPE, IsUseUnicodeString);
        }
        #endregion public - Methods
        #region protected - Methods
        /// <summary>
        /// 基本データ型としてサポートされているか
        /// </summary>
        /// <param name="typename">データ型名</param>
        /// <returns>true:サポート,false:非サポート</returns>
        protected override bool IsSupportBasicDataType(string typename)
        {
            // Only the names listed here return true. Any other name returns false, including the
            // composite kinds such as string, structure and array that the basement check below
            // accepts.
            switch (typename)
            {
                case EVVARA_MMCC_TAG_Def.TYPENAME_BOOL:
                case EVVARA_MMCC_TAG_Def.TYPENAME_BYTE:
                case EVVARA_MMCC_TAG_Def.TYPENAME_WORD:
                case EVVARA_MMCC_TAG_Def.TYPENAME_INT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_UINT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_DWORD:
                case EVVARA_MMCC_TAG_Def.TYPENAME_DINT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_SINT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_USINT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_UDINT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_REAL:
                case EVVARA_MMCC_TAG_Def.TYPENAME_LREAL:
                case EVVARA_MMCC_TAG_Def.TYPENAME_BOOL1:
                case EVVARA_MMCC_TAG_Def.TYPENAME_BOOL8:
                case EVVARA_MMCC_TAG_Def.TYPENAME_TIME:
                case EVVARA_MMCC_TAG_Def.TYPENAME_TIME_OF_DAY:
                case EVVARA_MMCC_TAG_Def.TYPENAME_DATE:
                case EVVARA_MMCC_TAG_Def.TYPENAME_DATE_AND_TIME:
                case EVVARA_MMCC_TAG_Def.TYPENAME_LINT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_ULINT:
                case EVVARA_MMCC_TAG_Def.TYPENAME_LTIME:
                case EVVARA_MMCC_TAG_Def.TYPENAME_LWORD:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Create New SubRangeInfo Helper
        /// </summary>
        /// <returns>Subrange型情報クラス</returns>
        protected override BradeVel.BaseClasses.EditDriver.TagData.BaseSubDataType NewSubRangeInfoHelper()
        {
            // Subrange types created here use this driver's accepted base types and their fixed
            // ranges.
            return new EVVARA_MMCC_SubRangeInfo(IsUseUnicodeString);
        }
        /// <summary>
        /// ユーザー定義データ型の基本型としてサポートされているか
        /// </summary>
        /// <param name="typename">データ型名</param>
        /// <returns>true:サポート,false:非サポート</returns>
        protected override bool IsSupportUserDefinedBasementDataType(string typename)
        {
            // These seven composite or derived kinds are accepted as bases for user-defined types;
            // any other name returns false.
            switch (typename)
            {
                case EVVARA_MMCC_TAG_Def.TYPENAME_STRING:
                case EVVARA_MMCC_TAG_Def.TYPENAME_STRUCTURE:
                case EVVARA_MMCC_TAG_Def.TYPENAME_ARRAY:
                case EVVARA_MMCC_TAG_Def.TYPENAME_ENUM:
                case EVVARA_MMCC_TAG_Def.TYPENAME_POINTER:
                case EVVARA_MMCC_TAG_Def.TYPENAME_ALIAS:
                case EVVARA_MMCC_TAG_Def.TYPENAME_SUBRANGE:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Create New StructureInfo Helper
        /// </summary>
        /// <returns>構造型情報クラス</returns>
        protected override BradeVel.BaseClasses.EditDriver.TagData.BaseSubDataType NewStructureInfoHelper()
        {
            // Structures created here apply the 1..100 member limit and the duplicate member-name
            // rule during validation.
            return new EVVARA_MMCC_StructureInfo(IsUseUnicodeString);
        }
        /// <summary>
        /// Create New ArrayInfo Helper
        /// </summary>
        /// <returns>0以上の配列型情報クラス</returns>
        protected override BradeVel.BaseClasses.EditDriver.TagData.BaseSubDataType NewArrayInfoHelper()
        {
            // Arrays created here accept only 1 to 3 dimensions during validation.
            return new EVVARA_MMCC_ArrayInfo(IsUseUnicodeString);
        }

        /// <summary>
        /// Create New TagDataType Helper
        /// </summary>
        /// <returns>TagDataType</returns>
        protected override BradeVel.BaseClasses.EditDriver.TagData.TagDataType NewTagDataTypeHelper()
        {
            // New data types created through this factory stay this driver's catalogue type and
            // keep the same Unicode setting.
            return new EVVARA_MMCC_TagDataType(IsUseUnicodeString);
        }
        /// <summary>
        /// Create New TagInfo Helper
        /// </summary>
        /// <returns>TagInfo</returns>
        protected virtual BradeVel.BaseClasses.EditDriver.TagData.TagInfo NewTagInfoHelper()
        {
            // This is declared virtual rather than override, so subclasses may replace it. It
            // builds the same tag type that the structure's member factory creates.
            return new EVVARA_MMCC_TagInfo(IsUseUnicodeString);
        }
        #endregion protected - Methods

    }
}
