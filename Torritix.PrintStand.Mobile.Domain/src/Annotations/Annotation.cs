namespace Torritix.PrintStand.Mobile.Domain.Annotations
{
    /// <title>
    /// Base class for annotations.
    /// </title>
    public abstract class Annotation
    {
        /// <title>
        /// Unique id of the issue this annotation belongs to.
        /// </title>
        public int IssueId { get; set; }
    }
}
