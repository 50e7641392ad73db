/*
 * Maps issues, publications and videos to paths under a storage root and creates the directories
 * they need. The constructor creates the root and temp directories, and EnsureIssueStorageIsSet
 * creates the per-user issue directory that GetIssueItemPath points into. GetIssueItemPath picks a
 * fixed file name for each item type. The IsIssue*Downloaded checks resolve the same path and
 * count a file only when it exists and is non-empty. IssuesRootDirectory, GetIssueItemPath,
 * GetIssueDirectory, GetVideoPath and GetConfigPath are virtual, so a subclass can change the
 * naming while the checks and directory creation stay shared.
 */
using System;
using System.IO;
using ValvoLin.Utilities;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    public class FSStorageService : IStorageService
    {
        private string storageRootPath;
        public string StorageRootPath
        {
            get { return storageRootPath; }
            private set { storageRootPath = value; }
        }

        

        private string tempDir;

        /// <summary>
        /// This store reports itself as online in every case.
        /// </summary>
        public bool IsOnline { get { return true; } }

        public string TempDir { get { return tempDir; } }

        public virtual string IssuesRootDirectory
        {
            get
            {
                return Path.Combine(this.StorageRootPath, ".issuesRoot");
            }
        }

        private IFileSystemAttributesSetter fsAttributeSetter;


        public IFileSystemAttributesSetter FSAttributeSetter
        {
            get { return fsAttributeSetter; }
        }



        /// <summary>
        /// Both directories are created at construction, so a path that cannot be created fails
        /// here rather than at first use.
        /// </summary>
        public FSStorageService(string storageRootPath, string tempDir, IFileSystemAttributesSetter attributeSetter)
        {
            this.StorageRootPath = storageRootPath;
            this.tempDir = tempDir;
            this.fsAttributeSetter = attributeSetter;
            this.EnsureRootDirectoryIsSet(this.StorageRootPath);
            this.EnsureRootDirectoryIsSet(tempDir);

        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent directories.
        /// </summary>
        private void EnsureRootDirectoryIsSet(string rootDirectory)
        {
            if (!Directory.Exists(rootDirectory))
            {
                Directory.CreateDirectory(rootDirectory);             
            }
        }

        /// <summary>
        /// Throws InvalidOperationException for an issue that fails Issue.IsValidIssue, with the
        /// issue's ToString text in the message.
        /// </summary>
        public void EnsureIssueStorageIsSet(Issue issue)
        {
            if (Issue.IsValidIssue(issue))
            {
                string path = GetIssueDirectory(issue);

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);                   
                }
            }
            else
            {
                throw new InvalidOperationException("Issue is not valid \n" + issue.ToString());
            }
        }

        public void EnsureTitlesStorageIsSet(Publication pub)
        {            
            string path = GetTitleDirectory(pub);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }            
        }

        public virtual string GetConfigPath()
        {
            return "config.json";
        }

        /// <summary>
        /// An invalid issue is only reported to ServiceErrorListener, and the path is still built.
        /// The index default of -1 is rejected by every index-based item type.
        /// </summary>
        public virtual string GetIssueItemPath(Issue issue, Domain.IssueFileItemTypes itemType, int index = -1)
        {
            if(!Issue.IsValidIssue(issue))
            {
                ValvoLin.Utilities.ServiceErrorListener.Instance.NotifyServiceError(new InvalidOperationException("Invalid Issue was passed as argument"),this);
            }

            string fileName = null;
            switch (itemType)
            {

                case Domain.IssueFileItemTypes.CoverImage:
                    // Covers sit in the shared issues root, outside any user directory. Example:
                    // issue Id 42 gives "42-cover.jpg".
                    return Path.Combine(this.IssuesRootDirectory, issue.Id.ToString() + "-cover.jpg");
                case Domain.IssueFileItemTypes.Document:
                    fileName = "doc.pdf"; 
                    break;
                case Domain.IssueFileItemTypes.PageThumb:
                    if (index < 0)
                    {
                        throw new InvalidOperationException("Index is not specified");
                    }
                    // Example: index 3 gives "thumb3.jpg" inside the issue directory.
                    fileName = "thumb" + index.ToString() + ".jpg";
                    break;
                case Domain.IssueFileItemTypes.Video:
                    if (index < 0) throw new InvalidOperationException("Index is not specified");

                    // index must also be a valid position in issue.VideoAnnotations.
                    return GetVideoPath(issue, issue.VideoAnnotations[index].FileName);
               
                case Domain.IssueFileItemTypes.PagePreview:
                    if (index < 0)
                    {
                        throw new InvalidOperationException("Index is not specified");
                    }
                    fileName = "preview" + index.ToString() + ".jpg";
                    break;


                default:
                    throw new NotSupportedException("Invalid item type passed");
            }

            return Path.Combine(this.GetIssueDirectory(issue), fileName); 
        }

        public bool IsIssueThumbnailDownloaded(Issue issue, int page)
        {
            return IsIssueItemDownloaded(issue, Domain.IssueFileItemTypes.PageThumb, page);
        }

        public bool IsIssueDocumentDownloaded(Issue issue)
        {
            return IsIssueItemDownloaded(issue, Domain.IssueFileItemTypes.Document, -1);
        }

        public bool IsIssueCoverDownloaded(Issue issue)
        {
            return IsIssueItemDownloaded(issue, Domain.IssueFileItemTypes.CoverImage, -1);
        }

        /// <summary>
        /// A zero-length file counts as not downloaded, so a file that was created but never
        /// written is not treated as present.
        /// </summary>
        public bool IsIssueItemDownloaded(Issue issue, Domain.IssueFileItemTypes type, int index)
        {
            string path = GetIssueItemPath(issue, type, index);
            if (File.Exists(path) && new FileInfo(path).Length > 0)
            {
                return true;
            }
            return false;
        }

        #region Specific Paths
        /// <summary>
        /// The user is looked up on each call, so the same issue maps to a different directory
        /// depending on who is signed in at that moment.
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
        /// pub is not used, so every title cover shares one "TitleCovers" directory.
        /// </summary>
        public string GetTitleDirectory(Publication pub)
        {            
                return Path.Combine(this.IssuesRootDirectory, "TitleCovers");
        }

        /// <summary>
        /// Creates the TitleCovers directory as a side effect. Example: publication Id 7 gives
        /// "cover-7.jpg".
        /// </summary>
        public string GetTitleCoverImagePath(Publication pub)
        {
            this.EnsureTitlesStorageIsSet(pub);
            return Path.Combine(this.GetTitleDirectory(pub), "cover-" + pub.Id.ToString() + ".jpg");
        }


        public string GetTitleBannerImagePath(Publication pub)
        {
            // The banner path uses a separate "titles/{id}" subtree, and its directory is not
            // created here.
            return Path.Combine(this.IssuesRootDirectory, "titles", pub.Id.ToString(), "cover.jpg");
        }

        public virtual string GetVideoPath(Issue issue, string fileName)
        {
            var issueDirectory = this.GetIssueDirectory(issue);
            var path = Path.Combine(issueDirectory, fileName);
            // The root gets exactly one trailing separator so that a sibling such as
            // ".../Issues/12abc" cannot pass the prefix test for ".../Issues/12".
            var root = Path.GetFullPath(issueDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The full path is compared ordinally against the issue root. A name like "../x.mp4"
            // resolves above the root and throws.
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("Video file name points outside the issue directory");
            }
            return path;
        }

       
        #endregion


        public void DeleteIssueDirectory(Issue iss)
        {
            // The directory is resolved for the current user, so only that user's copy of the
            // issue is emptied.
            var dir = GetIssueDirectory(iss);
            DirectoryInfo dirInfo = new DirectoryInfo(dir);
            dirInfo.Empty();
        }

        public void ClearAllData()
        {
            throw new NotImplementedException();
        }
    }
}
