/*
 * Gives derived content types a settable folder name for their content; the property only stores
 * and returns the value.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
    public abstract class RemotelyHostedContentItem
    {
        private string contentFolderName;

        public string ContentFolderName
        {
            get
            {
                return contentFolderName;
            }
            set
            {
                contentFolderName = value;
            }
        }
    }
}
