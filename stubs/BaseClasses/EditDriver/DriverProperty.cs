// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Collections.Generic;
using BradeVel.BaseClasses.EditDriver.Interface;
using BradeVel.BaseClasses.EditDriver.TagData;

namespace BradeVel.BaseClasses.EditDriver
{
    /// <summary>What the host's panels and editors ask of a driver property.</summary>
    public interface IDriverProperty
    {
        TagManager TagManager { get; }

        ExtraTagManager ExtraTagManager { get; }

        DriverTagData NewDriverTagDataHelper();

        TagFile NewTagFileHelper();
    }

    /// <summary>
    /// Base of a driver's property object: the host gives it its PLC code, its stores and its
    /// nodes (driver ID -> PLC code and API table); the driver overrides the virtual members.
    /// </summary>
    public class DriverProperty : IDriverProperty
    {
        private class Node
        {
            public uint PlcCode;
            public IDriverAPIs APIs;
        }

        // Nodes in the order they were registered.
        private readonly List<KeyValuePair<uint, Node>> _Nodes = new List<KeyValuePair<uint, Node>>();

        public DriverProperty()
        {
            TagManager = new TagManager();
            ExtraTagManager = new ExtraTagManager();
        }

        /// <summary>This driver's PLC code.</summary>
        public uint MyPlcCode { get; set; }

        public TagManager TagManager { get; set; }

        public ExtraTagManager ExtraTagManager { get; set; }

        /// <summary>This host keeps tag data for the driver's PLCs.</summary>
        public bool IsTagPlc
        {
            get { return true; }
        }

        /// <summary>Registers (or replaces) a node of the driver.</summary>
        public void AddNode(uint driverID, uint plcCode, IDriverAPIs apis)
        {
            Node node = new Node();
            node.PlcCode = plcCode;
            node.APIs = apis;
            int index = IndexOfNode(driverID);
            if (index >= 0)
            {
                _Nodes[index] = new KeyValuePair<uint, Node>(driverID, node);
            }
            else
            {
                _Nodes.Add(new KeyValuePair<uint, Node>(driverID, node));
            }
        }

        /// <summary>The API table of a node (null if the node is unknown).</summary>
        public IDriverAPIs DriverAPIs(uint DriverID)
        {
            int index = IndexOfNode(DriverID);
            return index >= 0 ? _Nodes[index].Value.APIs : null;
        }

        /// <summary>The PLC code of a node (MyPlcCode if the node is unknown).</summary>
        public uint GetPlcCode(uint DriverID)
        {
            int index = IndexOfNode(DriverID);
            return index >= 0 ? _Nodes[index].Value.PlcCode : MyPlcCode;
        }

        /// <summary>The API table of the first node with this PLC code (null if none).</summary>
        public IDriverAPIs DriverAPIsForPlc(uint plcCode)
        {
            foreach (KeyValuePair<uint, Node> n in _Nodes)
            {
                if (n.Value.PlcCode == plcCode)
                {
                    return n.Value.APIs;
                }
            }
            return null;
        }

        public virtual IDriverControl NewGUI(uint DriverID, string Group)
        {
            return null;
        }

        public virtual uint NodeDeleted(uint DriverID, ushort Model)
        {
            return (uint)Err.ERR_OK;
        }

        public virtual uint InQuiry(uint DriverID, string Key)
        {
            return (uint)Err.ERR_OK;
        }

        public virtual object GetPropertySummary(uint DriverID, string strKey)
        {
            return null;
        }

        public virtual object GetPropertyName(uint DriverID)
        {
            return null;
        }

        public virtual object GetPropertyMakerName(uint DriverID)
        {
            return null;
        }

        public virtual DriverTagData NewDriverTagDataHelper()
        {
            return new DriverTagData(MyPlcCode, true, this);
        }

        /// <summary>A new (parentless) profile made by the driver's tag data factory.</summary>
        public TagFile NewTagFileHelper()
        {
            return NewDriverTagDataHelper().NewTagFileHelper();
        }

        private int IndexOfNode(uint driverID)
        {
            for (int i = 0; i < _Nodes.Count; i++)
            {
                if (_Nodes[i].Key == driverID)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
