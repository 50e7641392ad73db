using System.IO;
using System.Text;

namespace ValvoLin.Utilities
{
	/// <summary>
	/// Writes and reads whole bodies as UTF-8 text (no byte-order mark); the stream stays open.
	/// </summary>
	public static class StreamHelper
	{
		public static void WriteUTFToStream(string data, Stream s)
		{
			var bytes = new UTF8Encoding(false).GetBytes(data);
			s.Write(bytes, 0, bytes.Length);
			s.Flush();
		}

		public static string ReadUTFFromStream(Stream s)
		{
			using (var reader = new StreamReader(s, Encoding.UTF8, true, 4096, true))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
