/*
 * Downloads issue content (PDF documents, covers, preview images, page thumbnails, videos and
 * whole issues) from a CDN into issue storage, and reports progress and completion through events
 * and registered listeners. Each download method builds a DownloadItem whose IssueCDNToken names
 * the issue, the item type and the index, wraps it in an IItemDownloader and passes it to one of
 * two static download managers. Covers and preview images go to a dedicated cover downloader and
 * everything else goes to the injected manager. The managers' callbacks read the token's ItemType
 * to choose which event to raise. Each URL is the issue's CDN base, a slash, its content folder
 * name and a configured format string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using Torritix.PrintStand.Mobile.Services.Utils;
using Newtonsoft.Json;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Concurrency;
using ValvoLin.Utilities.Network;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ContentDeliveryService : ServiceBase, IContentDeliveryService
	{
		/// <summary>
		/// Default CDN base, used when the issue's settings have no CdnUrl.
		/// </summary>
		private string cdnUrl;
		/// <summary>
		/// Default base for page HTML URLs, used when the issue's settings have no TextViewCdnUrl.
		/// </summary>
		private readonly string textViewCdnUrl;

		private IServiceFactory factory;
		private IStorageService storage;
		/// <summary>
		/// Set to true in the constructor. While it is true, items already in storage are reported
		/// as finished at once instead of being downloaded.
		/// </summary>
		private bool isCached;

		/// <summary>
		/// Static, so each constructed service overwrites it and subscribes its own handlers to the
		/// new instance.
		/// </summary>
		private static IDownloadManager manager;
		/// <summary>
		/// Carries covers and preview images. Its completions go to OnCoverDownloadCompleted, not
		/// to OnDownloadCompleted.
		/// </summary>
		private static IDownloadManager coverDownloader;
		private readonly IReachabilityService reachabilityManager;

		//Formats used in download Urls
		private readonly string coverFormat;
		/// <summary>
		/// Format strings appended after the content folder name. The page-based ones take the page
		/// number as the {0} argument of string.Format.
		/// </summary>
		private readonly string pdfFormat;
		private readonly string thumbFormat;
		private readonly string htmlFormat;
		private readonly string previewImageFormat;
		/// <summary>
		/// Listeners are told about cover completions and about full-issue progress and completion,
		/// alongside the events.
		/// </summary>
		List<IIssueCDNListener> issueCDNlisteners = new List<IIssueCDNListener>();

		ReaderWriterObjectLocker listenersLocker = new ReaderWriterObjectLocker();
		public ContentDeliveryService(IServiceFactory factory, string cdnUrl, IStorageService storage,
			IAppSettings applicationSettings, IReachabilityService reachabilityManager, IDownloadManager man)
		{
			this.factory = factory;
			this.cdnUrl = cdnUrl;
			this.storage = storage;
			this.isCached = true;
			this.reachabilityManager = reachabilityManager;

			// The formats and the text-view base come from the global configuration, not from the
			// constructor arguments.
			var config = FactoryFacade.Factory.Configuration.GetConfig();

			coverFormat = config.ResourceFormats.CoverFormat;
			pdfFormat = config.ResourceFormats.PDFFormat;
			thumbFormat = config.ResourceFormats.ThumbFormat;
			htmlFormat = config.ResourceFormats.HtmlFormat;
			previewImageFormat = config.ResourceFormats.PreviewImageFormat;
			textViewCdnUrl = config.TextViewCDNUrl;

			manager = man;
			coverDownloader = new DownloadManagerMultiThread(1, false);
			coverDownloader.OnDownloadCompleted += OnCoverDownloadCompleted;
			manager.OnDownloadCompleted += OnDownloadCompleted;
			manager.OnDownloadProgressChanged += OnDownloadProgressChanged;
			// Batch completions share OnDownloadCompleted. The batch token's ItemType
			// (BatchThumbnail or FullIssue) picks the event to raise.
			manager.OnBatchDownloadCompleted += OnDownloadCompleted;
			manager.OnBatchDownloadProgressChanged += OnBatchDownloadProgressChanged;
		}

		#region IContentDeliveryService implementation

		public event AsyncCompletedEventHandler DownloadIssueDocumentFinished;
		public event AsyncCompletedEventHandler DownloadIssueThumbnailFinished;
		/// <summary>
		/// The add accessor removes the handler before adding it. Adding the same handler twice
		/// therefore leaves one subscription, and it is invoked once per completion.
		/// </summary>
		public event AsyncCompletedEventHandler DownloadPreviewItemFinished
		{
			add
			{
				downloadPreviewItemFinished -= value; // for safety purpose 
				downloadPreviewItemFinished += value;
			}
			remove
			{
				downloadPreviewItemFinished -= value;
			}
		}
		public event AsyncCompletedEventHandler DownloadAllIssueThumbnailsFinished;
		public event AsyncCompletedEventHandler DownloadFullIssueFinished;
		public event EventHandler<ItemDownloadProgressChangedEventArgs> DownloadIssueDocumentProgressChanged;
		public event EventHandler<ItemDownloadProgressChangedEventArgs> DownloadIssueThumbnailsProgressChanged;
		public event EventHandler<ItemDownloadProgressChangedEventArgs> DownloadFullIssueProgressChanged;
		event AsyncCompletedEventHandler downloadIssueCoverFinished;
		event AsyncCompletedEventHandler downloadPreviewItemFinished;

		public event AsyncCompletedEventHandler DownloadIssueCoverFinished
		{
			add
			{
				downloadIssueCoverFinished -= value; // for safety purpose 
				downloadIssueCoverFinished += value;
			}
			remove
			{
				downloadIssueCoverFinished -= value;
			}
		}

		/// <summary>
		/// Adds the listener unless it is already registered, so each listener gets one call per
		/// notification. Errors are logged under SET_ISSUE_LISTENER and are not thrown.
		/// </summary>
		public void SetIssueCDNListener(IIssueCDNListener listener)
		{
			try
			{
				if (issueCDNlisteners.Contains(listener) == false || issueCDNlisteners.Count == 0)
				{
					issueCDNlisteners.Add(listener);
				}
			}
			catch (Exception e)
			{
				FactoryFacade.Factory.Loger.LogException("SET_ISSUE_LISTENER", e);
			}
		}

		public void RemoveIssueCDNListener(IIssueCDNListener listener)
		{
			try
			{
				if (issueCDNlisteners.Contains(listener))
				{
					issueCDNlisteners.Remove(listener);
				}
			}
			catch (Exception e)
			{
				FactoryFacade.Factory.Loger.LogException("SET_ISSUE_LISTENER", e);
			}
		}

		public void CleanListeners()
		{
			issueCDNlisteners.Clear();
		}

		public int GetIssueCDNListenersCount()
		{
			return issueCDNlisteners.Count;
		}

		/// <summary>
		/// If the document is already stored, it is reported as finished synchronously, with a null
		/// error and the document token, and the network is not used. Otherwise reachability is
		/// checked and the download is queued on the shared manager.
		/// </summary>
		public void DownloadIssueDocumentAsync(Issue issue)
		{
			storage.EnsureIssueStorageIsSet(issue);

			// The item is built before the cache check, so the cached-path event carries the same
			// token a real download would.
			var item = CreateIssueDocumentDownloadItem(issue);

			if (isCached && storage.IsIssueDocumentDownloaded(issue))
			{
				if (DownloadIssueDocumentFinished != null)
					DownloadIssueDocumentFinished(this, new AsyncCompletedEventArgs(null, false, item.Token));
				return;
			}

			EnsureDownloadForDocumentsCanOccur ();

			IItemDownloader downloader = CreateDownloader (item);

			manager.StartDownload(downloader);

		}

		/// <summary>
		/// The PDF format comes from the issue settings' PDFDocFormat when that is set, and from
		/// configuration otherwise. Each temp file gets a fresh GUID name so concurrent downloads
		/// do not collide.
		/// </summary>
		private DownloadItem CreateIssueDocumentDownloadItem(Issue issue)
		{
			var itemPath = storage.GetIssueItemPath(issue, IssueFileItemTypes.Document);

			// Index -1 marks an item that belongs to the whole issue rather than to a page.
			var token = new IssueCDNToken(issue, IssueFileItemTypes.Document, -1, itemPath);
			string documentFormat = pdfFormat;
			var issueSettings = issue.GetSettings();
			if (issueSettings != null && !String.IsNullOrEmpty(issueSettings.PDFDocFormat))
			{
				documentFormat = issueSettings.PDFDocFormat;
			}
			var pdfUrl = GetIssueCdnUrl(issue) + "/" + issue.ContentFolderName + documentFormat;

			return new DownloadItem()
			{
				Url = pdfUrl,
				Destination = itemPath,
				Token = token,
				TempDestination = Path.Combine (storage.TempDir, Guid.NewGuid().ToString() + ".pdf")
			};
		}

		/// <summary>
		/// If the cover is stored, this raises the cover event and then calls each listener,
		/// synchronously on the caller's thread. Otherwise the downloader is created and started on
		/// a thread-pool thread, so the method can return before the download is queued.
		/// </summary>
		public void DownloadIssueCoverAsync(Issue issue)
		{
			storage.EnsureIssueStorageIsSet(issue);

			var item = CreateIssueCoverDownloadItem(issue);

			if (isCached && storage.IsIssueCoverDownloaded(issue))
			{
				if (downloadIssueCoverFinished != null)
					downloadIssueCoverFinished(this, new AsyncCompletedEventArgs(null, false, item.Token));
				foreach (var l in issueCDNlisteners)
				{
					l.OnIssueCoverDownloadFinished(this, new AsyncCompletedEventArgs(null, false, item.Token));
				}


				return;
			}
			System.Threading.ThreadPool.QueueUserWorkItem (new System.Threading.WaitCallback((object param) => {
				var downloader = CreateDownloader (param as DownloadItem);
				coverDownloader.StartDownload (downloader);

			}), item);

		}

		/// <summary>
		/// Uses the issue's own CdnUrl when it is non-null and the service default otherwise; an
		/// empty string counts as set. Expects GetSettings() to return an object.
		/// </summary>
		public string GetIssueCdnUrl(Issue issue)
		{
			return issue.GetSettings().CdnUrl != null ? issue.GetSettings().CdnUrl : cdnUrl;
		}

		public string GetTextViewCdnUrl(Issue issue)
		{
			return issue.GetSettings().TextViewCdnUrl != null ? issue.GetSettings().TextViewCdnUrl : textViewCdnUrl;
		}

		/// <summary>
		/// string.Format inserts the page number into the preview format. The result is appended
		/// after the issue's CDN base and content folder name.
		/// </summary>
		public string GetPreviewImageUrl(Issue issue, int pageNumber)
		{
			string currentPageFormat = string.Format(previewImageFormat, pageNumber);
			return GetIssueCdnUrl(issue) + "/" + issue.ContentFolderName + currentPageFormat;
		}

		/// <summary>
		/// Unlike the other URLs, this one starts from the text-view CDN base.
		/// </summary>
		public string GetPageHtmlUrl(Issue issue, int pageNumber)
		{
			string currentPageFormat = string.Format(htmlFormat, pageNumber);
			return GetTextViewCdnUrl(issue) + "/" + issue.ContentFolderName + currentPageFormat;
		}

		public string GetCoverImageUrl(Issue issue)
		{
			return GetIssueCdnUrl(issue) + "/" + issue.ContentFolderName + coverFormat;
		}

		/// <summary>
		/// Builds the publication's cover URL from its LastIssue, so LastIssue must be non-null.
		/// </summary>
		public string GetCoverImageUrl(Publication publication)
		{
			return GetIssueCdnUrl(publication.LastIssue) + "/" + publication.LastIssue.ContentFolderName + coverFormat;
		}

		// Preview Item always triggered its own methods
		public void DownloadPreviewImage(Issue issue, int page)
		{
			// There is no cache check, so every call downloads the preview. Because the token type
			// is PreviewImage, completion is raised only through DownloadPreviewItemFinished.
			DownloadItem item = new DownloadItem();

			var itemPath = storage.GetIssueItemPath(issue, IssueFileItemTypes.PreviewImage, page);
			item.Url = GetPreviewImageUrl(issue, page);
			item.TempDestination = Path.Combine(storage.TempDir, Guid.NewGuid().ToString() + ".jpg");
			item.Destination = itemPath;
			item.Token = new IssueCDNToken(issue, IssueFileItemTypes.PreviewImage, page, itemPath);

			coverDownloader.StartDownload(CreateDownloader(item));

		}

		private DownloadItem CreateIssueCoverDownloadItem(Issue issue)
		{
			var itemPath = storage.GetIssueItemPath(issue, IssueFileItemTypes.Cover);

			var token = new IssueCDNToken(issue, IssueFileItemTypes.Cover, -1, itemPath);

			return new DownloadItem()
			{
				Url = GetCoverImageUrl(issue),
				Destination = itemPath,
				Token = token,
				TempDestination = Path.Combine(storage.TempDir, Guid.NewGuid().ToString() + ".jpg")
			};
		}

		/// <summary>
		/// Checks the cache before ensuring issue storage. The URL uses only the configured
		/// thumbFormat, whereas the batch path can use the issue's ThumbsFormat.
		/// </summary>
		public void DownloadIssueThumbnailAsync(Issue issue, int page)
		{
			var itemPath = storage.GetIssueItemPath(issue, IssueFileItemTypes.Thumbnail, page);

			var token = new IssueCDNToken(issue, IssueFileItemTypes.Thumbnail, page, itemPath);

			if (isCached && storage.IsIssueThumbnailDownloaded(issue, page))
			{
				if (DownloadIssueThumbnailFinished != null)
					DownloadIssueThumbnailFinished(this, new AsyncCompletedEventArgs(null, false, token));
				return;
			}

			storage.EnsureIssueStorageIsSet(issue);

			string currentPageFormat = string.Format (thumbFormat, page);

			var task = new DownloadItem()
			{
				Url = GetIssueCdnUrl(issue) + "/" + issue.ContentFolderName + currentPageFormat,
				Destination = itemPath,
				Token = token,
				TempDestination = Path.Combine(storage.TempDir, Guid.NewGuid().ToString() + ".jpg")
			};

			IItemDownloader downloader = CreateDownloader (task);

			manager.StartDownload(downloader);
		}

		/// <summary>
		/// Fetches every page's thumbnail as one batch, whether or not it is already cached.
		/// Progress arrives as DownloadIssueThumbnailsProgressChanged carrying the batch token, and
		/// completion arrives as DownloadAllIssueThumbnailsFinished.
		/// </summary>
		public void DownloadAllIssueThumbnailsAsync(Issue issue)
		{
			storage.EnsureIssueStorageIsSet(issue);

			var tasks = CreateIssueThumbnailDownloadList (issue);

			var downloaders = new List<IItemDownloader> ();
			foreach (var item in tasks)
			{
				downloaders.Add (CreateDownloader (item));
			}

			// The batch token has no path. Its BatchThumbnail type is what routes batch progress
			// and completion.
			var token = new IssueCDNToken
			{
				Index = -1,
				Issue = issue,
				ItemType = IssueFileItemTypes.BatchThumbnail,
				ResultPath = null
			};

			manager.StartBatchDownload(token, downloaders);
		}

		private List<DownloadItem> CreateIssueThumbnailDownloadList(Issue issue)
		{
			List<DownloadItem> tasks = new List<DownloadItem>();
			// Pages are numbered from 1 to PageCount inclusive. A PageCount of 0 gives an empty
			// list.
			for (int i = 1; i <= issue.PageCount; i++)
			{
				var thumbTask = CreatePageThumbnailDownloadItem(issue, i);
				tasks.Add (thumbTask);
			}

			return tasks;
		}

		private DownloadItem CreatePageThumbnailDownloadItem(Issue issue, int page)
		{
			var itemPath = storage.GetIssueItemPath(issue, IssueFileItemTypes.Thumbnail, page);

			var token = new IssueCDNToken(issue, IssueFileItemTypes.Thumbnail, page, itemPath);

			string currentPageFormat = string.Format(thumbFormat, page);
			var issueSettings = issue.GetSettings();
			// A non-empty ThumbsFormat in the issue settings replaces the configured thumbnail
			// format for this page.
			if (issueSettings != null && !String.IsNullOrEmpty(issueSettings.ThumbsFormat))
			{
				currentPageFormat = string.Format(issue.Settings.ThumbsFormat, page);
			}
			return new DownloadItem()
			{
				Url = GetIssueCdnUrl(issue) + "/" + issue.ContentFolderName + currentPageFormat,
				Destination = itemPath,
				Token = token,
				TempDestination = Path.Combine(storage.TempDir, Guid.NewGuid().ToString() + ".jpg")
			};
		}

		private List<DownloadItem> CreateIssueVideoDownloadList(Issue issue)
		{
			// Overwrites the issue's VideoAnnotations with a fresh fetch before any items are
			// built, so every index refers to this new list.
			issue.VideoAnnotations = FactoryFacade.Factory.Issues.GetVideos(issue);
			// For annotations [A, B, A], Distinct keeps A and B, and IndexOf gives 0 and 1. The
			// duplicate A is therefore downloaded once.
			var distinctVideos = issue.VideoAnnotations.Distinct().ToList();
			// The index is the video's first position in the issue's list. It names the stored file
			// and token index.
			return distinctVideos.ConvertAll(p => CreateVideoDownloadItem(issue, issue.VideoAnnotations.IndexOf(p)));
		}

		/// <summary>
		/// A non-empty SourceUrl on the annotation replaces the CDN URL, which is built from the
		/// base, "video-" and the annotation's FileName.
		/// </summary>
		private DownloadItem CreateVideoDownloadItem(Issue issue, int videoNum)
		{
			var itemPath = storage.GetIssueItemPath(issue, IssueFileItemTypes.Video, videoNum);

			var token = new IssueCDNToken(issue, IssueFileItemTypes.Video, videoNum, itemPath);

			var src = issue.VideoAnnotations[videoNum].FileName;
			var videoUrl = GetIssueCdnUrl(issue) + "/" + "video-" + src;
			if (!string.IsNullOrEmpty(issue.VideoAnnotations[videoNum].SourceUrl))
			{
				videoUrl = issue.VideoAnnotations[videoNum].SourceUrl;
			}
			
			return new DownloadItem()
			{
				Url = videoUrl,
				Destination = itemPath,
				Token = token,
				TempDestination = Path.Combine(storage.TempDir, Guid.NewGuid().ToString() + ".jpg")
			};
		}

		/// <summary>
		/// Gives the shared manager one FullIssueDownloader that holds the document, every page
		/// thumbnail and the distinct videos. They run under a single FullIssue token whose
		/// ResultPath is the issue directory.
		/// </summary>
		public void DownloadFullIssueAsync(Issue issue)
		{
			FactoryFacade.Factory.Storage.EnsureIssueStorageIsSet(issue);

			// The lists are built off the caller's thread, including the videos fetch. Exceptions
			// in this task reach the caller only as a finished full-issue download with the error.
			var task = Task.Factory.StartNew(() =>
			{
				var tasks = CreateIssueThumbnailDownloadList(issue);
				var document = CreateIssueDocumentDownloadItem(issue);
				List<DownloadItem> videos = null;
				var token = new IssueCDNToken
				{
					Index = -1,
					Issue = issue,
					ItemType = IssueFileItemTypes.FullIssue,
					ResultPath = storage.GetIssueDirectory (issue)
				};
				videos = CreateIssueVideoDownloadList(issue);

				var downloader = new FullIssueDownloader(token, document, tasks, videos, factory.Storage.FSAttributeSetter);
				manager.StartDownload(downloader);
			});
			// Runs only if building the lists fails. The task's first inner exception goes through
			// OnDownloadCompleted, so DownloadFullIssueFinished and the listeners receive the
			// error. This token has no ResultPath.
			task.ContinueWith(t => OnDownloadCompleted(this, new AsyncCompletedEventArgs(t.Exception.InnerException, false,
				new IssueCDNToken { Index = -1, Issue = issue, ItemType = IssueFileItemTypes.FullIssue })), TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Builds a Document token the way the download path does. Only that token is passed to the
		/// manager; the URL and temp path are not part of the cancel call.
		/// </summary>
		public void CancelIssueDocumentDownload(Issue issue)
		{
			var itemPath = storage.GetIssueItemPath(issue, IssueFileItemTypes.Document);

			var token = new IssueCDNToken(issue, IssueFileItemTypes.Document, -1, itemPath);

			var pdfUrl = GetIssueCdnUrl(issue) + "/" + issue.ContentFolderName + pdfFormat;

			var task = new DownloadItem()
			{
				Url = pdfUrl,
				Destination = itemPath,
				Token = token,
				TempDestination = Path.Combine(storage.TempDir, Guid.NewGuid().ToString() + ".jpg")
			};

			manager.CancelDownload(task.Token);
		}

		/// <summary>
		/// The token carries the same fields as the one DownloadFullIssueAsync creates, including
		/// ResultPath.
		/// </summary>
		public void CancelFullIssueDownload(Issue issue)
		{
			var token = new IssueCDNToken
			{
				Index = -1,
				Issue = issue,
				ItemType = IssueFileItemTypes.FullIssue,
				ResultPath = storage.GetIssueDirectory (issue)
			};

			manager.CancelDownload(token);
		}
		#endregion

		/// <summary>
		/// Reads the network status once and passes it on, so EnsureNetworkIsReachable does not
		/// query it again.
		/// </summary>
		private void EnsureDownloadForDocumentsCanOccur()
		{
			var networkStatus = reachabilityManager.GetNetworkStatus ();
			EnsureNetworkIsReachable (networkStatus);
		}

		private void EnsureNetworkIsReachable(NetworkStatus? networkStatus = null)
		{
			// When the argument is null, the method asks the reachability service for the status
			// itself.
			if (!networkStatus.HasValue) {
				networkStatus = reachabilityManager.GetNetworkStatus ();
			}

			if (networkStatus.Value == NetworkStatus.NotReachable) {
				Task.Factory.StartNew (() => {
					throw new ContentDeliveryServiceException("Network is not reachable!");
				});
			}
		}

		/// <summary>
		/// Forwards per-item progress only for Document and FullIssue tokens; other item types are
		/// dropped. If one listener throws, the exception is logged and the remaining listeners are
		/// skipped.
		/// </summary>
		private void OnDownloadProgressChanged(object sender, ItemDownloadProgressChangedEventArgs args)
		{
			var token = args.UserState as IssueCDNToken;

			switch (token.ItemType)
			{
				case IssueFileItemTypes.Document:
					if (DownloadIssueDocumentProgressChanged != null)
						DownloadIssueDocumentProgressChanged(this, args);
					break;
				case IssueFileItemTypes.FullIssue:
					if (DownloadFullIssueProgressChanged != null)
						DownloadFullIssueProgressChanged(this, args);
					try
					{
						foreach (var l in issueCDNlisteners)
						{
							l.OnFullIssueDownloadProgressChanged(this, args);
						}
					}
					catch (Exception e)
					{
						FactoryFacade.Factory.Loger.LogException("CDN_ON_DOWNLOAD_PROGRESS_CHANGED", e);
					}
					break;
			}
		}

		/// <summary>
		/// Routes the cover downloader's completions. PreviewImage tokens go only to
		/// DownloadPreviewItemFinished; any other type goes to the cover event and then to the
		/// listeners.
		/// </summary>
		private void OnCoverDownloadCompleted(object sender, AsyncCompletedEventArgs args)
		{
			var token = args.UserState  as IssueCDNToken;

			if (token.ItemType == IssueFileItemTypes.PreviewImage)
			{
				if (downloadPreviewItemFinished != null)
					downloadPreviewItemFinished(this, args);
			}
			else
			{
				if (downloadIssueCoverFinished != null)
					downloadIssueCoverFinished(this, args);
				try
				{
					foreach (var l in issueCDNlisteners)
					{
						l.OnIssueCoverDownloadFinished(this, args);
					}
				}

				catch (Exception e)
				{
					FactoryFacade.Factory.Loger.LogException("CDN_ON_DOWNLOAD_COMPLETED_LISTENERS", e);
				}
			}
		}
		/// <summary>
		/// Handles single and batch completions from the shared manager, plus the faulted
		/// full-issue task. Item types with no case here are ignored.
		/// </summary>
		private void OnDownloadCompleted(object sender, AsyncCompletedEventArgs args)
		{
			var token = args.UserState as IssueCDNToken;

			switch (token.ItemType)
			{
				case IssueFileItemTypes.Document:
					if (DownloadIssueDocumentFinished != null)
					{
						DownloadIssueDocumentFinished(this, args);
					}
					break;
				case IssueFileItemTypes.Thumbnail:
					if (DownloadIssueThumbnailFinished != null)
						DownloadIssueThumbnailFinished(this, args);
					break;
				case IssueFileItemTypes.FullIssue:
					if (DownloadFullIssueFinished != null)
						DownloadFullIssueFinished(this, args);
					try
					{
						foreach (var l in issueCDNlisteners)
						{
							l.OnFullIssueDownloadFinished(this, args);
						}
					}

					catch (Exception e)
					{
						FactoryFacade.Factory.Loger.LogException("CDN_ON_DOWNLOAD_COMPLETED_LISTENERS", e);
					}

					break;
				case IssueFileItemTypes.BatchThumbnail:
					if (DownloadAllIssueThumbnailsFinished != null)
						DownloadAllIssueThumbnailsFinished(this, args);
					break;
			}
		}

		/// <summary>
		/// If the cover file exists, requests it with a LastModified header holding the file's UTC
		/// creation time in ticks. NotModified returns false, OK overwrites the file and returns
		/// true, and any other status returns false. If there is no local file, the cover is
		/// downloaded and the method returns true.
		/// </summary>
		public async Task<bool> RefreshTitleCoverIfNeeded(Publication pub)
		{
			var path = storage.GetTitleCoverImagePath(pub);
			if (File.Exists(path))
			{
				var time = File.GetCreationTimeUtc(path);
				var request = System.Net.WebRequest.Create(pub.CoverImageUrl);
				request.Headers.Add("LastModified", time.Ticks.ToString());
				request.Method = Method.GET.ToString();
				using (var response = request.GetResponse() as HttpWebResponse)
				{
					if (response.StatusCode == HttpStatusCode.NotModified)
						return false;

					if (response.StatusCode == HttpStatusCode.OK)
					{
						// FileMode.Create truncates the existing cover before the response body is
						// copied into it.
						var fileToSave = new FileStream(path, FileMode.Create);

						response.GetResponseStream().CopyTo(fileToSave);

						fileToSave.Close();

						return true;
					}

					return false;
				}
			}


			var client = new WebClient();
			client.DownloadFile(pub.CoverImageUrl, path);
			return true;
		}

		#region Virtual Methods

		/// <summary>
		/// Reports the batch's overall percentage with the batch token rather than the item token,
		/// so subscribers see one progress stream per batch.
		/// </summary>
		private void OnBatchDownloadProgressChanged
		(object sender, BatchDownloadProgressChangedEventArgs args)
		{
			var src = args.UserState as IssueCDNToken;
			var batch = args.BatchToken as IssueCDNToken;

			if (batch.ItemType == IssueFileItemTypes.BatchThumbnail)
			{
				if (DownloadIssueThumbnailsProgressChanged != null)
					DownloadIssueThumbnailsProgressChanged(this,
						new ItemDownloadProgressChangedEventArgs(batch, args.ProgressPercentage));
			}
			else if (batch.ItemType == IssueFileItemTypes.FullIssue)
			{
				if (DownloadFullIssueProgressChanged != null)
					DownloadFullIssueProgressChanged(this,
						new ItemDownloadProgressChangedEventArgs(batch, args.ProgressPercentage));
			}
		}

		/// <summary>
		/// Virtual, so a subclass can supply a different IItemDownloader. Every single and batch
		/// item goes through this method, while full-issue downloads construct FullIssueDownloader
		/// directly.
		/// </summary>
		public virtual IItemDownloader CreateDownloader (DownloadItem di) {

			return new FileWebDownloader (di, factory.Storage.FSAttributeSetter);
		}

		#endregion
	}
}
