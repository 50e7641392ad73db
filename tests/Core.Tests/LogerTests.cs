/*
 * Checks the logger that the factory singleton creates by name. The "jsonfile" logger, given a
 * fileName setting, is expected to write one JSON line per entry; an exception entry carries tag,
 * message and extra values, and an unknown name throws NotSupportedException.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Configuration;
using Xunit;

namespace Core.Tests
{
	public class LogerTests
	{
		[Fact]
		public void TheJsonFileLogerWritesOneJsonLineAnEntryToItsFile()
		{
			// The file lies in a new directory that does not exist yet, so reading it back shows
			// the logger created the path; the directory is removed at the end.
			var file = Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid(), "logging.log");
			var loger = LogerFactory.Instance.CreateLoger("jsonfile", new MethodParameterSetting { Name = "fileName", Value = file });

			loger.LogMessage("START", "hello");
			loger.LogException("SERVICE_ERROR", new InvalidOperationException("boom"), true, new System.Collections.Generic.Dictionary<string, string> { { "user", "7" } });

			var lines = File.ReadAllLines(file);
			Assert.Equal(2, lines.Length);
			Assert.Equal("hello", (string)JObject.Parse(lines[0])["Message"]);
			var error = JObject.Parse(lines[1]);
			Assert.Equal("SERVICE_ERROR", (string)error["Tag"]);
			Assert.Equal("boom", (string)error["Message"]);
			Assert.Equal("7", (string)error["Extra"]["user"]);
			Assert.Throws<NotSupportedException>(() => LogerFactory.Instance.CreateLoger("nosuchloger"));
			Directory.Delete(Path.GetDirectoryName(file), true);
		}
	}
}
