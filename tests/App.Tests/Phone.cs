using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace App.Tests
{
	/// <summary>
	/// The server stand-in on a free 127.0.0.1 port, and the app as start.sh runs it: each Run starts the
	/// device stand-in on the app (its own config file pointing at that port, given as start.sh's --config)
	/// with a person's commands and returns what the device printed. Runs with the same data name are later
	/// starts of the same phone.
	/// </summary>
	public class Phone : IDisposable
	{
		static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Phone).Assembly.Location), "../../../../.."));
		static readonly string AppBin = Path.Combine(Root, "MelteLio.Mobile.BravoTra/bin/Debug/net48");
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
		public readonly string ServerUrl;
		readonly Process server;
		readonly string config;

		public Phone() : this(config => config)
		{
		}

		/// <summary>A phone whose app configuration is edited first, e.g. another ApplicationType.</summary>
		protected Phone(Func<string, string> editConfig) : this("config.json", editConfig)
		{
		}

		/// <summary>A phone on another configuration file the app ships in its Assets.</summary>
		protected Phone(string configFile) : this(configFile, config => config)
		{
		}

		Phone(string configFile, Func<string, string> editConfig)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = Start(Path.Combine(Root, "stubs/Server/bin/Debug/net48/PrintStand.Server.exe"), "--port", port.ToString(), "--data", Path.Combine(Folder, "server"));
			// The server prints one line once it listens.
			if (server.StandardOutput.ReadLine() == null)
				throw new InvalidOperationException("The server stand-in did not start");
			ServerUrl = "http://127.0.0.1:" + port;
			var app = Path.Combine(Root, "MelteLio.Mobile.BravoTra");
			foreach (var dir in new[] { "Assets", "Resources", "Properties" })
				foreach (var file in Directory.GetFiles(Path.Combine(app, dir), "*", SearchOption.AllDirectories))
				{
					var copy = Path.Combine(Folder, "app", file.Substring(app.Length + 1));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy);
				}
			config = Path.Combine(Folder, "app/Assets", configFile);
			File.WriteAllText(config, editConfig(File.ReadAllText(config).Replace("127.0.0.1:8765", "127.0.0.1:" + port)));
		}

		/// <summary>Starts the app on the phone whose data folder has this name, types the commands and quits.</summary>
		public string Run(string data, params string[] commands)
		{
			return RunWith(new string[0], data, commands);
		}

		/// <summary>Run with device options too, e.g. "--network", "off" for a start without network.</summary>
		public string RunWith(string[] options, string data, params string[] commands)
		{
			var device = Start(Path.Combine(Root, "stubs/Device/bin/Debug/net48/PrintStand.Device.exe"), new[] {
				"--app", Path.Combine(Folder, "app"), "--assembly", Path.Combine(AppBin, "MelteLio.Mobile.BravoTra.dll"),
				"--data", Path.Combine(Folder, data), "--config", config, "--device-id", "35" + Math.Abs(data.GetHashCode()) }.Concat(options).ToArray());
			var output = device.StandardOutput.ReadToEndAsync();
			device.StandardInput.Write(string.Join("\n", commands.Concat(new[] { "quit" })) + "\n");
			device.StandardInput.Close();
			if (!device.WaitForExit(180000))
				device.Kill();
			return output.Result;
		}

		static Process Start(string exe, params string[] args)
		{
			var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{
				UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
			};
			info.EnvironmentVariables["LD_LIBRARY_PATH"] = AppBin;
			return Process.Start(info);
		}

		public void Dispose()
		{
			server.Kill();
			server.WaitForExit();
			try
			{
				Directory.Delete(Folder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
