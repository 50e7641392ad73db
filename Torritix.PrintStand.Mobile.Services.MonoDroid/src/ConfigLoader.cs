/*
 * Loads the app configuration from an Android asset named by the file-name part of the given path,
 * so "a/b/app.cfg" opens asset "app.cfg". The stream is then parsed with T2SConfiguration.
 */
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Configuration;
using System.IO;
using Android.App;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ConfigLoader:IConfigLoader
	{
		string path;
		public ConfigLoader (string path)
		{
			this.path = path;
		}
		
		#region IConfigLoader implementation
		public TorritixConfiguration LoadConfig ()
		{
			Stream stream = Application.Context.Assets.Open (Path.GetFileName(path));
			return T2SConfiguration<TorritixConfiguration>.Load (stream);
		}
		#endregion
	}
}
