// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using BradeVel.BaseClasses.EditDriver.TagData;

namespace BradeVel.Utilities.Result
{
    /// <summary>Orders tags and data types by name (case-insensitive).</summary>
    public class NameSort : IComparer
    {
        public int Compare(object x, object y)
        {
            BaseNameTagData a = x as BaseNameTagData;
            BaseNameTagData b = y as BaseNameTagData;
            return string.Compare(a != null ? a.Name : null, b != null ? b.Name : null, StringComparison.OrdinalIgnoreCase);
        }
    }
}
