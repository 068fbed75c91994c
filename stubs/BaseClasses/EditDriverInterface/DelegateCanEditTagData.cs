// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
namespace BradeVel.BaseClasses.EditDriverInterface
{
    /// <summary>Asks the driver whether its tag data may be edited now.</summary>
    public delegate bool DelegateCanEditTagData();
}
