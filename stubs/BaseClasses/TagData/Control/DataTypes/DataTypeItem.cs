// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections.Generic;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes
{
	/// <summary>
	/// One entry of a member-type list: a type number (typed ED.Def.TypeID, so that grid cell
	/// values compare equal to it) and the name shown.
	/// </summary>
	public class DataTypeItem
	{
		private readonly BradeVel.BaseClasses.EditDriver.Def.TypeID _typeID;
		private readonly string _typeName;

		public DataTypeItem()
		{
			_typeName = string.Empty;
		}

		/// <summary>A basic type; the name is the type's own name.</summary>
		public DataTypeItem(TagDataType.TypeID id)
		{
			_typeID = (BradeVel.BaseClasses.EditDriver.Def.TypeID)(uint)id;
			_typeName = _typeID.ToString();
		}

		/// <summary>A type with a given name (a tag file's own type).</summary>
		public DataTypeItem(TagDataType.TypeID id, string name)
		{
			_typeID = (BradeVel.BaseClasses.EditDriver.Def.TypeID)(uint)id;
			_typeName = name ?? string.Empty;
		}

		public BradeVel.BaseClasses.EditDriver.Def.TypeID TypeID
		{
			get { return _typeID; }
		}

		public string TypeName
		{
			get { return _typeName; }
		}

		public override string ToString()
		{
			return _typeName;
		}

		/// <summary>Orders items by name.</summary>
		public class DataTypeItemComparer : IComparer<DataTypeItem>
		{
			public int Compare(DataTypeItem x, DataTypeItem y)
			{
				return string.CompareOrdinal(x == null ? null : x.TypeName, y == null ? null : y.TypeName);
			}
		}
	}
}
