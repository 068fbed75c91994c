// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>
    /// A tag (a command of a profile) or a member of a structure.
    /// </summary>
    public class TagInfo : BaseNameTagData
    {
        private readonly bool _UseUnicode;
        private bool _HasComment;
        private ushort _Info2;
        private bool _Using;

        public TagInfo(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
            TypeName = string.Empty;
            Comment = string.Empty;
        }

        public bool IsUseUnicodeString
        {
            get { return _UseUnicode; }
        }

        public string TypeName { get; set; }

        /// <summary>Type number (see Def.TypeID; 41 and up: the file's own data types).</summary>
        public uint Type { get; set; }

        public string Comment { get; set; }

        /// <summary>Driver-defined value (this driver: the command code).</summary>
        public uint Info1 { get; set; }

        /// <summary>Tags are identified by name.</summary>
        public string HashKey
        {
            get { return Name; }
        }

        /// <summary>Tags are not grouped in scopes here: always the default scope.</summary>
        public int ScopeIndex
        {
            get { return 0; }
        }

        public string FullName
        {
            get { return Name; }
        }

        public void SetCommentFlag()
        {
            _HasComment = true;
        }

        /// <summary>Driver-defined value (member order).</summary>
        public void SetInfo2(ushort v)
        {
            _Info2 = v;
        }

        /// <summary>True when the project refers to this tag.</summary>
        public bool GetUsingFlag()
        {
            return _Using;
        }

        internal void SetUsingFlag(bool value)
        {
            _Using = value;
        }

        /// <summary>A copy made through the driver's factory.</summary>
        public TagInfo Clone()
        {
            TagInfo copy = NewTagInfoHelper();
            CopyTo(copy);
            return copy;
        }

        internal void CopyTo(TagInfo copy)
        {
            copy.Name = Name;
            copy.TypeName = TypeName;
            copy.Type = Type;
            copy.Comment = Comment;
            copy._HasComment = _HasComment;
            copy.Info1 = Info1;
            copy._Info2 = _Info2;
            copy._Using = _Using;
        }

        protected virtual TagInfo NewTagInfoHelper()
        {
            return new TagInfo(_UseUnicode);
        }
    }
}
