// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>Common base of tags and data types: a name.</summary>
    public class BaseNameTagData
    {
        private string _Name = string.Empty;

        public string Name
        {
            get { return _Name; }
            set { _Name = value ?? string.Empty; }
        }
    }
}
