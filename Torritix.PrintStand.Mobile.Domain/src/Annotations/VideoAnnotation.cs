using System;
using System.Linq;

namespace Torritix.PrintStand.Mobile.Domain.Annotations
{
    /// <title>
    /// Can be either an avd file or an audio/video file.
    /// </title>
    public class VideoAnnotation : ScreenComponent
    {
        private string title;
        private string format;
        private string fileName;
        private string sourceUrl;
        

        /// <title>
        /// Title of the video
        /// </title>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        /// <title>
        /// Format apk or mp3 etc.
        /// </title>
        public string Format
        {
            get { return format; }
            set { format = value; }
        }
        /// <title>
        /// The name of the file on the user's device.
        /// </title>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        /// <title>
        /// Remote URL that the video will be downloaded from.
        /// </title>
        public string SourceUrl
        {
            get { return sourceUrl; }
            set { sourceUrl = value; }
        }


        /// <summary>
        /// Two videos are equal when FileName and SourceUrl both match; Id, title, format and
        /// position are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Exact type check, so a subclass instance never equals a VideoAnnotation.
            if (obj != null && obj.GetType().Equals(typeof(VideoAnnotation)))
            {
                VideoAnnotation video = (VideoAnnotation)obj;
                return video.FileName == this.FileName && video.SourceUrl == this.SourceUrl;
            }
            else return false;
        }

        /// <summary>
        /// Uses the same two fields as Equals, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hashedFileName = this.FileName != null ? this.FileName.GetHashCode() : 0;
            // Null fields hash to different fixed values, 0 and 1000, so an object with both null
            // hashes to 1000.
            var hashedSourceUrl = this.SourceUrl != null ? this.SourceUrl.GetHashCode() : 1000;

            // The sum may overflow; in the default unchecked context it wraps instead of throwing.
            return hashedFileName + hashedSourceUrl;
        }
    }
}
