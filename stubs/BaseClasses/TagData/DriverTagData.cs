// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>
    /// The profiles (tag files) of one PLC code, keyed by their model.
    /// </summary>
    public class DriverTagData
    {
        protected bool _UseUnicode;

        private readonly uint _MyPlcCode;
        private readonly DriverProperty _DrvProp;
        private readonly SortedList _TagFiles = new SortedList();

        public DriverTagData(uint MyPlcCode, bool UseUnicode, DriverProperty dp)
        {
            _MyPlcCode = MyPlcCode;
            _UseUnicode = UseUnicode;
            _DrvProp = dp;
        }

        public uint MyPlcCode
        {
            get { return _MyPlcCode; }
        }

        /// <summary>The API table of a node of this PLC code (null if none is registered).</summary>
        public IDriverAPIs DriverAPIs
        {
            get { return _DrvProp != null ? _DrvProp.DriverAPIsForPlc(_MyPlcCode) : null; }
        }

        /// <summary>The profiles: ushort model -> TagFile.</summary>
        public SortedList TagFiles
        {
            get { return _TagFiles; }
        }

        public virtual TagFile NewTagFileHelper()
        {
            return new TagFile(_UseUnicode);
        }

        /// <summary>
        /// The profile of a model (a model carrying a change flag in bit 0 finds it too), null if
        /// none. Setting null removes it.
        /// </summary>
        public TagFile this[ushort model]
        {
            get
            {
                object key = KeyOf(model);
                return key != null ? (TagFile)_TagFiles[key] : null;
            }
            set
            {
                object key = KeyOf(model);
                if (key != null)
                {
                    _TagFiles.Remove(key);
                }
                if (value != null)
                {
                    value.Parent = this;
                    _TagFiles[value.Model] = value;
                }
            }
        }

        /// <summary>
        /// Adds or replaces (by Model) a profile and makes this its parent. Refused (false) for
        /// null or when another profile already has the name.
        /// </summary>
        public bool SetTagFile(TagFile f)
        {
            if (f == null)
            {
                return false;
            }
            foreach (TagFile other in _TagFiles.Values)
            {
                if (other.Model != f.Model && string.Equals(other.Name, f.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            f.Parent = this;
            _TagFiles[f.Model] = f;
            return true;
        }

        public bool RemoveTagFile(ushort model)
        {
            object key = KeyOf(model);
            if (key == null)
            {
                return false;
            }
            _TagFiles.Remove(key);
            return true;
        }

        /// <summary>
        /// A profile's identity: its model without bit 0, which the node's stored model may carry
        /// as a change flag (the profiles differ in the high byte and keep bit 0 clear).
        /// </summary>
        public ushort MaskModel(ushort model)
        {
            return Mask(model);
        }

        internal static ushort Mask(ushort model)
        {
            return (ushort)(model & 0xFFFE);
        }

        // The stored key for a model: exact, else the first profile with the same masked model.
        private object KeyOf(ushort model)
        {
            if (_TagFiles.ContainsKey(model))
            {
                return model;
            }
            foreach (DictionaryEntry e in _TagFiles)
            {
                if (Mask((ushort)e.Key) == Mask(model))
                {
                    return e.Key;
                }
            }
            return null;
        }
    }
}
