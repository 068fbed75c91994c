// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>The pages of a tag list view.</summary>
    public static class TAGLISTVIEW_PAGE_INFO
    {
        public enum KIND
        {
            TAG,
            DATA_TYPE,
            SCOPE,
        }
    }
}
