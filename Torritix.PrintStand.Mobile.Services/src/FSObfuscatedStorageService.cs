/*
 * Stores issue files under the same directory layout as its base class, but replaces readable file
 * names with numbers taken from string hash codes and puts a dot in front of them.
 * GetIssueItemPath derives each per-issue name from the hash of the issue's ContentFolderName and
 * offsets it for covers and page thumbnails. Most items go in the directory from
 * GetIssueDirectory, while covers go directly in IssuesRootDirectory. Video paths hash the file
 * name without its extension.
 */
using System;
using System.IO;
using ValvoLin.Utilities;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    public class FSObfuscatedStorageService : FSStorageService
    {
        public FSObfuscatedStorageService(string storageRootPath, string tempDir, ValvoLin.Utilities.IFileSystemAttributesSetter attributeSetter) : base (storageRootPath, tempDir, attributeSetter)
        {

        }

        public override string IssuesRootDirectory
        {
            get
            {
                return Path.Combine(base.StorageRootPath, ".issuesRoot");
            }
        }

        /// <summary>
        /// For a content hash h, the document is ".h", the cover is "{Id}-{h+1}" in the issues
        /// root, and thumbnail i is ".{h+1+i}". So thumbnail 0 gets the cover's number but sits in
        /// a different directory. Example: h = 100 and index 2 give ".103". The additions run
        /// unchecked by default, so they wrap near int.MaxValue.
        /// </summary>
        public override string GetIssueItemPath(Issue issue, IssueFileItemTypes itemType, int index)
        {
            string fileName = null;
            var contentHash = issue.ContentFolderName.GetHashCode();
            switch (itemType)
            {
              
                case Domain.IssueFileItemTypes.Document:
                    fileName = contentHash.ToString();
                    break;
                case Domain.IssueFileItemTypes.CoverImage:
                    fileName = (contentHash + 1).ToString();
                    return Path.Combine(this.IssuesRootDirectory, issue.Id.ToString() + "-" + fileName);
                case Domain.IssueFileItemTypes.PageThumb:
                    if (index < 0)
                    {
                        throw new InvalidOperationException("Index is not specified");
                    }
                        fileName = (contentHash + 1 + index).ToString();
                    break;
                case Domain.IssueFileItemTypes.Video:
                    if (index < 0) throw new InvalidOperationException("Index is not specified");

                    // Video goes through the overridden GetVideoPath below, so index must also be
                    // within VideoAnnotations.
                    return GetVideoPath(issue, issue.VideoAnnotations[index].FileName);

                case Domain.IssueFileItemTypes.PagePreview:
                    if (index < 0)
                    {
                        throw new InvalidOperationException("Index is not specified");
                    }
                        // Previews keep a readable name such as "preview4.jpg" and only gain the
                        // leading dot at the end.
                        fileName = "preview" + index.ToString() + ".jpg";
                    break;

                default:
                    throw new NotSupportedException("Invalid item type passed");
            }

            // Every name that reaches this line is returned with a dot in front, inside the
            // per-user issue directory.
            return Path.Combine(this.GetIssueDirectory(issue), "." + fileName);
        }

        public override string GetConfigPath()
        {
            return base.GetConfigPath();
        }

        /// <summary>
        /// Same layout as the base class: IssuesRootDirectory/{user id}/Issues/{issue id}, or
        /// "Guest" in place of the user id when no user is returned.
        /// </summary>
        public virtual string GetIssueDirectory(Issue issue)
        {
            var user = FactoryFacade.Factory.Users.GetUser();
            if (user != null)
            {
                return Path.Combine(this.IssuesRootDirectory, user.Id, "Issues", issue.Id.ToString());
            }
            else //Should not really happen anyway
            {
                return Path.Combine(this.IssuesRootDirectory, "Guest", "Issues", issue.Id.ToString());
            }
        }

        /// <summary>
        /// Path.GetExtension keeps its dot, so "clip.mp4" gives extension ".mp4" and the format
        /// yields "{hash}..mp4". The returned path ends in ".{hash}..mp4".
        /// </summary>
        public override string GetVideoPath(Issue issue, string fileName)
        {
            string extension = Path.GetExtension(fileName);
            string fileNameOnly = Path.GetFileNameWithoutExtension(fileName);
            
            var maskedName = string.Format("{0}.{1}", fileNameOnly.GetHashCode(), extension);
            return Path.Combine(this.GetIssueDirectory(issue), "." + maskedName);
        }
    }
}
