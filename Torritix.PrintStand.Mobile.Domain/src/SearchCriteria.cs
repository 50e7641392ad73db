namespace Torritix.PrintStand.Mobile.Domain
{
    /// <title>
    /// Filters publications and issues by <see cref="Publisher"/> and a search string
    /// </title>
    public class SearchCriteria
    {
        /// <summary>
        /// Both fields are public fields, not properties, and may be left null.
        /// </summary>
        public Publisher Publisher;
        public string SearchString;
    }
}
