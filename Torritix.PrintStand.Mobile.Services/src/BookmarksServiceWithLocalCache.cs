using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Bookmarks service with local cache, providing offline 
	/// persistance and loader debouncing
	/// </summary>
	public class BookmarksServiceWithLocalCache :
		ServiceBaseWithSyncCheck,
		IBookmarksService
	{
		private IServiceFactory factory;

		// Shared by every instance, since services are rebuilt when the network state flips: the
		// last server write asked for, and the ids of bookmarks deleted here.
		static Task serverWrites = Task.FromResult (true);
		static readonly HashSet<string> deletedIds = new HashSet<string> ();

		/// <summary>
		/// Authorization token of the 
		/// current user
		/// </summary>
		/// <value>The authorisation token.</value>
		public string AuthorisationToken {
			get
			{
				if (string.IsNullOrEmpty (factory.Users.AuthorisationToken)) {
					throw new NotAuthorizedServiceException ("Bookmarks Service cannot be accesses when not authorized");
				}

				return factory.Users.AuthorisationToken;
			}
		}

		private IBookmarksService remote;
		/// <summary>
		/// The remote service
		/// </summary>
		/// <value>The remote.</value>
		public IBookmarksService Remote {
			get {
				return remote;
			}
			set {
				remote = value;
			}
		}

		private IBookmarksService local;
		/// <summary>
		/// The local cache service
		/// </summary>
		/// <value>The local.</value>
		public IBookmarksService Local {
			get {
				return local;
			}
			set {
				local = value;
			}
		}

		public BookmarksServiceWithLocalCache (IServiceFactory factory, string dbPath, IBookmarksService remote, IBookmarksService local) : base (dbPath)
		{
			this.factory = factory;
			// Reading the property here throws NotAuthorizedServiceException when no user token
			// exists, so the service cannot be built for a signed-out user.
			var authTokenTest = AuthorisationToken;

			Local = local;
			Remote = remote;
		}

		/// <summary>
		/// Returns the local cache at once; when a refresh is due, the server results are saved
		/// locally in the background and listeners are notified afterwards.
		/// </summary>
		public List<Bookmark> SearchBookmarks (SearchCriteria criteria)
		{
			// The sync key joins the method name with the search string, so each distinct search
			// is tracked separately.
			var syncToken = "SearchBookmarks" + criteria.SearchString;
			var seconds = -1;

			var cachedResults = Local.SearchBookmarks (criteria);

			if (IsRefreshNeeded (syncToken, seconds)) {                     
				// The cached list is already taken, so the caller sees server changes only through
				// the change notification.
				Task.Factory.StartNew (() => {
					List<Bookmark> remoteBookmarks = Remote.SearchBookmarks (criteria);               
					foreach (var bookmark in remoteBookmarks) {
						SaveUnlessDeleted (bookmark);
					}                               
					return remoteBookmarks;
				}).ContinueWith ((System.Threading.Tasks.Task<List<Bookmark>> resp) => {
					// A failed background fetch is logged and no change notification is sent.
					if (resp.IsFaulted) {                     
							factory.Loger.LogException("BOOKMARKS", resp.Exception, true);
						} else {
							NotifyRepositoryDataChanged (this, new RepositoryChangedEventArgs ());
						}
				});
			}
					
			
			return cachedResults;
			
		}

		public List<Bookmark> GetBookmarksByIssueAndPage (int IssueId, int PageNumber)
		{
			// Issue and page are joined with no separator, so issue 1 page 23 and issue 12 page 3
			// share the key "...123".
			var syncToken = "GetBookmarksByIssueAndPage" + IssueId + PageNumber;
			int seconds = -1;
			if (this.IsRefreshNeeded (syncToken, seconds)) {
				Task.Factory.StartNew (() => {
					var res = Remote.GetBookmarksByIssueAndPage (IssueId, PageNumber);

					foreach (Bookmark item in res) {
						SaveUnlessDeleted (item);
					}
					
					// The sync time is stored only after every fetched bookmark has been saved
					// locally, or skipped as deleted here.
					SaveSyncLog (syncToken, DateTime.Now);
					return res;
				}).ContinueWith ((System.Threading.Tasks.Task<List<Bookmark>> resp) => {
					if (resp.IsFaulted) {
							//handle error
						} else {
							NotifyRepositoryDataChanged (this, new RepositoryChangedEventArgs ());
						}
				});
			}
			
			// Read after the refresh task has started, so it may or may not include bookmarks that
			// task saves.
			return Local.GetBookmarksByIssueAndPage (IssueId, PageNumber);
		}

		public Bookmark ById (object id)
		{
			try {
				return Local.ById (id);
			} catch (IdentifierDoesNotExistsException) {
				var res = Remote.ById (id); 
				Local.Save (res);
				
				return res;
			}

		}

		public Bookmark Save (Bookmark bookmark)
		{
			// The owner is always set to the current user, replacing any UserId the caller
			// supplied.
			bookmark.UserId = factory.Users.GetUser ().Id;
			
			Bookmark res = Local.Save (bookmark);
			// The server save runs after the local save returns and receives that saved instance;
			// server failures are only logged.
			InOrder (() => {
				return Remote.Save (res);
			}).ContinueWith ((System.Threading.Tasks.Task<Bookmark> resp) => {
				if (resp.IsFaulted) {
						factory.Loger.LogException ("BOOKMARKS_SERVICE", resp.Exception, true);
					}
			});

			return res;
		}

		public void DeleteById (object id)
		{
			// Local removal happens first; the remote delete runs in the background and its
			// failures are not observed here.
			lock (deletedIds) {
				deletedIds.Add (Convert.ToString (id));
				Local.DeleteById (id);
			}
			InOrder (() => {
				Remote.DeleteById (id);
				return true;
			});
		}

		public void Delete (Bookmark bookmark)
		{
			lock (deletedIds) {
				deletedIds.Add (bookmark.Id);
				Local.Delete (bookmark);
			}
			InOrder (() => {
				Remote.Delete (bookmark);
				return true;
			});
		}

		/// <summary>
		/// Runs a server write in the background after the writes asked for before it, so the
		/// server never gets a delete ahead of the save it undoes.
		/// </summary>
		private Task<T> InOrder<T> (Func<T> write)
		{
			lock (deletedIds) {
				var next = serverWrites.ContinueWith (previous => write (), TaskScheduler.Default);
				serverWrites = next;
				return next;
			}
		}

		/// <summary>
		/// Saves a bookmark that a refresh fetched, unless it was deleted here: the server may have
		/// answered before that delete reached it.
		/// </summary>
		private void SaveUnlessDeleted (Bookmark bookmark)
		{
			lock (deletedIds) {
				if (!deletedIds.Contains (bookmark.Id)) {
					Local.Save (bookmark);
				}
			}
		}

		public List<Bookmark> GetUsersBookmarks ()
		{
			var syncToken = "GetUsersBookmarks";
			int seconds = -1;

			// Server results are saved locally and reach callers through the change notification.
			var cachedResults = Local.GetUsersBookmarks ();

			if (this.IsRefreshNeeded (syncToken, seconds)) {
				Task.Factory.StartNew (() => {
					var res = Remote.GetUsersBookmarks ();
					foreach (Bookmark item in res) {
						SaveUnlessDeleted (item);
					}
					SaveSyncLog (syncToken, DateTime.Now);
					return res;
				}).ContinueWith ((System.Threading.Tasks.Task<List<Bookmark>> resp) => {
					if (resp.IsFaulted) {
							//handle error
						} else {
							NotifyRepositoryDataChanged (this, new RepositoryChangedEventArgs ());
						}
				});
			}

			return cachedResults;
		}
		
		#region IRepositoryService Implementation
		/// <summary>
		/// Explicit implementation forwards subscriptions to the base event, so the interface and
		/// the base class share one listener list.
		/// </summary>
		event EventHandler<RepositoryChangedEventArgs> IRepositoryService<Torritix.PrintStand.Mobile.Domain.Bookmark>.OnRepositoryDataChanged {
			add {
				base.OnRepositoryDataChanged += value;
			}
			remove {
				base.OnRepositoryDataChanged -= value;
			}
		}

		void IRepositoryService<Torritix.PrintStand.Mobile.Domain.Bookmark>.NotifyRepositoryDataChanged (object sender, RepositoryChangedEventArgs args)
		{
			base.NotifyRepositoryDataChanged (sender, args);
		}
		#endregion

		
	}
}
