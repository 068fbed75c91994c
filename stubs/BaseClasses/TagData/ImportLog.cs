// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Collections.Generic;
using System.IO;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>Progress counter handed to the progress form.</summary>
    public class Counter
    {
    }

    /// <summary>Something that owns a progress counter.</summary>
    public interface ICounterOwner
    {
        Counter Counter { get; }
    }

    /// <summary>Counts of one kind of imported item.</summary>
    public class LogList
    {
        public enum LogKind
        {
            Error,
            Comment,
        }

        public uint ErrorCount { get; set; }

        public uint SuccessCount { get; set; }
    }

    /// <summary>
    /// The log of one analysis or import of one file: entries in the order added, counts per
    /// kind of item, and a fatal error code (TagDef.NO_ERR = none).
    /// </summary>
    public class ImportLog
    {
        public enum WorkKind
        {
            Analyze,
            Import,
        }

        public enum DataKind
        {
            Tag,
            DataType,
        }

        private readonly WorkKind _Kind;
        private readonly LogList _TagCounts = new LogList();
        private readonly LogList _DataTypeCounts = new LogList();
        private readonly List<string> _Lines = new List<string>();

        public ImportLog(ImportLog.WorkKind kind, string filePath)
        {
            // The file is named by the caller when the log is shown or written.
            _Kind = kind;
            FatalError = TagDef.NO_ERR;
        }

        public uint FatalError { get; set; }

        public LogList this[ImportLog.DataKind kind]
        {
            get { return kind == DataKind.Tag ? _TagCounts : _DataTypeCounts; }
        }

        public void AddLog(DataKind kind, LogList.LogKind lk, string name, string message)
        {
            _Lines.Add(string.Join("\t", new string[] { _Kind.ToString(), kind.ToString(), lk.ToString(), name, message }));
        }

        /// <summary>Adds an entry whose message is the host text of resourceKey.</summary>
        public void AddLogWithResource(DataKind kind, LogList.LogKind lk, string name, string resourceKey)
        {
            AddLog(kind, lk, name, TagDef.GetString(resourceKey));
        }

        /// <summary>Takes over the errors of another log (lines and counts).</summary>
        internal void AddErrorsOf(ImportLog other)
        {
            string error = "\t" + LogList.LogKind.Error + "\t";
            foreach (string line in other._Lines)
            {
                if (line.Contains(error))
                {
                    _Lines.Add(_Kind + line.Substring(line.IndexOf('\t')));
                }
            }
            _TagCounts.ErrorCount += other._TagCounts.ErrorCount;
            _DataTypeCounts.ErrorCount += other._DataTypeCounts.ErrorCount;
        }

        /// <summary>
        /// Writes one tab-separated line per entry: work, item kind, log kind, name, message.
        /// </summary>
        public void WriteTo(string path)
        {
            File.WriteAllLines(path, _Lines.ToArray());
        }
    }

    /// <summary>The file chosen for an import.</summary>
    public class ImportFileInfo
    {
        private readonly string _FilePath;

        public ImportFileInfo(string filePath)
        {
            _FilePath = filePath;
        }

        public string FilePath
        {
            get { return _FilePath; }
        }
    }

    /// <summary>Export settings of a driver format (this driver gives none).</summary>
    public class ExportDriverInfo
    {
    }
}
