// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections.Generic;
using System.IO;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>
    /// Result codes of the tag file's checks (0 = no error).
    /// </summary>
    public enum StatusCodes : uint
    {
        STATUS_CODE_NO_ERROR = 0,
        STATUS_CODE_INVALID_PARAM = 1,
        STATUS_CODE_DUPLICATED_NAME = 2,
        STATUS_CODE_INVALID_SCOPE_INDEX = 3,
        STATUS_CODE_NAME_IS_PLC_ADDR = 4,
        STATUS_CODE_INVALID_NAME = 9,
        STATUS_CODE_DATA_TYPE_IN_USE = 10,
    }

    /// <summary>
    /// The host's type names, its own texts and its error texts.
    /// </summary>
    public class TagDef
    {
        public const uint NO_ERR = 0;

        // Basic type names (as the driver spells them).
        public const string TYPENAME_BOOL = "BOOL";
        public const string TYPENAME_BOOL1 = "BOOL1";
        public const string TYPENAME_BOOL8 = "BOOL8";
        public const string TYPENAME_BYTE = "BYTE";
        public const string TYPENAME_SINT = "SINT";
        public const string TYPENAME_USINT = "USINT";
        public const string TYPENAME_WORD = "WORD";
        public const string TYPENAME_INT = "INT";
        public const string TYPENAME_UINT = "UINT";
        public const string TYPENAME_DWORD = "DWORD";
        public const string TYPENAME_DINT = "DINT";
        public const string TYPENAME_UDINT = "UDINT";
        public const string TYPENAME_REAL = "REAL";
        public const string TYPENAME_TIME = "TIME";
        public const string TYPENAME_TIME_OF_DAY = "TOD";
        public const string TYPENAME_DATE = "DATE";
        public const string TYPENAME_DATE_AND_TIME = "DT";
        public const string TYPENAME_LREAL = "LREAL";
        public const string TYPENAME_LINT = "LINT";
        public const string TYPENAME_ULINT = "ULINT";
        public const string TYPENAME_LTIME = "LTIME";
        public const string TYPENAME_LWORD = "LWORD";

        // Kinds of user-defined data types.
        public const string TYPENAME_STRING = "STRING";
        public const string TYPENAME_STRUCTURE = "STRUCTURE";
        public const string TYPENAME_ARRAY = "ARRAY";
        public const string TYPENAME_ENUM = "ENUM";
        public const string TYPENAME_POINTER = "POINTER";
        public const string TYPENAME_ALIAS = "ALIAS";
        public const string TYPENAME_SUBRANGE = "SUBRANGE";

        /// <summary>Code for an exception that is not a file error.</summary>
        private const uint ERR_UNEXPECTED = 30;
        /// <summary>Code for a file that could not be opened or read.</summary>
        private const uint ERR_FILE_OPEN = 6;

        private static readonly Dictionary<string, string> _Strings = new Dictionary<string, string>
        {
            { "MSG_DELETE_FILE", "The following tag data is no longer used and will be deleted. Continue?" },
            { "TITLE_DELETE_FILE", "Delete tag data" },
            { "IMPORT_FILTER_MODEL", "Tag data files (*.xml)|*.xml" },
            { "FILE_SETTING_MISMATCH", "The file does not match the settings of this driver." },
            { "XML_INFO_IMPORT_SUCCESS", "The import has finished." },
            { "XML_INFO_ANALYZE_SUCCESS", "Analysed." },
            { "MSG_OUT_PUT_LOG_IMPORT", "The import log has been written." },
            { "MSG_ERROR_OUT_PUT_LOG", "The import log could not be written to {0}." },
        };

        private static readonly Dictionary<uint, string> _Errors = new Dictionary<uint, string>
        {
            { (uint)StatusCodes.STATUS_CODE_INVALID_PARAM, "The setting is not valid." },
            { (uint)StatusCodes.STATUS_CODE_DUPLICATED_NAME, "The name is already used." },
            { (uint)StatusCodes.STATUS_CODE_INVALID_SCOPE_INDEX, "The scope does not exist." },
            { (uint)StatusCodes.STATUS_CODE_NAME_IS_PLC_ADDR, "The name is not valid: it is a device address, too long, empty or contains '\\' or ','." },
            { (uint)StatusCodes.STATUS_CODE_INVALID_NAME, "The name is not valid." },
            { (uint)StatusCodes.STATUS_CODE_DATA_TYPE_IN_USE, "The data type {0} is used by a tag or another data type." },
            { 5, "The file is not a file that can be imported." },
            { ERR_FILE_OPEN, "The file could not be opened." },
            { 7, "The file does not match the settings of this driver." },
            { 8, "The command code is already used by another command." },
            { 25, "The number of array dimensions or a bound is out of range." },
            { 27, "The number of structure members is out of range." },
            { 28, "A member name is used twice." },
            { 29, "A member name is not valid." },
            { ERR_UNEXPECTED, "The file could not be read." },
            { 37, "It was not deleted." },
            { uint.MaxValue, "No data type kind is selected." },
        };

        public TagDef()
        {
        }

        /// <summary>The host's text for a key; an unknown key gives the key itself.</summary>
        public static string GetString(string key)
        {
            string text;
            if (key != null && _Strings.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        /// <summary>
        /// The text for an error code. When arg is given, it fills {0}, or is appended when the
        /// text has no {0}; with no arg, {0} stays for the caller to fill.
        /// </summary>
        public static string GetErrorString(uint code, string arg)
        {
            string text;
            if (!_Errors.TryGetValue(code, out text))
            {
                text = string.Format("Error (code {0}).", code);
            }
            if (string.IsNullOrEmpty(arg))
            {
                return text;
            }
            if (text.Contains("{0}"))
            {
                return text.Replace("{0}", arg);
            }
            return text + " (" + arg + ")";
        }

        /// <summary>The import error code for an exception.</summary>
        public static uint GetErrorCodeFromErrorException(Exception ex)
        {
            if (ex is IOException || ex is UnauthorizedAccessException)
            {
                return ERR_FILE_OPEN;
            }
            return ERR_UNEXPECTED;
        }
    }
}
