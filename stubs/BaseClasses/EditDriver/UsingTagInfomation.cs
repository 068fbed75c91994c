// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections.Generic;
using BradeVel.BaseClasses.EditDriver.TagData;

namespace BradeVel.BaseClasses.EditDriver
{
    /// <summary>One name the project refers to, in the profile of a model.</summary>
    public class AddressInformation
    {
        private readonly ushort _Model;
        private readonly string _Address;

        public AddressInformation(ushort model, string address)
        {
            _Model = model;
            _Address = address ?? string.Empty;
        }

        public ushort Model
        {
            get { return _Model; }
        }

        public string Address
        {
            get { return _Address; }
        }
    }

    /// <summary>
    /// The tag names a project uses (given by the host through NotifyUsingAddressName).
    /// A name counts as using a tag when it is the tag's name, or starts with it followed
    /// by ',', '.' or '[' (a member or an element).
    /// </summary>
    public class UsingTagInfomation
    {
        private readonly DriverTagData _DrvTagData;
        private readonly string _PlcName;
        private List<AddressInformation> _Addresses;

        public UsingTagInfomation(DriverTagData drvTagData, string plcName, AddressInformation[] informations)
        {
            _DrvTagData = drvTagData;
            _PlcName = plcName;
            _Addresses = informations != null ? new List<AddressInformation>(informations) : new List<AddressInformation>();
        }

        public UsingTagInfomation Clone()
        {
            return new UsingTagInfomation(_DrvTagData, _PlcName, _Addresses.ToArray());
        }

        public List<AddressInformation> GetAddressList()
        {
            return _Addresses;
        }

        /// <summary>Takes over (a copy of) another address list.</summary>
        public void SetAddressInfo(List<AddressInformation> list)
        {
            _Addresses = list != null ? new List<AddressInformation>(list) : new List<AddressInformation>();
        }

        /// <summary>True when the project refers to the tag name in the profile of model.</summary>
        public bool IsUsingTagName(ushort model, string name)
        {
            foreach (AddressInformation a in _Addresses)
            {
                if (SameModel(a.Model, model) && RefersTo(a.Address, name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops the project's references to a tag (the tag is going); the driver always passes
        /// null for name.
        /// </summary>
        public void SetTagName(ushort model, TagInfo tag, string name)
        {
            if (tag == null)
            {
                return;
            }
            for (int i = _Addresses.Count - 1; i >= 0; i--)
            {
                AddressInformation a = _Addresses[i];
                if (SameModel(a.Model, model) && RefersTo(a.Address, tag.Name))
                {
                    _Addresses.RemoveAt(i);
                }
            }
            tag.SetUsingFlag(false);
        }

        private bool SameModel(ushort a, ushort b)
        {
            return DriverTagData.Mask(a) == DriverTagData.Mask(b);
        }

        private static bool RefersTo(string address, string name)
        {
            if (string.IsNullOrEmpty(name) || !address.StartsWith(name, StringComparison.Ordinal))
            {
                return false;
            }
            if (address.Length == name.Length)
            {
                return true;
            }
            char next = address[name.Length];
            return next == ',' || next == '.' || next == '[';
        }
    }
}
