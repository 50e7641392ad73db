using ValvoLin.Utilities;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Android has no per-file backup flag (IsOnCloud is the iOS "do not back up" attribute), so
	/// stored files are left as they are.
	/// </summary>
	public class AndroidFileSystemAttributesSetter : IFileSystemAttributesSetter
	{
		public void SetAttributes(string path, FileAttributes attributes)
		{
		}
	}
}
