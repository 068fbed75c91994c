// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
namespace BradeVel.BaseClasses.EditDriver.Interface
{
    /// <summary>Result codes of the host's stores.</summary>
    public enum Err : uint
    {
        ERR_OK = 0,
        /// <summary>Nothing is stored for the given key.</summary>
        ERR_NOT_FOUND = 1,
    }
}
