/*
 * Reads a tab-separated global label export and turns each row into a TagInfo label, building
 * array, string and structure data types as it goes. Open must run first: it loads the file into
 * _GlobalLabelsTable and sets the name, type and comment column ordinals that GetAnalyzeData then
 * reads. GetAnalyzeData resolves each label's type through GetDataType, which tries the tag file,
 * then the handler's cache _ImportDataTypeList, and otherwise builds a new type. Building a type
 * can recurse into array base types and structure members. Structure types come from a separate
 * csv named after the type, in the import file's folder, and every cached type is returned with
 * the labels and an ImportLog of per-row results.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Form;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    // 終了値
    public class RETURN_CODE
    {
        /// <summary>
        /// Status codes returned by Open and ImportCSVFile; in this handler those methods only ever
        /// produce SUCCESS or ERROR.
        /// </summary>
        public const int SUCCESS = 0; // 正常終了
        public const int CANCEL = 1; // キャンセル
        public const int ERROR = -1; // 一般エラー
        public const int DLL_NOT_FOUND = -2; // DLLが見つからない
    }


    #region EVVARA_MMCC_ImportHandler
    /// <summary>
    /// csvファイルの中身を解析し、ImportLogに詰める。
    /// </summary>
    public class EVVARA_MMCC_ImportHandler : ICounterOwner
    {
        #region プログラム判別用情報
        // データタイプID
        private const int EVVARA_MMCC_DATATYPE_STRING = 27;
        /// <summary>
        /// GetDataType also returns the pointer ID for any unsupported type name, so callers treat
        /// it as "reject this label" rather than as a real pointer type.
        /// </summary>
        private const int EVVARA_MMCC_DATATYPE_POINTER = 31;
        private const int EVVARA_MMCC_DATATYPE_ARRAY = 37;
        private const int EVVARA_MMCC_DATATYPE_STRUCT = 38;

        // ラベル(=Global Labels.csvの変数名)の 列Index
        private const int EVVARA_MMCC_LABEL_NAME_DEFAULT_INDEX = 1;

        // Data型の 列Index
        private const int EVVARA_MMCC_DATA_TYPE_DEFAULT_INDEX = 2;

        // コメント の 列Index
        private const int EVVARA_MMCC_COMMENT_DEFAULT_INDEX = 7;

        /// <summary>
        /// The default comment column is index 7, so the positional fallback in Open needs at least
        /// 8 columns for that index to exist.
        /// </summary>
        private const int EVVARA_MMCC_GLOBAL_LABELS_CSV_MIN_COLUMNS = 8;

        /// <summary>
        /// Structure files only need the name (index 1) and type (index 2) columns, so 3 columns is
        /// enough for the positional fallback.
        /// </summary>
        private const int EVVARA_MMCC_STRUCTURE_CSV_MIN_COLUMNS = 3;
        #endregion

        /// タグファイル
        private EVVARA_MMCC_TagFile _TagFile = null; //null

        /// 解析時の要素カウンタ
        protected BradeVel.BaseClasses.EditDriver.TagData.Counter _AnalyzeCounter = null;

        /// analyze時のログポインタ
        private ImportLog _importLog = null;

        /// 進捗状況ダイアログ。
        private TagDataProgressForm _ProgressDlg = null; //null

        // インポートファイルのフルパス
        private string _filepath;

        /// ラベルの列Index
        private int _LabelNameIndex;

        /// 型の列Index
        private int _DataTypeIndex;

        /// コメントの列Index
        private int _CommentIndex;

        /// csvデータを入れておくDataTableクラス
        private DataTable _GlobalLabelsTable = null;

        /// インポート中のデータタイプリストハッシュ
        private Hashtable _ImportDataTypeList = null; // null

        /// <summary>
        /// Explicit ICounterOwner member read by the progress dialog; it returns null until
        /// GetAnalyzeData creates a fresh counter.
        /// </summary>
        Counter ICounterOwner.Counter
        {
            get
            {
                return _AnalyzeCounter;
            }
        }
        /// コンストラクタ
        /// <param name="progDlg">進捗状況ダイアログ</param>
        /// <param name="File">EVVARA_MMCC TagFileインスタンス</param>
        /// <param name="filepath">インポートcsvファイルのフルパス</param>
        public EVVARA_MMCC_ImportHandler(TagDataProgressForm progDlg, EVVARA_MMCC_TagFile File, string filepath)
        {
            _ProgressDlg = progDlg;
            _TagFile = File;
            _filepath = filepath;
            // The type cache is created only here and GetAnalyzeData never clears it, so types
            // built during one analysis stay visible to a later call on the same handler.
            _ImportDataTypeList = new Hashtable();
        }

        /// <summary>
        /// ファイルのオープン処理
        /// </summary>
        /// <returns>ステータス</returns>
        public int Open()
        {
            // Any failure while reading or parsing the file is already folded into ERROR by
            // ImportCSVFile.
            int ret;
            // csvファイルを読み込む。
            ret = ImportCSVFile(_filepath, out _GlobalLabelsTable);

            if (ret != RETURN_CODE.SUCCESS)
            {
                return ret;
            }

            // Column positions are chosen from English headers first, then Japanese headers, and
            // finally fixed positions. A file with 8 or more columns but unrecognised headers is
            // read by position rather than rejected.
            if (_GlobalLabelsTable.Columns.Contains("Label Name") &&
                _GlobalLabelsTable.Columns.Contains("Data Type") &&
                _GlobalLabelsTable.Columns.Contains("Comment"))
            {
                // Ordinals are stored so that GetAnalyzeData can index DataRow.ItemArray directly
                // for every row.
                _LabelNameIndex = _GlobalLabelsTable.Columns["Label Name"].Ordinal;
                _DataTypeIndex = _GlobalLabelsTable.Columns["Data Type"].Ordinal;
                _CommentIndex = _GlobalLabelsTable.Columns["Comment"].Ordinal;
            }
            else if (_GlobalLabelsTable.Columns.Contains("ラベル名") &&
                _GlobalLabelsTable.Columns.Contains("データ型") &&
                _GlobalLabelsTable.Columns.Contains("コメント"))
            {
                _LabelNameIndex = _GlobalLabelsTable.Columns["ラベル名"].Ordinal;
                _DataTypeIndex = _GlobalLabelsTable.Columns["データ型"].Ordinal;
                _CommentIndex = _GlobalLabelsTable.Columns["コメント"].Ordinal;
            }
            else if (_GlobalLabelsTable.Columns.Count >= EVVARA_MMCC_GLOBAL_LABELS_CSV_MIN_COLUMNS)
            {
                _LabelNameIndex = EVVARA_MMCC_LABEL_NAME_DEFAULT_INDEX;
                _DataTypeIndex = EVVARA_MMCC_DATA_TYPE_DEFAULT_INDEX;
                _CommentIndex = EVVARA_MMCC_COMMENT_DEFAULT_INDEX;
            }
            else
            {
                // Fewer than 8 columns with neither header set leaves no usable comment column, so
                // the file is refused.
                return RETURN_CODE.ERROR;
            }
            return RETURN_CODE.SUCCESS;
        }

        /// <summary>
        /// 解析を行う
        /// </summary>
        /// <param name="DataTypeList">ダイアログが抱えているデータリストの参照</param>
        /// <param name="LabelList">ダイアログが抱えているラベルリストの参照</param>
        /// <returns>ステータス</returns>
        public ImportLog GetAnalyzeData(out ArrayList DataTypeList, out ArrayList LabelList)
        {
            // Both output lists are always new, so the caller gets empty lists rather than null
            // even when a fatal error stops the analysis.
            DataTypeList = new ArrayList();
            LabelList = new ArrayList();
            // A new counter is created for each analysis and handed to the dialog before Show, so
            // the dialog never reads the previous run's counter.
            _AnalyzeCounter = new Counter();

            // 進捗ダイアログにカウンタの所有者を渡す
            _ProgressDlg.SetCounterOwner(this);

            _importLog = new ImportLog(ImportLog.WorkKind.Analyze, _filepath);
            _ProgressDlg.Show();


            /////////////// 開始!! ///////////////
            try
            {

                //============================================================
                // ラベルのデータタイプを決定する
                // (配列、構造体、文字列のデータタイプはこの時に作成する)
                //============================================================
                foreach (DataRow dr in _GlobalLabelsTable.Rows)
                {
                    // Each data row yields at most one label; rows whose type is unsupported or
                    // resolves to the pointer ID are logged and skipped.
                    TagInfo LabelInfo = _TagFile.NewTagInfoHelper();
                    LabelInfo.Name = dr.ItemArray[_LabelNameIndex].ToString();  // 名前
                    LabelInfo.TypeName = dr.ItemArray[_DataTypeIndex].ToString();  // 型

                    // 型名からデータタイプIDを取得
                    LabelInfo.Type = GetDataType(LabelInfo.TypeName);

                    // For an unsupported name, GetDataType has already logged a DataType error, so
                    // such a row produces both a DataType error and this Tag error.
                    if (EVVARA_MMCC_TagFile.IsNonSupportedDataType(LabelInfo.TypeName) || LabelInfo.Type == EVVARA_MMCC_DATATYPE_POINTER)
                    {

                        _importLog.AddLog(ImportLog.DataKind.Tag,
                                          BradeVel.BaseClasses.EditDriver.TagData.LogList.LogKind.Error,
                                          LabelInfo.Name,
                                          string.Format(EVVARA_MMCC_TAG_Def.GetString("IMPORT_ERR_UNSUPPORTED_TYPE"), LabelInfo.TypeName));

                        _importLog[ImportLog.DataKind.Tag].ErrorCount++;
                        continue;
                    }

                    // 配列はラベルの型名を配列データタイプ名にする
                    if (LabelInfo.Type == (uint)EVVARA_MMCC_DATATYPE_ARRAY)
                    {
                        // Example: "ARRAY[1..3] OF INT" splits into "INT[1..3]", "INT" and
                        // "[1..3]", so the label's type name becomes "INT[1..3]", matching the
                        // name under which GetDataTypeArray cached the array type.
                        string[] DataTypeDimension = SplitArrayString(LabelInfo.TypeName);
                        if (DataTypeDimension != null && DataTypeDimension.Length >= 3)
                        {
                            LabelInfo.TypeName = DataTypeDimension[0];  // 配列をラベルの型変更
                                                                        // indexの境界値はデータタイプに定義される。
                        }
                    }

                    // 文字列の括弧を書き換えて変更
                    if (LabelInfo.Type == EVVARA_MMCC_DATATYPE_STRING)
                    {
                        // The label must use the same parenthesised form, for example STRING(10),
                        // that GetDataTypeString uses as the cache and tag file key.
                        LabelInfo.TypeName = LabelInfo.TypeName.Replace('[', '(');
                        LabelInfo.TypeName = LabelInfo.TypeName.Replace(']', ')');
                    }

                    // The comment is read only for labels that reach this point; a type ID of 0
                    // (unresolved) is not treated as an error and the label is still added.
                    LabelInfo.Comment = dr.ItemArray[_CommentIndex].ToString();  // コメント
                    LabelInfo.SetCommentFlag();

                    LabelList.Add(LabelInfo);

                    _importLog.AddLogWithResource(ImportLog.DataKind.Tag,
                                                  BradeVel.BaseClasses.EditDriver.TagData.LogList.LogKind.Comment,
                                                  LabelInfo.Name,
                                                  "XML_INFO_ANALYZE_SUCCESS");
                    _importLog[ImportLog.DataKind.Tag].SuccessCount += 1;
                }


                //============================================
                //  作成したデータタイプを登録する部分
                //============================================
                // 構造体、配列、文字列の場合は準備した_ImportDataTypeList全てを登録する。
                foreach (string key in _ImportDataTypeList.Keys)
                {
                    // Every type created during analysis goes back to the caller, including types
                    // pulled in only as array bases or structure members. Hashtable key order is
                    // unspecified, so the list order is not the order of discovery.
                    TagDataType DataType = (TagDataType)_ImportDataTypeList[key];
                    DataTypeList.Add(DataType);
                    _importLog.AddLogWithResource(ImportLog.DataKind.DataType,
                                                  LogList.LogKind.Comment,
                                                  DataType.Name,
                                                  "XML_INFO_ANALYZE_SUCCESS");
                    _importLog[ImportLog.DataKind.DataType].SuccessCount += 1;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the whole analysis; labels and types already added stay in the
                // output lists, and the log records the error code.
                _importLog.FatalError = TagDef.GetErrorCodeFromErrorException(ex);
            }
            finally
            {
                // The dialog is closed on both success and failure, since the exception is
                // swallowed here rather than passed to the caller.
                _ProgressDlg.Close();
            }
            return _importLog;
        }

        /// <summary>
        /// データ型名からデータタイプIDを取得します
        /// </summary>
        /// <param name="DataTypeName">データ型名</param>
        /// <returns>データタイプID</returns>
        private uint GetDataType(string DataTypeName)
        {
            // Lookup order matters: existing tag file types win over types built during this
            // import, and a non-zero result is the known ID.
            uint Ret = _TagFile.GetDataTypeNo(DataTypeName);
            if (Ret != 0)
            {
                // 戻りが0以外は存在するデータタイプIDであるので、使用する
                return Ret;
            }

            // インポート中に作成済みのデータタイプならそのIDを使う。
            if (_ImportDataTypeList.Contains(DataTypeName))
            {
                TagDataType DataType = (TagDataType)_ImportDataTypeList[DataTypeName];
                return DataType.Type;
            }

            // Both "ARRAY[" and "ARRAY " prefixes are accepted, so "ARRAY [0..9] OF INT" is also
            // parsed as an array.
            if (DataTypeName.Length >= 6)
            {
                if (DataTypeName.Substring(0, 6) == "ARRAY[" || DataTypeName.Substring(0, 6) == "ARRAY ")
                {
                    return GetDataTypeArray(DataTypeName);
                }
            }

            if (DataTypeName.Length >= 7)
            {
                if (DataTypeName.Substring(0, 7) == "STRING[" ||
                    DataTypeName.Substring(0, 7) == "STRING(")
                {
                    return GetDataTypeString(DataTypeName);
                }
            }

            // Only names that matched no known, cached, array or string form reach this check; an
            // unsupported name is logged once here and mapped to the pointer ID.
            if (EVVARA_MMCC_TagFile.IsNonSupportedDataType(DataTypeName))
            {
                _importLog.AddLog(ImportLog.DataKind.DataType,
                                  LogList.LogKind.Error,
                                  DataTypeName,
                                  EVVARA_MMCC_TAG_Def.GetResourceMgr().GetString("IMPORT_ERROR_POINTER"));
                _importLog[ImportLog.DataKind.DataType].ErrorCount++;
                return EVVARA_MMCC_DATATYPE_POINTER;
            }

            // Any remaining name is treated as a possible structure; 0 comes back when no matching
            // csv file is found or it cannot be read.
            return GetDataTypeStructure(DataTypeName);
        }

        /// <summary>
        /// データ型名から配列型データタイプIDを取得します
        /// </summary>
        /// <param name="DataTypeName">配列データタイプ</param>
        /// <returns>データタイプID</returns>
        private uint GetDataTypeArray(string DataTypeName)
        {
            // Example: "ARRAY[0..9] OF WORD" gives ArrayTypeName "WORD[0..9]", BaseTypeName "WORD"
            // and DimensionString "[0..9]".
            string ArrayTypeName,     // データタイプ名  ex) Type1[1..3]
                    DimensionString,    // 配列要素部      ex) [1..3]
                    BaseTypeName;   // ベースのデータタイプ名

            // 配列の要素を次元情報分割する
            string[] TypeInfo = SplitArrayString(DataTypeName);
            if (TypeInfo != null && TypeInfo.Length >= 3)
            {
                DimensionString = TypeInfo[2];
                BaseTypeName = TypeInfo[1];
                ArrayTypeName = TypeInfo[0];

                //--------------------------------------------
                // 既に登録されている配列なら、この配列型を使う
                //--------------------------------------------
                if (_TagFile.GetDataTypeNo(ArrayTypeName) != 0)
                {
                    // Already-known arrays return the array ID without rebuilding, so the first
                    // definition under a given name is kept.
                    return EVVARA_MMCC_DATATYPE_ARRAY;
                }
                if (_ImportDataTypeList.Contains(ArrayTypeName))
                {
                    return EVVARA_MMCC_DATATYPE_ARRAY;
                }

                // ARRAY[1..3] of TYPE1の時、TYPE1のIDが返ってくる
                uint BaseTypeNo = GetDataType(BaseTypeName);
                // Recursing through GetDataType may itself create and cache string, structure or
                // nested array types for the base before this array is built.
                if (BaseTypeNo == EVVARA_MMCC_DATATYPE_POINTER) // BaseTypeがポインタだったら、このデータの取得をあきらめる 
                    return EVVARA_MMCC_DATATYPE_POINTER;

                // ベースタイプが取得できたら、<ARRAY要素部分>を保持した配列型データタイプを作成
                if (BaseTypeNo != 0)
                {
                    // 未登録の配列の場合、配列用ID(37)で作成する
                    TagDataType ArrayTypeInfo = _TagFile.NewTagDataTypeHelper();
                    ArrayTypeInfo.Name = ArrayTypeName;
                    ArrayTypeInfo.Type = EVVARA_MMCC_DATATYPE_ARRAY;

                    // データタイプサブ部を設定
                    ArrayTypeInfo.SubInfo = ArrayTypeInfo.CreateSubInfo(BradeVel.BaseClasses.EditDriver.TagData.TagDataType.TypeID.Array);
                    if (BaseTypeNo == EVVARA_MMCC_DATATYPE_ARRAY ||
                        BaseTypeNo == EVVARA_MMCC_DATATYPE_STRING ||
                        BaseTypeNo == EVVARA_MMCC_DATATYPE_STRUCT)
                    {
                        // For composite bases the ID is the generic category (array, string or
                        // struct), so the specific type is identified by the name taken from the
                        // declaration.
                        ArrayTypeInfo.SubInfo.BaseType = BaseTypeNo;
                        ArrayTypeInfo.SubInfo.BaseTypeName = BaseTypeName;
                    }
                    else
                    {
                        // For elementary bases the tag file's own number and canonical name are
                        // stored, replacing the spelling used in the csv.
                        ArrayTypeInfo.SubInfo.BaseType = _TagFile.GetDataTypeNo(BaseTypeName);
                        ArrayTypeInfo.SubInfo.BaseTypeName = _TagFile.GetDataTypeName(ArrayTypeInfo.SubInfo.BaseType);

                    }
                    // 配列次元情報を整理して、登録
                    ArrayInfo info = (ArrayInfo)ArrayTypeInfo.SubInfo;
                    ArrayList list = GetDimensions(DimensionString);
                    // A dimension part that does not parse into a lower and upper bound is
                    // dropped; if none remain, no type is cached and 0 is returned.
                    if (list.Count < 1)
                        return 0;

                    foreach (ArrayInfo.DimensionInfo di in list)
                    {
                        info.DimensionList.Add(di);
                    }


                    // The type is cached under the element-plus-dimension name, the same key
                    // GetAnalyzeData and structure members use as their TypeName.
                    _ImportDataTypeList[ArrayTypeName] = ArrayTypeInfo;
                    return EVVARA_MMCC_DATATYPE_ARRAY;
                }
            }
            // Unparseable declarations and bases that resolve to 0 both give 0, the "unknown type"
            // result.
            return 0;
        }

        /// <summary>
        /// Splits "ARRAY[lo..hi] OF BASE" into [0] base plus dimensions, [1] base, [2] bracketed
        /// dimensions. It relies on the fixed five characters "] OF " after the first ']', so the
        /// base starts at CloseBracket + 5. A null result means no brackets or nothing after " OF
        /// ".
        /// </summary>
        private string[] SplitArrayString(string ArrayString)
        {
            int OpenBracket = ArrayString.IndexOf('[');
            int CloseBracket = ArrayString.IndexOf(']');
            if (OpenBracket == -1 ||
                CloseBracket == -1 ||
                ArrayString.Length < CloseBracket + 6)  //ARRAY[]のデータ部分のみは無効なので
            {
                return null;
            }

            string[] TypeInfo = new string[3];

            // The dimension text keeps its brackets, for example "[1..3]" or "[0..1,0..4]",
            // because GetDimensions strips them.
            TypeInfo[2] = ArrayString.Substring(OpenBracket, CloseBracket + 1 - OpenBracket);
            TypeInfo[1] = ArrayString.Substring(CloseBracket + 5);

            // Type1 of stringの時の対処
            if (TypeInfo[1].Length >= 7 && TypeInfo[1].Substring(0, 7) == "STRING[")
            {
                // A string base is rewritten as, for example, STRING(10) so it matches the key
                // under which GetDataTypeString caches it.
                TypeInfo[1] = TypeInfo[1].Replace("[", "(");
                TypeInfo[1] = TypeInfo[1].Replace("]", ")");
            }

            TypeInfo[0] = TypeInfo[1] + TypeInfo[2];
            return TypeInfo;
        }

        /// <summary>
        /// 配列要素の次元部分から次元リストを作成します
        /// </summary>
        /// <param name="ArrayElement">配列要素部</param>
        /// <returns>配列要素</returns>
        private ArrayList GetDimensions(string ArrayElement)
        {
            ArrayList Dims = new ArrayList();
            // Input from SplitArrayString always starts with '[' and ends with ']', so the
            // brackets are stripped and the text is split on commas, one part per dimension.
            if (ArrayElement.Length >= 6 || ArrayElement[0] == '[' || ArrayElement[ArrayElement.Length - 1] == ']')
            {
                ArrayElement = ArrayElement.Replace("[", "");
                ArrayElement = ArrayElement.Replace("]", "");

                string[] Dim = ArrayElement.Split(new char[] { ',' });

                foreach (string tmp in Dim)
                {
                    // Each dimension gets its own DimensionInfo.
                    ArrayInfo.DimensionInfo Info = new ArrayInfo.DimensionInfo();
                    // Example: "0..9" becomes "0.9" and splits into "0" and "9"; a part that does
                    // not give exactly two pieces is skipped.
                    string str = tmp.Replace("..", ".");
                    string[] ranges = str.Split(new char[] { '.' });

                    if (ranges.Length == 2)
                    {
                        // 変換に失敗した時は境界値を0にする
                        try
                        {
                            // int.Parse accepts surrounding spaces, so "0..9, 1..2" still yields
                            // two dimensions.
                            Info.LowerBound = int.Parse(ranges[0]);

                            Info.UpperBound = int.Parse(ranges[1]);
                        }
                        catch
                        {
                            // A part with two pieces but non-numeric bounds is still added, as a
                            // dimension with both bounds 0.
                            Info.LowerBound = 0;
                            Info.UpperBound = 0;
                        }
                        Dims.Add(Info);
                    }
                }
            }
            return Dims;
        }


        /// <summary>
        /// 文字列型のデータタイプを整理する
        ///  (Ex "STRING[10]"は "STRING(10)"として登録される)
        /// </summary>
        /// <param name="DataTypeName">文字列データタイプ</param>
        /// <returns>データタイプID</returns>
        private uint GetDataTypeString(string DataTypeName)
        {
            DataTypeName = DataTypeName.Replace('[', '(');
            DataTypeName = DataTypeName.Replace(']', ')');
            int OpenBracket = DataTypeName.IndexOf('(');
            int CloseBracket = DataTypeName.IndexOf(')');
            // At least one character must sit between the parentheses; "STRING()" is rejected with
            // 0.
            if (OpenBracket == -1 || CloseBracket == -1 || (CloseBracket - OpenBracket) < 2)
                return 0;

            //--------------------------------------------
            // 既に登録されている文字列型なら、この型を使う
            //--------------------------------------------
            if (_TagFile.GetDataTypeNo(DataTypeName) != 0)
            {
                // Registered or already-built string types are reused by their parenthesised name
                // without parsing the length again.
                return EVVARA_MMCC_DATATYPE_STRING;
            }

            if (_ImportDataTypeList.Contains(DataTypeName))
            {
                return EVVARA_MMCC_DATATYPE_STRING;
            }



            TagDataType StringInfo = _TagFile.NewTagDataTypeHelper();
            StringInfo.Type = EVVARA_MMCC_DATATYPE_STRING;
            StringInfo.Name = DataTypeName;

            // データサイズは文字数 * 8ビット
            try
            {
                // Example: "STRING(10)" gives a length of 10 and a DataSize of 80 bits; a
                // non-numeric or negative length makes uint.Parse throw, and 0 is returned with no
                // type cached.
                StringInfo.DataSize = uint.Parse(DataTypeName.Substring(OpenBracket + 1, CloseBracket - (OpenBracket + 1)));
                StringInfo.DataSize *= 8;
            }
            catch
            {
                return 0;
            }

            // Later labels with the same length then hit the cache check above.
            _ImportDataTypeList[DataTypeName] = StringInfo;
            return EVVARA_MMCC_DATATYPE_STRING;
        }


        /// <summary>
        /// データ型名から構造体型データタイプIDを取得します
        /// </summary>
        /// <param name="DataTypeName">構造体データタイプ</param>
        /// <returns>データタイプID</returns>
        private uint GetDataTypeStructure(string DataTypeName)
        {

            // Structure definitions must sit in the same folder as the global label file, one csv
            // per structure, named exactly after the type.
            string StructureFileFolder = Path.GetDirectoryName(_filepath);

            // インポートファイルと同じフォルダに構造体名のcsvファイルがあるかを確認する。
            string StructureFileName = DataTypeName + ".csv";
            string StructureFile = Path.Combine(StructureFileFolder, StructureFileName);

            // EVVARA_MMCCは一つのcsvファイルが一つのデータタイプ構造体にしかないため、
            // 対応したcsvファイルが見つからない場合は終了
            if (!File.Exists(StructureFile))
            {
                return 0;
            }

            DataTable table;
            if (ImportCSVFile(StructureFile, out table) != RETURN_CODE.SUCCESS)
            {
                return 0;
            }

            // Structure files use the same two header spellings as the global file, falling back
            // to positions 1 and 2 when at least 3 columns exist.
            int nameIndex = EVVARA_MMCC_LABEL_NAME_DEFAULT_INDEX;
            int typeIndex = EVVARA_MMCC_DATA_TYPE_DEFAULT_INDEX;

            if (table.Columns.Contains("Label Name") &&
                table.Columns.Contains("Data Type"))
            {
                nameIndex = table.Columns["Label Name"].Ordinal;
                typeIndex = table.Columns["Data Type"].Ordinal;
            }
            else if (table.Columns.Contains("ラベル名") &&
                    table.Columns.Contains("データ型"))
            {
                nameIndex = table.Columns["ラベル名"].Ordinal;
                typeIndex = table.Columns["データ型"].Ordinal;
            }
            else if (table.Columns.Count >= EVVARA_MMCC_STRUCTURE_CSV_MIN_COLUMNS)
            {
                nameIndex = EVVARA_MMCC_LABEL_NAME_DEFAULT_INDEX;
                typeIndex = EVVARA_MMCC_DATA_TYPE_DEFAULT_INDEX;
            }
            else
            {
                return 0;
            }

            //-----------------------------
            // データ型が見つかったら
            //-----------------------------
            // 新しい構造体型の定義情報を作成
            TagDataType StructInfo = _TagFile.NewTagDataTypeHelper();
            StructInfo.Type = EVVARA_MMCC_DATATYPE_STRUCT;
            StructInfo.Name = DataTypeName;

            // データタイプサブ部を設定
            StructureInfo Struct = StructInfo.CreateSubInfo(BradeVel.BaseClasses.EditDriver.TagData.TagDataType.TypeID.Structure) as StructureInfo;
            // Each member's type goes through GetDataType, so member arrays, strings or nested
            // structures are built and cached before this structure is stored.
            Struct.AdditionalInfo = 0;

            // データ行をループしてメンバのリストを作る。
            ArrayList MemberList = new ArrayList();


            // Unlike top-level labels, members with unsupported or unresolved types are not
            // skipped; they are added with whatever ID GetDataType returned.
            foreach (DataRow dr in table.Rows)
            {
                TagInfo MemberInfo = _TagFile.NewTagInfoHelper();

                MemberInfo.Name = dr[nameIndex].ToString();

                MemberInfo.Type = GetDataType(dr[typeIndex].ToString());

                // 配列の時
                if (MemberInfo.Type == EVVARA_MMCC_DATATYPE_ARRAY)
                {
                    string[] DataTypeDimension = SplitArrayString(dr[typeIndex].ToString());
                    if (DataTypeDimension != null && DataTypeDimension.Length >= 3)
                    {
                        MemberInfo.TypeName = DataTypeDimension[0];
                    }
                }

                // 文字列の時
                else if (MemberInfo.Type == EVVARA_MMCC_DATATYPE_STRING)
                {
                    MemberInfo.TypeName = dr[typeIndex].ToString().Replace('[', '(');
                    MemberInfo.TypeName = MemberInfo.TypeName.Replace(']', ')');
                }
                // それ以外の時
                else
                {
                    MemberInfo.TypeName = dr[typeIndex].ToString();
                }

                MemberList.Add(MemberInfo);
            }
            Struct.MemberList = MemberList;

            StructInfo.SubInfo = Struct;

            // Caching under the type name lets later labels and members that use this structure
            // resolve through GetDataType without reading the file again.
            _ImportDataTypeList[DataTypeName] = StructInfo;

            return EVVARA_MMCC_DATATYPE_STRUCT;
        }


        /// <summary>
        /// タブ区切りのcsvファイルからDataTableにインポートします
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="table">データを入れておくDataTableの参照</param>
        /// <returns>ステータス</returns>
        private int ImportCSVFile(string path, out DataTable table)
        {
            // The table is always new, so callers get an empty table rather than null when ERROR
            // is returned.
            table = new DataTable();

            string [] lines;
            string [] col;
            int i;
            string[] data;

            try
            {
                lines = File.ReadAllLines(path);
                // The first line is never read; the second line holds the headers and data starts
                // at the third, so fewer than 3 lines cannot hold even one data row.
                if (lines.Length < 3)
                {
                    return RETURN_CODE.ERROR;
                }

                col = lines[1].Split('\t');
                // Header rows with fewer than 3 or more than 64 tab-separated fields are rejected.
                if (col.Length < 3 || col.Length >  64)
                {
                    return RETURN_CODE.ERROR;
                }

                foreach (string c in col)
                {
                    // Quotes are removed from header names so that "Label Name" and similar
                    // headers match the lookups in Open and GetDataTypeStructure; a repeated
                    // header name makes Columns.Add throw, which ends in ERROR.
                    table.Columns.Add(c.Replace("\"", string.Empty));
                }

                for (i = 2; i < lines.Length; i++)
                {
                    lines[i] = lines[i].Replace("\"", string.Empty);
                    data = lines[i].Split('\t');
                    // Rows with fewer than 3 fields or more fields than headers are silently
                    // dropped; shorter rows are accepted and their missing trailing columns keep
                    // default values.
                    if (data.Length >= 3 && data.Length <= col.Length)
                    {
                        table.Rows.Add(data);
                    }
                }
            }
            catch
            {
                // Any read or parse exception, such as a missing file or a locked file, collapses
                // into ERROR with no detail kept.
                return RETURN_CODE.ERROR;
            }

            return RETURN_CODE.SUCCESS;
        }





    }
    #endregion
}
