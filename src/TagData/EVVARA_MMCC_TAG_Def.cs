/*
 * Holds driver-wide constants and helpers for the tag editor: a per-call resource lookup for
 * localised strings, and a name validator whose rules depend on whether the name is a tag, a data
 * type or a tag set. The validator checks, in order, emptiness, the first character, the optional
 * ASCII-only rule, and then the rules for the given kind of name.
 */
using System;
using System.Reflection;
using System.Resources;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    /// <summary>
    /// 定義情報
    /// </summary>
    public class EVVARA_MMCC_TAG_Def : BradeVel.BaseClasses.EditDriver.TagData.TagDef
    {
        /// <summary>
        /// 配列データタイプの最大次元数（3次元）を定義します。
        /// </summary>
        public const Int32 MAX_ARRAY_DIM = 3;

        /// <summary>
        /// Extension used for global label and structure definition files.
        /// </summary>
        public static readonly string EVVARA_MMCC_FILE_EXTENSION = ".csv";
        /// <summary>TagDataStringのリソースマネージャを取得します。</summary>
        /// <returns>リソースマネージャを返します。</returns>
        public static System.Resources.ResourceManager GetResourceMgr()
        {
            // namespaceを得るにはtypeofを使う。
            string name = string.Format("{0}.TagDataString", typeof(EVVARA_MMCC_TAG_Def).Namespace);
            // A new ResourceManager is built on each call, with base name "<this
            // namespace>.TagDataString" in the executing assembly.
            return new System.Resources.ResourceManager(name, System.Reflection.Assembly.GetExecutingAssembly());
        }
        /// <summary>
        ///  TagDataStringの値を取得します。
        /// </summary>
        /// <param name="name">TagDataStringにあるフィールド名</param>
        /// <returns>TagDataStringの値</returns>        
        public static string GetString(string name)
        {
            // ResourceManager.GetString returns null for a name that is not in the resource.
            return GetResourceMgr().GetString(name);
        }

        /// <summary>タグ名称を表す列挙体です。
        /// <para>NAME_TAG：タグ名／ NAME_DATATYPE：データタイプ名／ NAME_SCOPE：タグセット名</para> 
        /// </summary>
        public enum TagNameTypes
        {
            NAME_TAG = 0,
            NAME_DATATYPE = 1,
            NAME_SCOPE = 2,
        }

        /// <summary>
        /// 構造体のメンバ名の文字数を定義します。
        /// </summary>
        public const Int32 MAX_STRUCT_MEMBER_NAME_LENGTH = 16;

        /// <summary>
        /// 渡された名前が IEC 命名規則1.0 に準拠しているかチェックを行うメソッドです。
        /// </summary>
        /// <param name="strName">チェックを行いたい名前</param>
        /// <param name="MaxNameLength">チェックする名前の長さ</param>
        /// <param name="Type">名前の文字列種別</param>
        /// <param name="IsUseUnicodeString">Unicode 文字列か否か</param>
        /// <returns>名称として有効であれば TRUE、無効であれば FALSE を返します。</returns>
        public static bool IsValidIECNames(string strName, Int32 MaxNameLength, TagNameTypes Type, bool IsUseUnicodeString)
        {
            // Null is always invalid, and an empty name is invalid for every kind except
            // NAME_SCOPE.
            if (strName == null || (strName.Length <= 0 && Type != TagNameTypes.NAME_SCOPE))
                return false;

            if (Type == TagNameTypes.NAME_SCOPE && strName.Length == 0)
                return true;

            // 先頭文字の英数字・アンダースコアチェック
            var regex = new System.Text.RegularExpressions.Regex("^[0-9a-zA-Z_]");
            // The first character must be an ASCII letter, digit or underscore.
            var match = regex.Match(strName);
            if (!match.Success)
                return false;

            // UNICODE文字のチェック
            if (!IsUseUnicodeString)
            {
                // When Unicode is not allowed, the name is rejected if any character lies above
                // 0x7F.
                regex = new System.Text.RegularExpressions.Regex("[^\\x00-\\x7F]");
                // With IsUseUnicodeString false, any character above 0x7F makes the name invalid.
                match = regex.Match(strName);
                if (match.Success)
                    return false;
            }

            switch (Type)
            {
                case TagNameTypes.NAME_DATATYPE:
                    // For data type names, MaxNameLength is the limit, and names reported as
                    // unsupported by the tag file class are refused as reserved.
                    if (strName.Length > MaxNameLength)
                        return false;

                    // 予約語のチェックを行う			
                    if (EVVARA_MMCC_TagFile.IsNonSupportedDataType(strName))
                        return false;

                    // Any run of characters outside word characters, whitespace, brackets, commas,
                    // periods, parentheses, '-' and '+' invalidates the name, so forms like
                    // "INT[0..9]" or "STRING(10)" pass.
                    regex = new System.Text.RegularExpressions.Regex(@"_?[^\d\w\s\[\]\,\.\(\)\-\+]+");
                    match = regex.Match(strName);
                    if (match.Success)
                        return false;
                    break;

                case TagNameTypes.NAME_TAG:
                case TagNameTypes.NAME_SCOPE:
                    // Tag and scope names may contain only ASCII letters, digits and commas.
                    regex = new System.Text.RegularExpressions.Regex(@"_?[^0-9a-zA-Z\,]+");
                    match = regex.Match(strName);
                    if (match.Success)
                        return false;


                    // 構造体部分がちゃんとあるときだけ
                    int count = 0;

                    // The comma count is the length lost by removing commas; "A,B,C" has 2 and
                    // passes, while 3 commas fail.
                    count = strName.Length - strName.Replace(",", "").Length;
                    if (count > 2) // 構造体は2次元まで
                        return false;


                    // 構造体の要素チェック ",member"
                    int member = strName.IndexOf(',');

                    // Example: for "Motor,Speed" only "Motor" (5 characters) is checked against
                    // the 16-character member limit; a name without a comma is checked against 255
                    // characters instead.
                    if (member > 0)
                    {
                        string strChk = strName.Substring(0, member);
                        if (strChk.Length > MAX_STRUCT_MEMBER_NAME_LENGTH)
                            return false;
                    }
                    else
                    {
                        if (strName.Length > 255)
                            return false;
                    }
                    break;
            }
            return true;
        }
    }
}
