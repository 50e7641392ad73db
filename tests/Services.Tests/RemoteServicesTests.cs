/*
 * Tests of remote services, composites and local caches against a separate server process. The
 * xUnit class fixture starts that process once for the whole class and kills it afterwards. Each
 * test gets a fresh TestFactory pointed at the server's URL. Cache tests first get the local
 * answer, then wait through WaitForChange for the repository-changed event of the background
 * refresh, and then check what the local store holds. The last test uses its own listener to check
 * an empty answer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.Services;
using Xunit;

namespace Services.Tests
{
	/// <summary>
	/// The server stand-in (stubs/Server), started on a free 127.0.0.1 port with a temporary data
	/// folder for the tests of one class.
	/// </summary>
	public sealed class ServerFixture : IDisposable
	{
		public readonly string Url;
		/// <summary>
		/// Data folder for this fixture only; it is passed to the server and deleted on Dispose.
		/// </summary>
		readonly string data = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
		readonly Process process;

		/// <summary>A 127.0.0.1 port that is free now.</summary>
		public static int FreePort()
		{
			// Binding to port 0 lets the OS choose; the port is read and released for the caller.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public ServerFixture()
		{
			int port = FreePort();
			// Resolved from the test assembly's folder, five levels up, to the server's build
			// output.
			var exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServerFixture).Assembly.Location), "../../../../../stubs/Server/bin/Debug/net48/PrintStand.Server.exe"));
			// Standard output is redirected so the constructor can block on the server's first
			// line.
			process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\"", exe, port, data)) { UseShellExecute = false, RedirectStandardOutput = true });
			// The server prints one line once it listens.
			if (process.StandardOutput.ReadLine() == null)
				throw new InvalidOperationException("The server stand-in did not start: " + exe);
			// Url has no trailing slash.
			Url = "http://127.0.0.1:" + port;
		}

		public void Dispose()
		{
			// WaitForExit makes sure the process has ended before its data folder is deleted.
			process.Kill();
			process.WaitForExit();
			Directory.Delete(data, true);
		}
	}

	/// <summary>
	/// The remote services and the caches over them, against the server stand-in.
	/// </summary>
	public sealed class RemoteServicesTests : IClassFixture<ServerFixture>, IDisposable
	{
		static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
		static readonly UserCredential Reader = new UserCredential { Email = "reader@example.com", Password = "reader123" };
		readonly TestFactory f;

		public RemoteServicesTests(ServerFixture server)
		{
			// A new factory for each test on the shared server URL, released in Dispose.
			f = new TestFactory(server.Url);
		}

		public void Dispose()
		{
			f.Dispose();
		}

		/// <summary>
		/// Subscribes before calling start, so a refresh reported during start is not missed; fails
		/// if none arrives within Timeout.
		/// </summary>
		static void WaitForChange(ServiceBase service, Action start)
		{
			var changed = new ManualResetEventSlim();
			service.OnRepositoryDataChanged += (s, e) => changed.Set();
			start();
			Assert.True(changed.Wait(Timeout), "no refresh reported");
		}

		[Fact]
		public void Online_sign_ins_are_copied_for_signing_in_offline()
		{
			// Signs in online through the composite, after which fresh local services on the same
			// database must return the same guest and reader tokens without the server.
			var users = new UsersServiceComposite(new UsersService(f, f.ServiceUrl), new UsersServiceLocal(f, f.DatabasePath));
			f.Users = users;
			var guestToken = users.AutoLogin(f.PhoneIdentification);
			Assert.Equal(guestToken, new UsersServiceLocal(f, f.DatabasePath).AutoLogin(f.PhoneIdentification));
			var token = users.Login(Reader, "torritix");
			Assert.Equal("user-reader", users.GetUser().Id);
			Assert.Equal(token, new UsersServiceLocal(f, f.DatabasePath).Login(Reader, "torritix"));
		}

		[Fact]
		public void Issues_come_from_the_local_store_and_are_replaced_by_the_server_list()
		{
			f.Users = new UsersService(f, f.ServiceUrl);
			f.Users.Login(Reader, "torritix");
			var local = new IssuesServiceLocal(f, f.DatabasePath);
			local.Save(new Issue { Id = 199, PublicationId = 1, PaymentModels = new List<ItemPaymentModel>() });
			// Issue 199 exists only locally, so the first read returns it alone. After the
			// refresh, the publication's local list holds the server's 101, 102 and 103, with 103
			// flagged newest.
			var issues = new IssuesServiceWithLocalCache(f, f.DatabasePath, local, new IssuesService(f.ServiceUrl, f.Users, null), 0);

			WaitForChange(issues, () => Assert.Equal(199, Assert.Single(issues.GetIssuesForPublication(1)).Id));
			var refreshed = local.GetIssuesForPublication(1);
			Assert.Equal(new[] { 101, 102, 103 }, refreshed.Select(i => i.Id));
			Assert.Equal(103, refreshed.Single(i => i.IsNewest).Id);
			Assert.Single(issues.GetVideos(refreshed[1]));

			// Deleting 101 locally must drop the count to two, so the count comes from the local
			// store.
			local.DeleteById(101);
			Assert.Equal(2, issues.GetIssueCountForPublication(1));
		}

		[Fact]
		public void Products_for_the_app_fill_the_local_product_table()
		{
			var products = new ProductsServiceWithLocalCache(f, new ProductsService(f), new ProductsServiceLocal(f));

			// The local product table starts empty, so the first read returns nothing; after the
			// refresh it holds five products, found by value, payment model and issue.
			WaitForChange(products, () => Assert.Empty(products.ForApp()));
			Assert.Equal(5, products.ForApp().Count);
			Assert.Equal("pm-301-iap", products.ByValue("valvolin.issue.301").PaymentModelId);
			Assert.Equal("valvolin.subscription.yearly", products.ProductForPaymentModel(new ItemPaymentModel { Id = "pm-3-sub" }).Value);
			Assert.Equal("prod-202", Assert.Single(products.ForIssue(new Issue { Id = 202 })).Id);
		}

		[Fact]
		public void Publications_of_a_category_are_filtered_by_payment()
		{
			// Categories are read through the composite at once, with no refresh to wait for.
			var categories = new CategoriesServiceComposite(new CategoriesService(f.ServiceUrl), new CategoriesServiceLocal(f.DatabasePath));
			Assert.Equal(new[] { 1, 2, 3 }, categories.GetCategories().Select(c => c.Id));
			var local = new PublicationsServiceLocal(f.DatabasePath);
			var publications = new PublicationsServiceComposite(f, new PublicationsServiceRemote(f.ServiceUrl, null, null, null), local);

			// The category starts empty locally; after the refresh, filtering the local store by
			// payment gives publication 1 as free and 3 as paid.
			WaitForChange(publications, () => Assert.Empty(publications.GetPublicationsByCategory(1, PublicationFilterTypes.All)));
			Assert.Equal(new[] { 1 }, local.GetPublicationsByCategory(1, PublicationFilterTypes.Free).Select(p => p.Id));
			Assert.Equal(new[] { 3 }, local.GetPublicationsByCategory(1, PublicationFilterTypes.Paid).Select(p => p.Id));

			local.Delete(local.ById(3));
			Assert.Equal(new[] { 1 }, local.GetPublicationsByCategory(1, PublicationFilterTypes.All).Select(p => p.Id));
		}

		[Fact]
		public void Searches_send_the_typed_text_whole()
		{
			var publications = new PublicationsServiceRemote(f.ServiceUrl, null, null, null);
			// The expected results show the text reaching the server as one term: the title with a
			// space finds one publication, and the text with a slash finds none.
			Assert.Equal(2, Assert.Single(publications.SearchPublications(new SearchCriteria { SearchString = "Melte Monthly" })).Id);
			Assert.Empty(publications.SearchPublications(new SearchCriteria { SearchString = "Monthly/Weekly" }));

			f.Users = new UsersService(f, f.ServiceUrl);
			f.Users.Login(Reader, "torritix");
			var bookmarks = new BookmarksService(f, f.ServiceUrl);
			bookmarks.Save(new Bookmark { IssueId = 101, PageNumber = 5, BookmarkName = "Sport" });
			bookmarks.Save(new Bookmark { IssueId = 101, PageNumber = 5, BookmarkName = "Sport?Scores" });
			// A "?" in the text must not start a query string; only the bookmark whose name
			// contains it matches.
			Assert.Equal("Sport?Scores", Assert.Single(bookmarks.SearchBookmarks(new SearchCriteria { SearchString = "Sport?Scores" })).BookmarkName);
		}

		[Fact]
		public void Tables_of_contents_of_issue_sets_with_the_same_id_sum_refresh_apart()
		{
			f.Users = new UsersService(f, f.ServiceUrl);
			f.Users.Login(Reader, "torritix");
			var local = new TableOfContentsServiceLocal(f, f.DatabasePath);
			var toc = new TableOfContentsServiceWithLocalCache(f, new TableOfContentsService(f.ServiceUrl, f.Users), local, f.Loger);

			// 101+202 and 102+201 both sum to 303, yet the second set must raise its own refresh,
			// so the two sets are told apart.
			WaitForChange(toc, () => toc.GetTocForIssue(new[] { 101, 202 }));
			WaitForChange(toc, () => toc.GetTocForIssue(new[] { 102, 201 }));
			Assert.Equal(new[] { "Interview", "Weather" }, local.GetTocForIssue(102).Select(t => t.Title));
		}

		[Fact]
		public void An_empty_answer_is_reported_as_a_failed_call()
		{
			// A listener on a free port that answers by closing the response with no body.
			var url = "http://127.0.0.1:" + ServerFixture.FreePort();
			var listener = new HttpListener();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			// Only one request is answered, and ExecuteRest must return null for the empty body
			// rather than throw.
			listener.BeginGetContext(r => listener.EndGetContext(r).Response.Close(), null);
			try
			{
				Assert.Null(PrintStandReponse<List<Bookmark>>.ExecuteRest(new RestRequest(Method.GET) { Resource = "svc/bookmarks" }, url));
			}
			finally
			{
				// Closed in finally, so the port is released even when the assertion fails.
				listener.Close();
			}
		}
	}
}
