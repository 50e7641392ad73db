using System.IO;

namespace ValvoLin.Utilities
{
	public static class DirectoryInfoExtensions
	{
		/// <summary>
		/// Deletes every file and subfolder and keeps the folder itself; a missing folder is
		/// already empty.
		/// </summary>
		public static void Empty(this DirectoryInfo directory)
		{
			if (!directory.Exists)
			{
				return;
			}
			foreach (var file in directory.GetFiles())
			{
				file.Delete();
			}
			foreach (var subDirectory in directory.GetDirectories())
			{
				subDirectory.Delete(true);
			}
		}
	}
}
