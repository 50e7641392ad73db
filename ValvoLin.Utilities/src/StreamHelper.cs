using System.IO;
using System.Text;

namespace ValvoLin.Utilities
{
	/// <summary>
	/// Writes and reads whole bodies as UTF-8 text (no byte-order mark); the stream stays open.
	/// </summary>
	public static class StreamHelper
	{
		public static void WriteUTFToStream(string data, Stream stream)
		{
			var bytes = new UTF8Encoding(false).GetBytes(data);
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		public static string ReadUTFFromStream(Stream stream)
		{
			using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
