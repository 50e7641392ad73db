using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
	public sealed class BuyingTests : IClassFixture<Phone>
	{
		readonly Phone phone;

		public BuyingTests(Phone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void AnIssueWithOnePaymentModelGoesToTheStoreWhichLeavesItUnpaid()
		{
			// A purchase is a tap on row 0's buy button followed by TitleSteps.Settle.
			var buy = new[] { "tap gridview[0]/issueListItemBuy" }.Concat(TitleSteps.Settle);
			var reopen = new[] { "key back", "wait", "tap lvTitleList[1]/titleDescriptionImage", "wait", "wait" };
			// Two purchases, a close and reopen of title 1, then a third purchase. That gives
			// three purchases and so three cancellation toasts.
			var output = phone.Run("unpaid", TitleSteps.Title(1, buy.Concat(buy).Concat(reopen).Concat(buy).Concat(new[] { "screen" }).ToArray()));
			Assert.Contains("TOAST: Purchase failure. Error: 1:User Canceled", output);
			// One message a purchase, also after the title's screen is closed and opened again.
			Assert.Equal(3, Regex.Matches(output, "TOAST: The purchase was cancelled.").Count);
			// The label still shows the price, not "Read", so the issue stayed unpaid.
			Assert.Equal("$2.49", TitleSteps.Label(TitleSteps.Screens(output)[0], "March"));
			Assert.Contains("\"purchases\": []", phone.ServerState());
		}

		[Fact]
		public void SeveralPaymentModelsAreOfferedInTheBuyOrSubscribeDialog()
		{
			var output = phone.Run("choice", TitleSteps.Title(2, new[] { "tap gridview[0]/issueListItemBuy", "wait", "screen", "tap 101" }.Concat(TitleSteps.Settle).Concat(new[] { "screen" }).ToArray()));
			var screens = TitleSteps.Screens(output);
			// The dialog's buttons carry ids 100 to 102. Tapping 101 (Subscribe) must close it.
			Assert.Matches("Button #100 \"Buy issue   \\$2.99\"\\s+Button #101 \"Subscribe\"\\s+Button #102 \"Cancel\"", screens[0]);
			Assert.DoesNotContain("DIALOG", screens[1]);
			Assert.Contains("TOAST: The purchase was cancelled.", output);
		}

		[Fact]
		public void RestoringAsksTheStoreAndReloadsTheGrid()
		{
			var output = phone.Run("restore", TitleSteps.Title(1, new[] { "tap buttonShowSettings", "tap buttonRestore" }.Concat(TitleSteps.Settle).Concat(new[] { "screen" }).ToArray()));
			Assert.Contains("TOAST: Your purchases have been restored.", output);
			// After the restore the grid is loaded again with its 3 issues.
			Assert.Contains("GridView #gridview (3 items)", TitleSteps.Screens(output)[0]);
		}

		/// <summary>
		/// The one purchase the store pays, so the app runs in this process: the store's purchase carries no
		/// signature, so the app's check refuses it and the app takes its failure path.
		/// </summary>
		[Fact]
		public void APaidPurchaseWithoutSignatureIsRefusedAndNothingIsRecorded()
		{
			// The app's build output, found five folders above this test assembly.
			var bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Phone).Assembly.Location), "../../../../../MelteLio.Mobile.BravoTra/bin/Debug/net48"));
			// Dependencies are looked up by simple name in the app's bin folder. Returning null
			// leaves an unresolved name to the runtime. The handler stays registered for the rest
			// of the process.
			AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
			{
				var file = Path.Combine(bin, new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(file) ? Assembly.LoadFrom(file) : null;
			};
			var app = Assembly.LoadFrom(Path.Combine(bin, "MelteLio.Mobile.BravoTra.dll"));
			var android = Assembly.LoadFrom(Path.Combine(bin, "Mono.Android.dll"));
			var platform = android.GetType("Android.Host.Platform");
			// Calls a public static Platform method found by name alone.
			Func<string, object[], object> host = (name, args) => platform.GetMethod(name).Invoke(null, args);
			var output = new StringWriter();
			// Waits (at most a minute) until the screen or the printed toasts show the text.
			Action<string> until = text =>
			{
				// The printed output plus the current screen description is checked every 100 ms.
				// Running out of time does not fail here; the asserts afterwards do.
				for (var end = DateTime.UtcNow.AddMinutes(1); DateTime.UtcNow < end && !(output + (string)host("DescribeScreen", new object[0])).Contains(text);)
					System.Threading.Thread.Sleep(100);
			};
			// The app's output goes through a synchronized wrapper over output.
			platform.GetProperty("Out").SetValue(null, TextWriter.Synchronized(output));
			platform.GetProperty("Err").SetValue(null, TextWriter.Null);
			// The data folder "paid" keeps this in-process run apart from the device runs of this
			// phone.
			host("Configure", new object[] { Path.Combine(phone.Folder, "app"), Path.Combine(phone.Folder, "paid"), app.GetType("MelteLio.Mobile.BravoTra.Resource") });
			// This assembly-qualified name is resolved through the AssemblyResolve handler above.
			// Passing true makes a missing type throw.
			host("CreateApplication", new object[] { Type.GetType("Torritix.PrintStand.Mobile.Services.TorritixApp, Torritix.PrintStand.Mobile.Services.MonoDroid", true) });
			var intent = android.GetType("Android.Content.Intent").GetConstructor(new[] { android.GetType("Android.Content.Context"), typeof(Type) });
			// An Intent built from a null context and the SplashScreen type starts the app as a
			// launch would.
			host("StartActivity", new[] { intent.Invoke(new object[] { null, app.GetType("MelteLio.Mobile.BravoTra.Activities.SplashScreen") }) });
			until("#button_continueguest");
			host("Tap", new object[] { "button_continueguest" });
			until("ListView #lvTitleList (3 items)");
			host("TapInRow", new object[] { "lvTitleList", 1, "titleDescriptionImage" });
			until("#issueListItemBuy \"$2.49\"");
			var store = Type.GetType("play.billing.v3.Store, play.billing.v3", true).GetProperty("PayNextPurchases");
			store.SetValue(null, true);
			try
			{
				host("TapInRow", new object[] { "gridview", 0, "issueListItemBuy" });
				until("TOAST: The purchase was cancelled.");
			}
			finally
			{
				// Reset in finally, so that a failed tap still leaves later purchases unpaid.
				store.SetValue(null, false);
			}
			// No crash was recorded. The unsigned purchase ended in a failure toast and a
			// cancellation, and the issue is still priced with no purchase on the server.
			Assert.Null(platform.GetProperty("Crash").GetValue(null));
			Assert.Contains("TOAST: Purchase failure. Error: Signature verification failed", output.ToString());
			Assert.Contains("TOAST: The purchase was cancelled.", output.ToString());
			Assert.Equal("$2.49", TitleSteps.Label((string)host("DescribeScreen", new object[0]), "March"));
			Assert.Contains("\"purchases\": []", phone.ServerState());
		}
	}
}
