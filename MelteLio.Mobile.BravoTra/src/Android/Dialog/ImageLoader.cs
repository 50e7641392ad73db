using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics.Drawables;

namespace Android.Dialog
{
	/// <summary>
	/// Loads images of local file URIs into drawables on a worker thread, keeps the most recently
	/// used ones, and tells each requester through UpdatedImage when its image is ready.
	/// </summary>
	public class ImageLoader
	{
		static ImageLoader defaultLoader;

		readonly int capacity;
		readonly Dictionary<Uri, Drawable> cache = new Dictionary<Uri, Drawable>();
		readonly LinkedList<Uri> recent = new LinkedList<Uri>();
		readonly Dictionary<Uri, List<IImageUpdated>> pending = new Dictionary<Uri, List<IImageUpdated>>();

		public ImageLoader(int capacity)
		{
			this.capacity = capacity;
		}

		/// <summary>The loader the static calls use; null until the first request.</summary>
		public static ImageLoader DefaultLoader
		{
			get { return defaultLoader; }
		}

		public static Drawable DefaultRequestImage(Uri uri, IImageUpdated notify)
		{
			if (defaultLoader == null)
			{
				defaultLoader = new ImageLoader(50);
			}
			return defaultLoader.RequestImage(uri, notify);
		}

		public static void Purge()
		{
			if (defaultLoader != null)
			{
				defaultLoader.PurgeCache();
			}
		}

		/// <summary>The cached drawable, or null while the file loads; notify then hears of it.</summary>
		public Drawable RequestImage(Uri uri, IImageUpdated notify)
		{
			lock (cache)
			{
				Drawable drawable;
				if (cache.TryGetValue(uri, out drawable))
				{
					recent.Remove(uri);
					recent.AddFirst(uri);
					return drawable;
				}
				List<IImageUpdated> waiting;
				bool queued = pending.TryGetValue(uri, out waiting);
				if (!queued)
				{
					pending[uri] = waiting = new List<IImageUpdated>();
				}
				if (notify != null && !waiting.Contains(notify))
				{
					waiting.Add(notify);
				}
				if (queued)
				{
					return null;
				}
			}
			Task.Factory.StartNew(() => Load(uri));
			return null;
		}

		public void PurgeCache()
		{
			lock (cache)
			{
				cache.Clear();
				recent.Clear();
			}
		}

		void Load(Uri uri)
		{
			var drawable = uri.IsFile && File.Exists(uri.LocalPath) ? Drawable.CreateFromPath(uri.LocalPath) : null;
			List<IImageUpdated> waiting;
			lock (cache)
			{
				waiting = pending[uri];
				pending.Remove(uri);
				if (drawable == null)
				{
					return;
				}
				cache[uri] = drawable;
				recent.AddFirst(uri);
				while (recent.Count > capacity)
				{
					cache.Remove(recent.Last.Value);
					recent.RemoveLast();
				}
			}
			foreach (var notify in waiting)
			{
				notify.UpdatedImage(uri);
			}
		}
	}
}
