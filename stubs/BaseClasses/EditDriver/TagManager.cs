// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Collections.Generic;
using BradeVel.BaseClasses.EditDriver.Interface;
using BradeVel.BaseClasses.EditDriver.TagData;

namespace BradeVel.BaseClasses.EditDriver
{
    /// <summary>
    /// The host's store of tag data: the profiles of each PLC code, kept as deep copies so
    /// that nothing a panel does reaches the store before it is saved.
    /// </summary>
    public class TagManager
    {
        private readonly Dictionary<uint, List<TagFile>> _Store = new Dictionary<uint, List<TagFile>>();

        /// <summary>True when a stored profile of this PLC code has this model.</summary>
        public bool IsTagPLCType(uint plcCode, ushort model)
        {
            List<TagFile> files;
            if (_Store.TryGetValue(plcCode, out files))
            {
                foreach (TagFile f in files)
                {
                    if (DriverTagData.Mask(f.Model) == DriverTagData.Mask(model))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fills the given (driver-made) tag data with copies of the stored profiles. Nothing
        /// stored leaves it empty and is still ERR_OK.
        /// </summary>
        public uint GetDriverTagData(uint plcCode, ref DriverTagData data)
        {
            if (data == null)
            {
                return (uint)Err.ERR_NOT_FOUND;
            }
            List<TagFile> files;
            if (_Store.TryGetValue(plcCode, out files))
            {
                foreach (TagFile f in files)
                {
                    data.SetTagFile(f.CopyWith(data));
                }
            }
            return (uint)Err.ERR_OK;
        }

        /// <summary>
        /// A copy of the stored profile of a model for a node's address picker: a profile of
        /// the PLC whose node has this API table first, else of any PLC; null if none.
        /// </summary>
        public TagFile FindTagFile(IDriverAPIs apis, ushort model)
        {
            TagFile any = null;
            foreach (List<TagFile> files in _Store.Values)
            {
                foreach (TagFile f in files)
                {
                    if (DriverTagData.Mask(f.Model) != DriverTagData.Mask(model))
                    {
                        continue;
                    }
                    if (f.DriverAPIs == apis)
                    {
                        return f.Clone();
                    }
                    if (any == null)
                    {
                        any = f;
                    }
                }
            }
            return any != null ? any.Clone() : null;
        }

        /// <summary>Stores copies of the tag data's profiles for its PLC code (replacing the old ones).</summary>
        public uint ReplaceDriverTagData(DriverTagData data)
        {
            if (data == null)
            {
                return (uint)Err.ERR_NOT_FOUND;
            }
            List<TagFile> files = new List<TagFile>();
            foreach (TagFile f in data.TagFiles.Values)
            {
                files.Add(f.CopyWith(data));
            }
            _Store[data.MyPlcCode] = files;
            return (uint)Err.ERR_OK;
        }
    }

    /// <summary>The host's store of each PLC code's extra binary block (opaque to the host).</summary>
    public class ExtraTagManager
    {
        private readonly Dictionary<uint, byte[]> _Store = new Dictionary<uint, byte[]>();

        /// <summary>A copy of the stored block, or null (ERR_NOT_FOUND) when none is stored.</summary>
        public uint GetDriverExtraTagData(uint plcCode, out byte[] data)
        {
            byte[] stored;
            if (_Store.TryGetValue(plcCode, out stored))
            {
                data = (byte[])stored.Clone();
                return (uint)Err.ERR_OK;
            }
            data = null;
            return (uint)Err.ERR_NOT_FOUND;
        }

        /// <summary>Stores a copy of the block (null removes it).</summary>
        public uint SetDriverExtraTagData(uint plcCode, byte[] data)
        {
            if (data == null)
            {
                _Store.Remove(plcCode);
            }
            else
            {
                _Store[plcCode] = (byte[])data.Clone();
            }
            return (uint)Err.ERR_OK;
        }
    }
}
