/*
 * Declares a callback that receives the Uri of an updated image.
 */
namespace Android.Dialog
{
	public interface IImageUpdated
	{
		void UpdatedImage (System.Uri uri);	
	}
}
