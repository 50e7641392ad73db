// Stand-in for the Android phone and the person using it: loads the app, creates its [Application] class
// (OnCreate), starts its MainLauncher activity on the Android stand-in, then reads one command a line on
// stdin and does it through Android.Host.Platform. Toasts and notifications are printed as they happen.
// Usage: mono PrintStand.Device.exe [--app <folder>] [--assembly <dll>] [--data <folder>]
//        [--device-id <imei>] [--sim-serial <number>] [--serial <serial>] [--network off] [--config <file>]
// --config serves the file as the app's config.json asset, as installing a build of the app with it would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;

namespace PrintStand.Device
{
	public static class Program
	{
		const string Commands = "commands: screen | tap <id> | tap <list>[<n>]/<id> | type <id> <text> | item <list> <n> | swipe <pager|viewer> <n> | key back | network on|off | push key=value ... | start <Activity> [key=value ...] | video <file> | wait [seconds] | quit";
		static readonly Regex rowView = new Regex(@"^([\w:]+)\[(\d+)\]/([\w:]+)$");

		public static int Main(string[] args)
		{
			var options = new Dictionary<string, string>();
			for (int i = 0; i < args.Length; i += 2)
			{
				if (!args[i].StartsWith("--") || i + 1 == args.Length)
				{
					Console.Error.WriteLine("Usage: PrintStand.Device.exe [--app <folder>] [--assembly <dll>] [--data <folder>] [--device-id <imei>] [--sim-serial <number>] [--serial <serial>] [--network off] [--config <file>]");
					return 2;
				}
				options[args[i].Substring(2)] = args[i + 1];
			}
			string value;
			var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..");
			var appFolder = Path.GetFullPath(options.TryGetValue("app", out value) ? value : Path.Combine(root, "MelteLio.Mobile.BravoTra"));
			var dll = options.TryGetValue("assembly", out value) ? value : Directory.GetFiles(appFolder, "*.csproj").Select(p => Path.Combine(appFolder, "bin", "Debug", "net48", Path.GetFileNameWithoutExtension(p) + ".dll")).FirstOrDefault();
			var data = options.TryGetValue("data", out value) ? value : Path.Combine("data", "device");
			if (dll == null || !File.Exists(dll))
			{
				Console.Error.WriteLine("No app assembly " + dll + " (build the app first).");
				return 1;
			}
			Platform.DeviceId = options.TryGetValue("device-id", out value) ? value : Platform.DeviceId;
			Platform.SimSerialNumber = options.TryGetValue("sim-serial", out value) ? value : Platform.SimSerialNumber;
			Platform.Serial = options.TryGetValue("serial", out value) ? value : Platform.Serial;
			bool offline = options.TryGetValue("network", out value) && value == "off";
			if (options.TryGetValue("config", out value))
			{
				if (!File.Exists(value))
				{
					Console.Error.WriteLine("No config file " + value + ".");
					return 1;
				}
				Platform.AssetFiles["config.json"] = Path.GetFullPath(value);
			}

			var app = LoadApp(Path.GetFullPath(dll));
			var resource = app.GetTypes().Where(t => t.Name == "Resource").OrderBy(t => t.GetNestedType("Layout") == null).FirstOrDefault();
			if (resource == null)
			{
				Console.Error.WriteLine("The app has no Resource class.");
				return 1;
			}
			Platform.Configure(appFolder, data, resource);
			var application = Platform.AppTypes.FirstOrDefault(t => Attribute.IsDefined(t, typeof(ApplicationAttribute)) && typeof(Application).IsAssignableFrom(t)) ?? typeof(Application);
			var launcher = Platform.AppTypes.FirstOrDefault(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
			if (launcher == null)
			{
				Console.Error.WriteLine("The app has no MainLauncher activity.");
				return 1;
			}
			Print("DEVICE " + app.GetName().Name + ": " + application.Name + ", " + launcher.Name + "; data " + Platform.DataFolder);
			Platform.CreateApplication(application);
			if (offline)
			{
				Platform.SetNetwork(false);
			}
			if (Platform.Crash == null)
			{
				// The launch intent carries only the MAIN action, without the LAUNCHER category
				// that an Android home screen adds when it opens an app.
				Platform.StartActivity(new Intent(null, launcher).SetAction("android.intent.action.MAIN"));
			}
			bool echo = Console.IsInputRedirected;
			var input = new StreamReader(Console.OpenStandardInput());
			for (string line; Platform.Crash == null && (line = input.ReadLine()) != null;)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				if (echo)
				{
					Print("> " + line);
				}
				try
				{
					if (!Execute(line))
					{
						break;
					}
				}
				catch (Exception e)
				{
					while (e is TargetInvocationException && e.InnerException != null)
					{
						e = e.InnerException;
					}
					Print("ERROR: " + e.Message);
				}
			}
			int code = Platform.Crash == null ? 0 : 1;
			if (code != 0)
			{
				System.Threading.Thread.Sleep(300);
				Print("The app has stopped.");
			}
			Console.Out.Flush();
			Environment.Exit(code);
			return code;
		}

		/// <summary>Loads the app; its references (and theirs) come from its own folder.</summary>
		static Assembly LoadApp(string path)
		{
			var folder = Path.GetDirectoryName(path);
			AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
			{
				var name = new AssemblyName(e.Name).Name;
				var file = new[] { ".dll", ".exe" }.Select(x => Path.Combine(folder, name + x)).FirstOrDefault(File.Exists);
				return file == null ? null : Assembly.LoadFrom(file);
			};
			return Assembly.LoadFrom(path);
		}

		/// <summary>Does one command; false on quit.</summary>
		static bool Execute(string line)
		{
			var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string command = words[0].ToLowerInvariant();
			string[] rest = words.Skip(1).ToArray();
			switch (command + "/" + rest.Length)
			{
				case "screen/0":
					Print(Platform.DescribeScreen().TrimEnd());
					return true;
				case "tap/1":
					var row = rowView.Match(rest[0]);
					if (row.Success)
					{
						Platform.TapInRow(row.Groups[1].Value, int.Parse(row.Groups[2].Value), row.Groups[3].Value);
					}
					else
					{
						Platform.Tap(rest[0]);
					}
					return true;
				case "item/2":
					Platform.TapItem(rest[0], int.Parse(rest[1]));
					return true;
				case "swipe/2":
					Platform.Swipe(rest[0], int.Parse(rest[1]));
					return true;
				case "key/1":
					if (rest[0] != "back")
					{
						// Only the back key is imitated here, so the home key and a phone's other
						// keys end in this error instead of acting.
						throw new ArgumentException("Only the back key is known.");
					}
					Platform.PressBack();
					return true;
				case "network/1":
					if (rest[0] != "on" && rest[0] != "off")
					{
						throw new ArgumentException("network on|off");
					}
					Platform.SetNetwork(rest[0] == "on");
					return true;
				case "notification/1":
					Platform.OpenNotification(int.Parse(rest[0]));
					return true;
				case "video/1":
					Video(rest[0]);
					return true;
				case "wait/0":
				case "wait/1":
					int seconds = rest.Length == 0 ? 60 : int.Parse(rest[0]);
					Print(Platform.WaitForIdle(TimeSpan.FromSeconds(seconds)) ? "idle" : Platform.Crash != null ? "crashed" : "ERROR: still busy after " + seconds + " s");
					return true;
				case "quit/0":
					return false;
			}
			if (command == "type" && rest.Length >= 1)
			{
				var match = Regex.Match(line, @"^\S+\s+\S+\s?(.*)$");
				Platform.TypeText(rest[0], match.Groups[1].Value);
			}
			else if (command == "push")
			{
				var service = Platform.AppTypes.FirstOrDefault(t => t.FullName == "PushSharp.PushService");
				if (service == null)
				{
					throw new InvalidOperationException("The app has no push client.");
				}
				if (!(bool)service.GetMethod("Deliver").Invoke(null, new object[] { rest }))
				{
					throw new InvalidOperationException("The app holds no push registration.");
				}
			}
			else if (command == "start" && rest.Length >= 1)
			{
				Platform.StartActivity(ActivityIntent(rest[0], rest.Skip(1)));
			}
			else
			{
				throw new ArgumentException("Unknown command; " + Commands);
			}
			return true;
		}

		/// <summary>An intent for the app's activity named NAME; extras true/false are booleans, whole numbers
		/// are ints, "quoted" values and any other are strings.</summary>
		static Intent ActivityIntent(string name, IEnumerable<string> extras)
		{
			var type = Platform.AppTypes.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.FullName == name))
				?? Platform.AppTypes.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
			if (type == null)
			{
				throw new ArgumentException("No activity " + name + " in the app.");
			}
			var intent = new Intent(null, type);
			foreach (var extra in extras)
			{
				int i = extra.IndexOf('=');
				if (i <= 0)
				{
					throw new ArgumentException("Extras are key=value: " + extra);
				}
				string key = extra.Substring(0, i), text = extra.Substring(i + 1);
				int number;
				if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
				{
					intent.PutExtra(key, text.Substring(1, text.Length - 2));
				}
				else if (text == "true" || text == "false")
				{
					intent.PutExtra(key, text == "true");
				}
				else if (int.TryParse(text, out number))
				{
					intent.PutExtra(key, number);
				}
				else
				{
					intent.PutExtra(key, text);
				}
			}
			return intent;
		}

		/// <summary>A tap on a video in the PDF reader on screen (the viewer's TapVideo).</summary>
		static void Video(string fileName)
		{
			Platform.Run(() =>
			{
				var activity = Platform.ForegroundActivity;
				var viewer = activity == null ? null : Find(activity.Window.DecorView, v => v.GetType().Name == "TorritixPdfViewer");
				if (viewer == null)
				{
					throw new InvalidOperationException("No PDF reader on screen.");
				}
				viewer.GetType().GetMethod("TapVideo").Invoke(viewer, new object[] { fileName });
				return true;
			});
		}

		static View Find(View view, Func<View, bool> match)
		{
			if (match(view))
			{
				return view;
			}
			var group = view as ViewGroup;
			for (int i = 0; group != null && i < group.ChildCount; i++)
			{
				var found = Find(group.GetChildAt(i), match);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		static void Print(string line)
		{
			lock (Platform.Out)
			{
				Platform.Out.WriteLine(line);
				Platform.Out.Flush();
			}
		}
	}
}
