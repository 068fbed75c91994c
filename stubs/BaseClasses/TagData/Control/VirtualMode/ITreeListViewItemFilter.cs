// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>Decides which tags the tag page lists.</summary>
    public interface ITreeListViewItemFilter
    {
        /// <summary>True when the tag is listed.</summary>
        bool IsVisible(TagInfo tag);
    }
}
