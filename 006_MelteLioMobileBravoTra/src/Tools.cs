using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra
{	
 	/// <summary>
 	/// Asks for a single item of any type to be downloaded.
 	/// </summary>
 	public delegate void RequestItemDownload<T>(T item);
}
