// Stand-in for the Android platform: Android.Graphics and Android.Graphics.Drawables of Mono.Android.
// Nothing is drawn: images are known by their pixel size, read from the file's header.
using System;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		readonly uint argb;

		Color(uint argb)
		{
			this.argb = argb;
		}

		public static Color Transparent
		{
			get { return new Color(0); }
		}

		/// <summary>Accepts #RRGGBB, #AARRGGBB and the colour names Android knows.</summary>
		public static Color ParseColor(string colorString)
		{
			uint value;
			if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
				&& uint.TryParse(colorString.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out value))
			{
				return new Color(colorString.Length == 7 ? value | 0xff000000 : value);
			}
			// Only these names are known in this stub, while Android's parseColor also accepts
			// others such as yellow, cyan, magenta, darkgray and lightgray, which throw here.
			switch ((colorString ?? string.Empty).ToLowerInvariant())
			{
				case "black": return new Color(0xff000000);
				case "white": return new Color(0xffffffff);
				case "red": return new Color(0xffff0000);
				case "green": return new Color(0xff00ff00);
				case "blue": return new Color(0xff0000ff);
				case "gray": case "grey": return new Color(0xff888888);
				case "transparent": return Transparent;
			}
			throw new Java.Lang.IllegalArgumentException("Unknown color");
		}
	}

	public enum Format
	{
		Rgba8888 = 1
	}

	public class Rect : Java.Lang.Object
	{
		public int Top { get; internal set; }
	}

	public sealed class Bitmap : Java.Lang.Object
	{
		internal readonly string Source;
		internal readonly int Width, Height;

		internal Bitmap(string source, int width, int height)
		{
			Source = source;
			Width = width;
			Height = height;
		}

		internal bool IsRecycled { get; private set; }

		public void Recycle()
		{
			IsRecycled = true;
		}
	}

	public static class BitmapFactory
	{
		/// <summary>Null when the file is missing or is not a PNG, JPEG or GIF image.</summary>
		public static Bitmap DecodeFile(string pathName)
		{
			var size = ImageSize.Read(pathName);
			return size == null ? null : new Bitmap(System.IO.Path.GetFileName(pathName), size.Item1, size.Item2);
		}

		public static Bitmap DecodeResource(Resources res, int id)
		{
			var drawable = res.GetDrawable(id) as Drawables.BitmapDrawable;
			return drawable == null ? null : new Bitmap(drawable.Source, drawable.IntrinsicWidth, drawable.IntrinsicHeight);
		}
	}

	public class Typeface : Java.Lang.Object
	{
		readonly string name;

		Typeface(string name)
		{
			this.name = name;
		}

		public static Typeface DefaultBold { get; } = new Typeface("sans-serif-bold");

		public static Typeface CreateFromAsset(AssetManager mgr, string path)
		{
			if (!mgr.Exists(path))
			{
				throw new Java.Lang.RuntimeException("Font asset not found " + path);
			}
			return new Typeface(path);
		}
	}

	/// <summary>Reads the pixel size from a PNG, GIF or JPEG header.</summary>
	internal static class ImageSize
	{
		public static Tuple<int, int> Read(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			var b = File.ReadAllBytes(path);
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				return Tuple.Create(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
			if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
			{
				return Tuple.Create(b[6] | b[7] << 8, b[8] | b[9] << 8);
			}
			if (b.Length >= 4 && b[0] == 0xff && b[1] == 0xd8)
			{
				// Walk the JPEG segments up to a start-of-frame marker, which holds height and width.
				for (int i = 2; i + 8 < b.Length && b[i] == 0xff; i += 2 + (b[i + 2] << 8 | b[i + 3]))
				{
					int marker = b[i + 1];
					if (marker >= 0xc0 && marker <= 0xcf && marker != 0xc4 && marker != 0xc8 && marker != 0xcc)
					{
						return Tuple.Create(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
					}
				}
			}
			return null;
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		/// <summary>-1 when the drawable has no size of its own (colours, shapes).</summary>
		public virtual int IntrinsicWidth
		{
			get { return -1; }
		}

		public virtual int IntrinsicHeight
		{
			get { return -1; }
		}

		public void SetDither(bool dither)
		{
		}

		public static Drawable CreateFromPath(string pathName)
		{
			var size = ImageSize.Read(pathName);
			return size == null ? null : new BitmapDrawable(Path.GetFileName(pathName), size.Item1, size.Item2);
		}
	}

	/// <summary>An image of a known pixel size.</summary>
	internal sealed class BitmapDrawable : Drawable
	{
		internal readonly string Source;
		readonly int width, height;

		public BitmapDrawable(string source, int width, int height)
		{
			Source = source;
			this.width = width;
			this.height = height;
		}

		public override int IntrinsicWidth
		{
			get { return width; }
		}

		public override int IntrinsicHeight
		{
			get { return height; }
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		internal Color Color { get; private set; }
	}

	public class GradientDrawable : Drawable
	{
		internal Color Color { get; private set; }

		public void SetColor(Color argb)
		{
			Color = argb;
		}
	}

	public class LayerDrawable : Drawable
	{
		readonly System.Collections.Generic.List<Tuple<int, Drawable>> layers;

		internal LayerDrawable(System.Collections.Generic.List<Tuple<int, Drawable>> layers)
		{
			this.layers = layers;
		}

		public Drawable FindDrawableByLayerId(int id)
		{
			var layer = layers.Find(l => l.Item1 == id);
			return layer == null ? null : layer.Item2;
		}
	}
}
