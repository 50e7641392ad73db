using System;
using System.IO;
using Newtonsoft.Json;

namespace ValvoLin.Utilities.Configuration
{
	/// <summary>
	/// Base of an application's configuration class T, read from a JSON document whose property
	/// names are those of T.
	/// </summary>
	[Serializable]
	public abstract class T2SConfiguration<T> where T : T2SConfiguration<T>
	{
		/// <summary>
		/// Reads the whole stream and closes it. Any failure (unreadable stream, bad JSON, empty
		/// document) comes out as T2SConfigurationException.
		/// </summary>
		public static T Load(Stream stream)
		{
			T config;
			try
			{
				using (var reader = new StreamReader(stream))
				{
					config = JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
				}
			}
			catch (Exception ex)
			{
				throw new T2SConfigurationException("Cannot load the " + typeof(T).Name + ": " + ex.Message, ex);
			}
			if (config == null)
			{
				throw new T2SConfigurationException("The " + typeof(T).Name + " document is empty", null);
			}
			return config;
		}
	}

	public class T2SConfigurationException : Exception
	{
		public T2SConfigurationException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
