namespace ValvoLin.Utilities
{
	/// <summary>
	/// Platform hook that tags a stored file, e.g. to keep it out of cloud backups.
	/// </summary>
	public interface IFileSystemAttributesSetter
	{
		void SetAttributes(string path, FileAttributes attributes);
	}

	public class FileAttributes
	{
		public bool IsOnCloud
		{
			get;
			set;
		}
	}
}
