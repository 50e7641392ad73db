using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain.Annotations
{
    /// <title>
    /// Base class for items to be shown on an issue screen.
    /// </title>
    public abstract class ScreenComponent : Annotation
    {
        /// <summary>
        /// Id is auto-incremented on insert, so leave it at zero for new rows.
        /// </summary>
        private int id;

        /// <title>
        /// Unique id Autoincremented primary key.
        /// </title>
        [PrimaryKey(), AutoIncrement()]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Position and size on the page; units are whatever the issue layout provides.
        /// </summary>
        public float Width { get; set; }

        public float Height { get; set; }
        
        public float X { get; set; }

        public float Y { get; set; } 

        /// <summary>
        /// Together with IssueId this places the component on one page of one issue.
        /// </summary>
        public int Page { get; set; }
    }
}
