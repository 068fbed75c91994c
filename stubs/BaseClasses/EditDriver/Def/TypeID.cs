// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
namespace BradeVel.BaseClasses.EditDriver.Def
{
    /// <summary>
    /// Type numbers of the host (one space for tags, data types and sub-info base types).
    /// The device-specific types sit on numbers the basic types leave free.
    /// </summary>
    public enum TypeID : uint
    {
        BOOL1 = 1,
        BOOL8 = 2,
        BOOL = 3,
        BYTE = 4,
        SINT = 5,
        USINT = 6,
        YBCD_2 = 7,
        WORD = 8,
        INT = 9,
        UINT = 10,
        YBUIN_1 = 11,
        DWORD = 12,
        DINT = 13,
        UDINT = 14,
        REAL = 15,
        TIME = 16,
        TOD = 17,
        DATE = 18,
        YBCD_DW = 19,
        DT = 20,
        LREAL = 21,
        LINT = 22,
        ULINT = 23,
        LTIME = 24,
        LWORD = 25,
        YBUIN_DW = 26,
        STRING = 27,
        NIBBLE_BYTE = 28,
        NIBBLE_WORD = 29,
        POINTER = 31,
        ARRAY = 37,
        STRUCTURE = 38,
    }
}
