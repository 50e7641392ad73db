// Stand-in for the Android platform: Android.Content.Res, the framework R class (Android.Resource)
// and Android.Util of Mono.Android. Resources are read from the app's Resources/ folder (values*/*.xml,
// drawable*/, layout/) and assets from its Assets/ folder; names and ids come from the app's Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android
{
	/// <summary>The framework's own resource ids (android.R).</summary>
	public sealed class Resource
	{
		public sealed class Color
		{
			public const int Transparent = 0x0106000d;
		}

		public sealed class Drawable
		{
			public const int SymActionEmail = 0x0108008f;
		}

		public sealed class Layout
		{
			public const int SimpleListItem1 = 0x01090003;
		}

		public sealed class Style
		{
			public const int Theme = 0x01030005;
			public const int ThemeTranslucent = 0x0103000f;
		}

		/// <summary>Ids the platform gives the views it builds itself (android.R.id).</summary>
		internal static class Id
		{
			public const int Content = 0x01020002;
			public const int Message = 0x0102000b;
			public const int Text1 = 0x01020014;
			public const int Title = 0x01020016;
			public const int Button1 = 0x01020019;
			public const int Button2 = 0x0102001a;
		}
	}
}

namespace Android.Content.Res
{
	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2
	}

	public enum ScreenLayout
	{
		SizeNormal = 2,
		SizeMask = 15
	}

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation
		{
			// Always reports portrait, whatever the window's shape; Android reports the device's
			// current orientation here.
			get { return Orientation.Portrait; }
		}

		public ScreenLayout ScreenLayout
		{
			// Always reports the normal size class; Android reports the screen's real size class.
			get { return ScreenLayout.SizeNormal; }
		}

		public Java.Util.Locale Locale { get; set; }
	}

	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		static string PathOf(string fileName)
		{
			string file;
			return Platform.AssetFiles.TryGetValue(fileName, out file) ? file : System.IO.Path.Combine(Platform.AppFolder, "Assets", fileName);
		}

		internal bool Exists(string fileName)
		{
			return File.Exists(PathOf(fileName));
		}

		public Stream Open(string fileName)
		{
			if (!Exists(fileName))
			{
				throw new Java.IO.FileNotFoundException(fileName);
			}
			return File.OpenRead(PathOf(fileName));
		}
	}

	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();
		const string AndroidNs = "http://schemas.android.com/apk/res/android";
		readonly Configuration configuration = new Configuration { Locale = new Java.Util.Locale("en") };
		readonly Dictionary<string, Dictionary<string, XElement>> values = new Dictionary<string, Dictionary<string, XElement>>();

		public Configuration Configuration
		{
			get { return configuration; }
		}

		public DisplayMetrics DisplayMetrics
		{
			get { return DisplayMetrics.Device(); }
		}

		public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
		{
			// Only the locale is copied, and the metrics argument is ignored; Android applies the
			// whole configuration and the given metrics.
			configuration.Locale = config.Locale;
		}

		public string GetString(int id)
		{
			return StringNamed(NameOf("String", id));
		}

		public Color GetColor(int id)
		{
			return id == Android.Resource.Color.Transparent ? Color.Transparent : ColorNamed(NameOf("Color", id));
		}

		public Drawable GetDrawable(int id)
		{
			return DrawableNamed(NameOf("Drawable", id));
		}

		public int GetIdentifier(string name, string defType, string defPackage)
		{
			// The package argument is ignored, and the id comes from the app's own Resource class
			// only.
			return Platform.ResourceId(defType, name);
		}

		static string NameOf(string kind, int id)
		{
			var name = Platform.ResourceName(kind, id);
			if (name == null)
			{
				throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + kind + ")");
			}
			return name;
		}

		/// <summary>A value element named in values-LANG/ if the locale has one, else in values/.</summary>
		XElement Value(string kind, string name)
		{
			lock (values)
			{
				if (values.Count == 0)
				{
					foreach (var dir in ResourceFiles.Folders("values"))
					{
						var table = values[dir.Name] = new Dictionary<string, XElement>();
						foreach (var file in dir.GetFiles("*.xml"))
						{
							foreach (var e in XDocument.Load(file.FullName).Root.Elements())
							{
								table[e.Name.LocalName + "/" + ((string)e.Attribute("name") ?? string.Empty).Replace('.', '_')] = e;
							}
						}
					}
				}
				XElement element = null;
				// Only the language folder and the default folder are tried, so a folder with a
				// region or another qualifier, such as values-fr-rCA, is never chosen; Android
				// picks the best match over all qualifiers.
				foreach (var folder in new[] { "values-" + configuration.Locale.Language, "values" })
				{
					Dictionary<string, XElement> table;
					if (element == null && values.TryGetValue(folder, out table))
					{
						table.TryGetValue(kind + "/" + name.Replace('.', '_'), out element);
					}
				}
				if (element == null)
				{
					throw new NotFoundException(kind + " resource not found: " + name);
				}
				return element;
			}
		}

		internal string StringNamed(string name)
		{
			var text = Value("string", name).Value;
			if (text.StartsWith("@string/"))
			{
				return StringNamed(text.Substring(8));
			}
			return Unescape(text);
		}

		/// <summary>As aapt does: whitespace runs collapse outside quotes, escapes are resolved.</summary>
		internal static string Unescape(string text)
		{
			text = text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : Regex.Replace(text, @"\s+", " ").Trim();
			return Regex.Replace(text, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
		}

		internal Color ColorNamed(string name)
		{
			return ParseColorValue(Value("color", name).Value.Trim());
		}

		internal Color ParseColorValue(string value)
		{
			if (value == "@android:color/transparent")
			{
				return Color.Transparent;
			}
			return value.StartsWith("@color/") ? ColorNamed(value.Substring(7)) : Color.ParseColor(value);
		}

		/// <summary>An image file gives a drawable of its pixel size; an XML drawable is read; missing art is a blank placeholder.</summary>
		internal Drawable DrawableNamed(string name)
		{
			var file = ResourceFiles.Find("drawable", name);
			if (file == null)
			{
				// A drawable with no file gives a blank 1x1 placeholder; Android throws
				// Resources.NotFoundException.
				return new BitmapDrawable(name, 1, 1);
			}
			return file.Extension == ".xml" ? ParseDrawable(XDocument.Load(file.FullName).Root) : Drawable.CreateFromPath(file.FullName);
		}

		/// <summary>A drawable written as an attribute value: a colour, @color/, @drawable/ or @null.</summary>
		internal Drawable DrawableValue(string value)
		{
			if (value == "@null")
			{
				return null;
			}
			if (value.StartsWith("@drawable/"))
			{
				return DrawableNamed(value.Substring(10));
			}
			return new ColorDrawable(ParseColorValue(value));
		}

		Drawable ParseDrawable(XElement e)
		{
			switch (e.Name.LocalName)
			{
				case "shape":
					// Only the solid fill colour is read; corners, stroke, gradient and padding
					// are ignored, unlike Android's shape drawable.
					var shape = new GradientDrawable();
					var solid = e.Element("solid");
					var color = solid == null ? null : solid.Attribute(XName.Get("color", AndroidNs));
					if (color != null)
					{
						shape.SetColor(ParseColorValue(color.Value));
					}
					return shape;
				case "layer-list":
					return new LayerDrawable(e.Elements("item").Select(item =>
					{
						var id = item.Attribute(XName.Get("id", AndroidNs));
						var src = item.Attribute(XName.Get("drawable", AndroidNs));
						var inner = src != null ? DrawableValue(src.Value) : ParseDrawable(item.Elements().First());
						return Tuple.Create(id == null ? -1 : ResourceFiles.Id(id.Value), inner);
					}).ToList());
				case "selector":
					// The first item with a drawable is used whatever its state attributes say, so
					// the drawable never changes with pressed or focused states as a
					// StateListDrawable does.
					var first = e.Elements("item").Select(i => i.Attribute(XName.Get("drawable", AndroidNs))).FirstOrDefault(a => a != null);
					return first == null ? new GradientDrawable() : DrawableValue(first.Value);
				case "bitmap":
					return DrawableValue(e.Attribute(XName.Get("src", AndroidNs)).Value);
				default:
					// An unknown root tag gives an empty shape here; Android rejects an invalid
					// drawable tag with an exception.
					return new GradientDrawable();
			}
		}

		public sealed class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string name) : base(name)
			{
			}
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet : Android.Runtime.IJavaObject
	{
	}

	public enum DensityType
	{
		Default = 160,
		Medium = 160,
		High = 240,
		Xhigh = 320
	}

	public static class DisplayMetricsDensity
	{
		public const int Xhigh = 320;
	}

	/// <summary>The device is a 480x800 hdpi phone (density 1.5, 240 dpi).</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; internal set; }

		public int DensityDpi { get; internal set; }

		public int WidthPixels { get; internal set; }

		public int HeightPixels { get; internal set; }

		internal static DisplayMetrics Device()
		{
			var metrics = new DisplayMetrics();
			metrics.SetToDevice();
			return metrics;
		}

		internal void SetToDevice()
		{
			Density = 1.5f;
			DensityDpi = 240;
			WidthPixels = 480;
			HeightPixels = 800;
		}

		internal static int Pixels(float dp)
		{
			return (int)(dp * 1.5f + 0.5f);
		}
	}

	/// <summary>Appends each entry to log.txt in the data folder.</summary>
	public static class Log
	{
		static readonly object gate = new object();

		public static int Verbose(string tag, string msg)
		{
			return Write('V', tag, msg);
		}

		public static int Debug(string tag, string msg)
		{
			return Write('D', tag, msg);
		}

		public static int Info(string tag, string msg)
		{
			return Write('I', tag, msg);
		}

		public static int Warn(string tag, string msg)
		{
			return Write('W', tag, msg);
		}

		public static int Error(string tag, string msg)
		{
			return Write('E', tag, msg);
		}

		static int Write(char priority, string tag, string msg)
		{
			var line = string.Format("{0:MM-dd HH:mm:ss.fff} {1}/{2}: {3}\n", DateTime.Now, priority, tag, msg);
			lock (gate)
			{
				Directory.CreateDirectory(Platform.DataFolder);
				File.AppendAllText(System.IO.Path.Combine(Platform.DataFolder, "log.txt"), line);
			}
			return line.Length;
		}
	}
}
