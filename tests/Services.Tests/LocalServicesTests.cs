/*
 * Tests of the local SQLite services through a TestFactory, which provides the database path,
 * folder, configuration, locale and sign-in helpers and is disposed after each test. Services are
 * built directly on the factory's database. A second instance therefore reads what the first one
 * saved, as the app would after a restart. The tests cover offline sign-in, per-user bookmarks and
 * purchases, store restore events, table-of-contents order, version migration, issue settings, a
 * full issue download and concurrent saves of one issue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using Torritix.PrintStand.Mobile.Services;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Network;
using ValvoLin.Utilities.SQLite;
using Xunit;

namespace Services.Tests
{
	/// <summary>
	/// The local SQLite services and the rules they hold, each test on its own database.
	/// </summary>
	public sealed class LocalServicesTests : IDisposable
	{
		readonly TestFactory f = new TestFactory();

		public void Dispose()
		{
			f.Dispose();
		}

		[Fact]
		public void Remembered_sign_ins_work_offline_and_the_last_login_is_not_the_device_one()
		{
			f.SignIn("reader");
			// The second sign-in passes "autologin". The assertions below expect AutoLogin to
			// return that user's token, while GetLastLoginUser still returns the first user.
			f.SignIn("guest", "autologin");
			// A new service is what the app gets after a restart without network.
			var users = new UsersServiceLocal(f, f.DatabasePath);

			Assert.Equal("token-guest", users.AutoLogin(f.PhoneIdentification));
			var last = users.GetLastLoginUser();
			Assert.Equal("torritix", last.Provider);
			// Logging in again with the stored credential must work with no server and makes the
			// first user current.
			Assert.Equal("token-reader", users.Login(last.ToUserCredential(), last.Provider));
			Assert.Equal("reader", users.GetUser().Id);
		}

		[Fact]
		public void A_wrong_offline_password_is_reported_as_invalid()
		{
			var users = f.SignIn("reader");
			var messages = new List<string>();
			// Collects the status of each invalid-login event; one wrong password must return a
			// null token and raise exactly one "not-valid".
			users.OnInvalidLogin += (m, status) => messages.Add(status);

			Assert.Null(users.Login(new UserCredential { Email = "reader@example.com", Password = "wrong" }, "torritix"));
			Assert.Equal(new[] { "not-valid" }, messages);
		}

		[Fact]
		public void Logout_falls_back_to_the_device_sign_in_only_when_asked()
		{
			f.SignIn("guest", "autologin");
			var users = f.SignIn("reader");

			// The default logout falls back to the user signed in with "autologin"; passing false
			// signs out fully and leaves no token.
			users.LogoutUser(users.GetUser());
			Assert.Equal("guest", users.GetUser().Id);
			users.LogoutUser(users.GetUser(), false);
			Assert.Null(users.AuthorisationToken);
		}

		[Fact]
		public void Bookmarks_are_saved_and_listed_per_user()
		{
			var users = f.SignIn("first");
			var bookmarks = new BookmarksServiceLocal(f, f.DatabasePath);
			// Saved while the first user is signed in; after the switch, the second user must
			// neither list it, find it by page nor delete it.
			var saved = bookmarks.Save(new Bookmark { IssueId = 101, PageNumber = 3, BookmarkName = "Sport" });

			f.SignIn("second");
			Assert.Empty(bookmarks.GetUsersBookmarks());
			Assert.Empty(bookmarks.GetBookmarksByIssueAndPage(101, 3));
			Assert.Throws<IdentifierDoesNotExistsException>(() => bookmarks.DeleteById(saved.Id));

			// Signing back in makes the bookmark visible again, and the search expects substring
			// matching, since "por" lies inside "Sport".
			users.Login(TestFactory.Credential("first"), "torritix");
			Assert.Equal(saved.Id, Assert.Single(bookmarks.GetBookmarksByIssueAndPage(101, 3)).Id);
			Assert.Single(bookmarks.SearchBookmarks(new SearchCriteria { SearchString = "por" }));
			bookmarks.DeleteById(saved.Id);
			Assert.Empty(bookmarks.GetUsersBookmarks());
		}

		/// <summary>
		/// A store-backed purchase service whose store calls throw, so the tests use only its local
		/// recording and events.
		/// </summary>
		sealed class StorePurchases : PurchaseServiceLocalWithStore
		{
			public StorePurchases(IServiceFactory factory) : base(factory)
			{
			}

			public override void Purchase(Product product)
			{
				throw new NotSupportedException();
			}

			public override List<UserProductPurchase> RestorePastPurchases()
			{
				throw new NotSupportedException();
			}
		}

		[Fact]
		public void A_recorded_purchase_owns_the_issue_for_its_buyer_only()
		{
			f.SignIn("buyer");
			var purchases = new StorePurchases(f);
			// A single-item payment model on the issue, sold through product sku.1; the
			// publication's own model list is empty.
			var model = new ItemPaymentModel { Id = "pm-1", IsActive = true, PaymentStrategy = PaymentStrategies.SingleItem, Products = new List<Product> { new Product { Value = "sku.1" } } };
			var issue = new Issue { Id = 1, PaymentModels = new List<ItemPaymentModel> { model }, Publication = new Publication { PaymentModels = new List<ItemPaymentModel>() } };
			Assert.False(purchases.IsIssuePurchased(issue));

			// The record ties user buyer, product sku.1 and model pm-1 together; once another user
			// signs in, the same issue must read as not purchased.
			purchases.RecordPurchase(new UserProductPurchase { Id = "p1", UserId = "buyer", ProductId = "sku.1", PaymentModelId = "pm-1", TransactionId = "t1" });
			Assert.True(purchases.IsIssuePurchased(issue));
			f.SignIn("other");
			Assert.False(purchases.IsIssuePurchased(issue));
		}

		[Fact]
		public void A_restored_store_transaction_stays_unknown_until_recorded()
		{
			f.SignIn("buyer");
			var purchases = new StorePurchases(f);
			// The same transaction recorded twice must give one unknown purchase, and recording
			// the matching purchase with transaction t1 clears it.
			purchases.RecordProductPurchaseLocal("sku.1", "t1", DateTime.UtcNow);
			purchases.RecordProductPurchaseLocal("sku.1", "t1", DateTime.UtcNow);
			Assert.Equal("t1", Assert.Single(purchases.GetUnknownPurchases()).TransactionId);

			purchases.RecordPurchase(new UserProductPurchase { Id = "p1", UserId = "buyer", ProductId = "sku.1", TransactionId = "t1" });
			Assert.Empty(purchases.GetUnknownPurchases());
		}

		/// <summary>
		/// Returns each key as its own text and null for the other locale values.
		/// </summary>
		internal sealed class KeysAsText : IApplicationLocale
		{
			public event EventHandler<LanguageChangedEventArgs> OnLanguageChanged { add { } remove { } }
			public string CurrentLocale { get; set; }
			public string DefaultLocale { get { return null; } }
			public string SystemLocale { get { return null; } }
			public List<LanguageSetting> AvailableLanguages { get { return null; } }

			public string StringForKey(string key)
			{
				return key;
			}
		}

		[Fact]
		public void A_store_restore_ends_quietly_when_no_screen_listens()
		{
			f.SignIn("buyer");
			f.ApplicationLocale = new KeysAsText();
			var store = new StorePurchases(f);
			new PurchaseServiceComposite(null, store);

			// The test passes when raising the restore error and then the finish event throws
			// nothing while no screen handler is attached.
			store.RaiseRestoreError(new Exception("store"));
			store.RaiseRestoreFinished();
		}

		[Fact]
		public void Table_of_contents_is_ordered_by_page_and_drops_deleted_items()
		{
			var toc = new TableOfContentsServiceLocal(f, f.DatabasePath);
			toc.Save(new TableOfContentsItem("a", 5, "Sport", 1));
			toc.Save(new TableOfContentsItem("b", 2, "News", 1));
			toc.Save(new TableOfContentsItem("c", 1, "Cover", 2));
			toc.Save(new TableOfContentsItem("d", 9, "Weather", 1));
			// Saving "d" again with IsDeleted must hide it. Issue 1 then lists b (2) before a (5),
			// and the two-issue query puts c (1, issue 2) first, so items are ordered by their
			// second constructor value across issues.
			toc.Save(new TableOfContentsItem("d", 9, "Weather", 1) { IsDeleted = true });

			Assert.Equal(new[] { "b", "a" }, toc.GetTocForIssue(1).Select(t => t.Id));
			Assert.Equal(new[] { "c", "b", "a" }, toc.GetTocForIssue(new[] { 1, 2 }).Select(t => t.Id));
			// Removing issue 1's entries must leave only issue 2's item.
			toc.DeleteTocByIssueId(1);
			Assert.Equal("c", Assert.Single(toc.GetTocForIssue(new[] { 1, 2 })).Id);
		}

		[Fact]
		public void Migration_runs_only_the_steps_newer_than_the_database()
		{
			var versions = new VersionCheckService(f);
			using (var c = new SQLiteConnection(f.DatabasePath, false))
			{
				// Marks the database as version 00.29.00 installed a day ago, which the service
				// must treat as needing migration.
				c.Insert(new DbVersion { VersionNumber = "00.29.00", DateInstalled = DateTime.UtcNow.AddDays(-1) });
			}
			Assert.True(versions.MigrationIsRequired);

			versions.MigrateToCurrentVersion();
			Assert.False(versions.MigrationIsRequired);
			// The expected tables show which steps ran: Issue exists afterwards and
			// TableOfContentsItem does not.
			var tables = new SQLiteFluent(f.DatabasePath).OpenConnection(c => c.QueryScalars<string>("select name from sqlite_master where type='table'"));
			Assert.Contains("Issue", tables);
			Assert.DoesNotContain("TableOfContentsItem", tables);
		}

		[Fact]
		public void Issue_settings_are_read_back_or_default_to_the_configuration()
		{
			// Settings saved with issue 1 are later found from a bare Issue with the same Id, so
			// GetSettings looks them up by Id and not on the object.
			new IssuesServiceLocal(f, f.DatabasePath).Save(new Issue { Id = 1, PaymentModels = new List<ItemPaymentModel>(), Settings = new IssueSettings { CdnUrl = "http://127.0.0.1/other", IsOptimized = true } });

			Assert.Equal("http://127.0.0.1/other", new Issue { Id = 1 }.GetSettings().CdnUrl);
			// Issue 2 has no stored settings, so the values fall back to the configured CDN URL,
			// fixed PDF and thumbnail formats and not optimized; a second lookup must return the
			// configured URL again.
			var defaults = new Issue { Id = 2 }.GetSettings();
			Assert.Equal((f.Config.CDNUrl, "/doc.pdf", "/thumbs/{0}.jpg", false), (defaults.CdnUrl, defaults.PDFDocFormat, defaults.ThumbsFormat, defaults.IsOptimized));
			Assert.Equal(f.Config.CDNUrl, new Issue { Id = 2 }.GetSettings().CdnUrl);

			// An issue stored without settings keeps the ones it gets later.
			var issues = new IssuesServiceLocal(f, f.DatabasePath);
			issues.Save(new Issue { Id = 3, PaymentModels = new List<ItemPaymentModel>() });
			issues.Save(new Issue { Id = 3, PaymentModels = new List<ItemPaymentModel>(), Settings = new IssueSettings { CdnUrl = "http://127.0.0.1/third" } });
			Assert.Equal("http://127.0.0.1/third", new Issue { Id = 3 }.GetSettings().CdnUrl);
		}

		/// <summary>
		/// Ignores every attribute request, so storage can run on the plain test folder.
		/// </summary>
		sealed class NoAttributes : IFileSystemAttributesSetter
		{
			public void SetAttributes(string path, ValvoLin.Utilities.FileAttributes attributes)
			{
			}
		}

		[Fact]
		public void A_full_issue_download_stores_each_distinct_video_once()
		{
			f.SignIn("reader");
			var sources = Directory.CreateDirectory(Path.Combine(f.Folder, "sources")).FullName;
			// Builds a video annotation for issue 7 whose source is a file URI in the sources
			// folder, so the download reads local files rather than a server.
			Func<string, VideoAnnotation> video = name => new VideoAnnotation { IssueId = 7, FileName = name, SourceUrl = new Uri(Path.Combine(sources, name)).AbsoluteUri };
			File.WriteAllText(Path.Combine(sources, "a.mp4"), "a");
			File.WriteAllText(Path.Combine(sources, "b.mp4"), "b");
			var issues = new IssuesServiceLocal(f, f.DatabasePath);
			f.Issues = issues;
			// a.mp4 appears twice, and the download must still finish and store the files; b.mp4
			// is read back from its video path.
			var issue = issues.Save(new Issue { Id = 7, PublicationId = 1, ContentFolderName = "tw-7", PaymentModels = new List<ItemPaymentModel>(),
				VideoAnnotations = new List<VideoAnnotation> { video("a.mp4"), video("a.mp4"), video("b.mp4") } });
			var storage = new FSStorageService(f.Folder, Directory.CreateDirectory(Path.Combine(f.Folder, "temp")).FullName, new NoAttributes());
			f.Storage = storage;
			// The content service gets the configured CDN URL, the storage above and its own
			// download manager, and DownloadFullIssueFinished signals the end.
			var cdn = new ContentDeliveryService(f, f.Config.CDNUrl, storage, null, null, new DownloadManagerMultiThread(2, false));
			var finished = new ManualResetEventSlim();
			cdn.DownloadFullIssueFinished += (s, e) => finished.Set();

			cdn.DownloadFullIssueAsync(issue);
			Assert.True(finished.Wait(TimeSpan.FromSeconds(20)));
			Assert.Equal("b", File.ReadAllText(storage.GetVideoPath(issue, "b.mp4")));
		}

		[Fact]
		public void Overlapping_saves_of_one_issue_with_its_payment_models_all_succeed()
		{
			// As a forced refresh of a title and a lookup that missed locally both save one issue.
			var issues = new IssuesServiceLocal(f, f.DatabasePath);
			// Each save writes issue 103 with one payment model, and two run at once for 200
			// rounds; Task.WaitAll rethrows any failure, so one exception fails the test.
			Func<Task> save = () => Task.Run(() => issues.Save(new Issue { Id = 103, PaymentModels = new List<ItemPaymentModel> {
				new ItemPaymentModel { Id = "single", Settings = new PaymentModelSettings { Length = 1 } } } }));
			for (int i = 0; i < 200; i++)
				Task.WaitAll(save(), save());

			// After all rounds the issue still has exactly one payment model, so overlapping saves
			// neither duplicate nor lose it.
			Assert.Equal("single", issues.ById(103).PaymentModels.Single().Id);
		}
	}
}
