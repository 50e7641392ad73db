using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace ValvoLin.Utilities.Logers
{
	/// <summary>
	/// Appends one JSON object a line to a file: time, level, tag, message, stack trace and the
	/// extra info. Every entry is written at once, so there is nothing to flush.
	/// </summary>
	public class JsonFileLoger : LogerAsyncBase
	{
		static readonly object fileLocker = new object();

		readonly string fileName;

		public JsonFileLoger(string fileName)
		{
			this.fileName = fileName;
		}

		public override void LogException(string tag, Exception ex, bool sendNow = true, Dictionary<string, string> extraInfo = null)
		{
			Write("Exception", tag, ex.Message, ex.ToString(), extraInfo);
		}

		public override void LogMessage(string tag, string message, Dictionary<string, string> extraInfo = null)
		{
			Write("Message", tag, message, null, extraInfo);
		}

		public override void Flush()
		{
		}

		void Write(string level, string tag, string message, string stackTrace, Dictionary<string, string> extraInfo)
		{
			var line = JsonConvert.SerializeObject(new
				{
					Time = DateTime.UtcNow,
					Level = level,
					Tag = tag,
					Message = message,
					StackTrace = stackTrace,
					Extra = extraInfo
				});
			lock (fileLocker)
			{
				var folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
				Directory.CreateDirectory(folder);
				File.AppendAllText(fileName, line + "\n");
			}
		}
	}
}
