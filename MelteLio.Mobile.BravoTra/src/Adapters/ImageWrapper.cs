/*
 * Sets a loaded image on an ImageView that is held only weakly, giving the view a fixed height and
 * a width that follows the image's aspect ratio. UpdatedImage receives the uri of a ready image.
 * The view's Tag holds the uri the view currently wants, so a mismatch means the view has been
 * reused, and the Tag's uri is requested instead.
 */
using System;
using Android.App;
using Android.Dialog;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace MelteLio.Mobile.BravoTra.Adapters
{
	public class ImageWrapper : IImageUpdated, IDisposable
	{
		/// <summary>
		/// Held weakly so this wrapper does not keep a recycled or discarded view alive.
		/// </summary>
		private WeakReference imageView;
		private Activity context;
		private int height;

		public ImageWrapper( ImageView imageView, Activity context, int height )
		{
			this.imageView = new WeakReference(imageView);
			this.context = context;
			this.height = height;
		}

		public void UpdatedImage( Uri uri )
		{

			// A bit overcautious, but let's make sure that the target image
			// has not been "reclaimed" and sent to a different image view.
			if (imageView.IsAlive)
			{
				if (((ImageView) imageView.Target).Tag.ToString() == uri.ToString())
				{
					context.RunOnUiThread(
						() => 
							{
								Drawable drawable = ImageLoader.DefaultRequestImage(uri, null);

								if( drawable == null )
								{
									return;
								}
								else
								{
									this.SetDrawable(drawable);
								}
							}
					);
				}
				else
				{
					Uri uriCopy = new Uri( ( ( ImageView )imageView.Target ).Tag.ToString() );
					context.RunOnUiThread(
						() =>
						{
							// Passing this wrapper lets the request report back through
							// UpdatedImage.
							Drawable drawable = ImageLoader.DefaultRequestImage(uriCopy, this);

							if( drawable != null )
							{
								this.SetDrawable(drawable);
							}
						}
					);
				}
			}
		}

		public void SetDrawable( Drawable drawable )
		{			
			if (imageView.IsAlive)
			{
				var img = imageView.Target as ImageView;

				img.LayoutParameters.Height = this.height;
				// The width keeps the aspect ratio: a height of 200 with a 300x600 intrinsic size
				// gives 200*300/600 = 100, and integer division truncates any fraction.
				img.LayoutParameters.Width = ( this.height * drawable.IntrinsicWidth ) / drawable.IntrinsicHeight;
				img.DrawingCacheQuality = DrawingCacheQuality.Low;
				img.SetWillNotCacheDrawing( false );
                img.SetWillNotDraw( false );
                img.DrawingCacheEnabled = true;
				img.SetScaleType( ImageView.ScaleType.FitXy );
				img.SetImageDrawable( drawable );
				
				img = null;
			}
		}

		public void Dispose()
		{
			if (imageView.IsAlive)
			{
				(imageView.Target as ImageView).Dispose();
			}
		}
	}
}
