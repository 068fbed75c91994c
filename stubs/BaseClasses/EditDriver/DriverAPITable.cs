// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
// Device address rule of this stand-in (StringToDeviceItem): an address is one or two letters
// followed by digits (e.g. D100, MW20); such a text gives 0 ("is an address"), any other 1.
using System.Collections;
using System.Text.RegularExpressions;

namespace BradeVel.BaseClasses.EditDriver
{
    /// <summary>A node's API table: key/value settings, and device address parsing.</summary>
    public interface IDriverAPIs
    {
        object this[string key] { get; set; }

        uint StringToDeviceItem(ushort model, string address, ref byte[] addrInfo, bool flag);
    }

    /// <summary>
    /// The stand-in's API table. Values are kept as text: a value written is stored as its
    /// ToString(), and a key never written gives its default (or null).
    /// </summary>
    public class DriverAPITable : IDriverAPIs
    {
        private static readonly Regex _Address = new Regex("^[A-Za-z]{1,2}[0-9]+$");

        private readonly Hashtable _Values = new Hashtable();
        private readonly Hashtable _Defaults = new Hashtable();

        /// <summary>A new node's values: key -> text.</summary>
        public Hashtable Defaults
        {
            get { return _Defaults; }
        }

        public object this[string key]
        {
            get
            {
                if (key == null)
                {
                    return null;
                }
                if (_Values.ContainsKey(key))
                {
                    return (string)_Values[key];
                }
                return GetDefault(key);
            }
            set
            {
                if (key == null)
                {
                    return;
                }
                if (value == null)
                {
                    _Values.Remove(key);
                }
                else
                {
                    _Values[key] = value.ToString();
                }
            }
        }

        /// <summary>The default text of a key, or null.</summary>
        public string GetDefault(string key)
        {
            object value = key != null ? _Defaults[key] : null;
            return value != null ? value.ToString() : null;
        }

        /// <summary>0 when the text is a device address (see the rule at the top), else 1.</summary>
        public uint StringToDeviceItem(ushort model, string address, ref byte[] addrInfo, bool flag)
        {
            return address != null && _Address.IsMatch(address) ? 0u : 1u;
        }
    }
}
