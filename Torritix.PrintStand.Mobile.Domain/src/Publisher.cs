using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <title>
    /// A person or a company who publishes magazines
    /// </title>
    public class Publisher
    {
        /// <summary>
        /// Primary key
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Name of the publisher
        /// </summary>
        public string Name { get; set; }
    }
}
