using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Android.Host;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Xunit;

namespace Android.Tests
{
	/// <summary>The resource ids the platform is given: the services look up strings by name only.</summary>
	public static class Resource
	{
		public static class String
		{
		}
	}

	/// <summary>
	/// The server stand-in on a free 127.0.0.1 port, and the app started on the platform stand-in
	/// with the app's own config.json pointing at that port.
	/// </summary>
	public sealed class AppFixture : IDisposable
	{
		public readonly string ServerUrl;
		public readonly string Data;
		readonly string folder = Path.Combine(Path.GetTempPath(), "android-" + Guid.NewGuid().ToString("N"));
		readonly Process server;

		public AppFixture()
		{
			var root = Path.Combine(Path.GetDirectoryName(typeof(AppFixture).Assembly.Location), "../../../../..");
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var exe = Path.GetFullPath(Path.Combine(root, "stubs/Server/bin/Debug/net48/PrintStand.Server.exe"));
			server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\"", exe, port, Path.Combine(folder, "server"))) { UseShellExecute = false, RedirectStandardOutput = true });
			// The server prints one line once it listens.
			if (server.StandardOutput.ReadLine() == null)
				throw new InvalidOperationException("The server stand-in did not start: " + exe);
			ServerUrl = "http://127.0.0.1:" + port;

			var config = File.ReadAllText(Path.Combine(root, "MelteLio.Mobile.BravoTra/Assets/config.json"));
			Directory.CreateDirectory(Path.Combine(folder, "app/Assets"));
			File.WriteAllText(Path.Combine(folder, "app/Assets/config.json"), config.Replace("127.0.0.1:8765", "127.0.0.1:" + port));
			Data = Path.Combine(folder, "data");
			Platform.Out = Platform.Err = TextWriter.Null;
			Platform.Configure(Path.Combine(folder, "app"), Data, typeof(Resource));
			Platform.CreateApplication(typeof(TorritixApp));
		}

		public void Dispose()
		{
			Platform.SetNetwork(true);
			server.Kill();
			server.WaitForExit();
			try
			{
				Directory.Delete(folder, true);
			}
			catch (IOException)
			{
			}
		}
	}

	public sealed class AppTests : IClassFixture<AppFixture>
	{
		static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
		static readonly UserCredential Reader = new UserCredential { Email = "reader@example.com", Password = "reader123" };
		readonly AppFixture app;
		readonly IServiceFactory factory;

		public AppTests(AppFixture app)
		{
			this.app = app;
			factory = FactoryFacade.Factory;
		}

		[Fact]
		public void Start_runs_through_with_the_config_from_the_assets()
		{
			Assert.Null(Platform.Crash);
			Assert.Same(ServiceFactory.Instance, factory);
			Assert.Equal(app.ServerUrl, factory.ServiceUrl);
			Assert.Equal(Path.Combine(app.Data, "sdcard", "printstand.db"), factory.DatabasePath);

			// The products preloaded at start reach the local table.
			var end = DateTime.UtcNow + Timeout;
			while (new ProductsServiceLocal(factory).ForApp().Count == 0 && DateTime.UtcNow < end)
				System.Threading.Thread.Sleep(50);
			Assert.Equal(5, new ProductsServiceLocal(factory).ForApp().Count);

			// A service error nobody handles goes to the configured log.
			Assert.Null(new UsersService(factory, factory.ServiceUrl).Login(new UserCredential { Email = Reader.Email, Password = "wrong" }, "torritix"));
			Assert.Contains("SERVICE_ERROR", File.ReadAllText(Path.Combine(app.Data, "sdcard", "logging.log")));
		}

		[Fact]
		public void Services_are_online_with_the_network_and_local_without_it()
		{
			var token = factory.Users.AutoLogin(factory.Device.PhoneIdentification);
			Assert.NotNull(token);
			// What the splash screen does once signed in: every service is built.
			factory.Bootstrap();
			Assert.IsType<UsersServiceComposite>(factory.Users);
			Assert.IsType<IssuesServiceWithLocalCache>(factory.Issues);
			Assert.IsType<BookmarksServiceWithLocalCache>(factory.Bookmarks);
			Assert.IsType<StatisticsWithLocalCache>(factory.Statistics);
			try
			{
				Platform.SetNetwork(false);
				// The guest signs in from the copy the online sign-in left on the device.
				Assert.Equal(token, Assert.IsType<UsersServiceLocal>(factory.Users).AutoLogin(factory.Device.PhoneIdentification));
				Assert.IsType<IssuesServiceLocal>(factory.Issues);
				Assert.IsType<BookmarksServiceLocal>(factory.Bookmarks);
				Assert.IsType<StatisticsServiceLocal>(factory.Statistics);
			}
			finally
			{
				Platform.SetNetwork(true);
			}
			Assert.IsType<IssuesServiceWithLocalCache>(factory.Issues);
		}

		[Fact]
		public void A_signed_in_reader_is_signed_in_again_when_the_network_returns()
		{
			var token = factory.Users.Login(Reader, "torritix");
			try
			{
				Platform.SetNetwork(false);
				Assert.Equal("user-reader", factory.Users.GetUser().Id);
			}
			finally
			{
				Platform.SetNetwork(true);
			}
			var users = Assert.IsType<UsersServiceComposite>(factory.Users);
			Assert.NotNull(users.AuthorisationToken);
			Assert.NotEqual(token, users.AuthorisationToken);
			Assert.Equal("user-reader", users.GetUser().Id);
		}

		[Fact]
		public void A_cover_whose_download_failed_is_downloaded_when_it_is_next_loaded()
		{
			var issue = new Issue { Id = 301, PublicationId = 3, Title = "Spring", ContentFolderName = "vr-301" };
			var view = new Android.Widget.ImageView(Android.App.Application.Context);
			var loader = new CoverImageLoader(factory, 10, null);
			// Subscribed after the loader, so it hears of each download once the loader has.
			var finished = new System.Threading.AutoResetEvent(false);
			System.ComponentModel.AsyncCompletedEventHandler done = (sender, e) => finished.Set();
			factory.CDN.DownloadIssueCoverFinished += done;
			try
			{
				// The CDN cannot be reached for the first try.
				issue.Settings = new IssueSettings { CdnUrl = "http://127.0.0.1:1" };
				loader.LoadImage(view, issue);
				Assert.True(finished.WaitOne(Timeout));
				issue.Settings.CdnUrl = null;
				// The download queue drops the failed item on its next 100 ms round; until then a new request is a duplicate.
				System.Threading.Thread.Sleep(1000);
				loader.LoadImage(view, issue);
				Assert.True(finished.WaitOne(Timeout));
				Assert.True(File.Exists(factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.Cover)));
			}
			finally
			{
				factory.CDN.DownloadIssueCoverFinished -= done;
				loader.Dispose();
			}
		}

		[Fact]
		public void A_chosen_locale_is_kept_and_applied_to_the_resources()
		{
			var resources = Android.App.Application.Context.Resources;
			factory.ApplicationLocale.CurrentLocale = "de";
			try
			{
				Assert.Equal("de", resources.Configuration.Locale.Language);
				// A new start begins with the system's locale and applies the kept one again.
				resources.Configuration.Locale = new Java.Util.Locale("en");
				Assert.Equal("de", new Torritix.PrintStand.Mobile.Services.i18n.ApplicationLocale(factory).CurrentLocale);
				Assert.Equal("de", resources.Configuration.Locale.Language);
			}
			finally
			{
				factory.ApplicationLocale.CurrentLocale = "en";
			}
		}
	}
}
