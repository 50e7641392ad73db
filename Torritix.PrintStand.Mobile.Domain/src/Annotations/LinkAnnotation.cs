/*
 * Holds a link placed on an issue page: a title, a URL, the box size and position, the page number
 * and the issue id, with the auto-incremented Id primary key inherited from ScreenComponent.
 */
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain.Annotations
{
    public class LinkAnnotation : ScreenComponent
    {
        private string title;
        private string imageUrl;
        private float imageWidth;
        private float imageHeight;
        private float x;
        private float y;
        private int page;
        private int issueId;


        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Url reads and writes the imageUrl field.
        /// </summary>
        public string Url
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }

        /// <summary>
        /// Width, Height, X, Y, Page and IssueId reuse inherited names, so a caller holding a
        /// ScreenComponent or Annotation reference reaches the base properties, not these fields.
        /// </summary>
        public float Width
        {
            get { return imageWidth; }
            set { imageWidth = value; }
        }

        public float Height
        {
            get { return imageHeight; }
            set { imageHeight = value; }
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        public int IssueId
        {
            get { return issueId; }
            set { issueId = value; }
        }

        /// <summary>
        /// Sets nothing, so strings start null and numbers zero.
        /// </summary>
        public LinkAnnotation() { }
    }
}
