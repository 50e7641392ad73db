// Stand-in for the Android platform: Android.Views.LayoutInflater of Mono.Android. It reads the app's
// Resources/layout/NAME.axml (NAME from the app's Resource.Layout class) and builds the views: a short
// tag is a framework widget, a dotted tag the .NET type registered for that Java name ([Register]) or
// whose full name matches it; android:id refers to Resource.Id, @string/ to Resources/values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<int, XElement> layouts = new Dictionary<int, XElement>();
		readonly Context context;

		internal LayoutInflater(Context context)
		{
			this.context = context;
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			return Inflate(Layout(resource), root, attachToRoot);
		}

		static XElement Layout(int resource)
		{
			lock (layouts)
			{
				XElement layout;
				if (!layouts.TryGetValue(resource, out layout))
				{
					var name = Platform.ResourceName("Layout", resource);
					var file = name == null ? null : ResourceFiles.Find("layout", name);
					if (file == null)
					{
						throw new Resources.NotFoundException("Layout resource ID #0x" + resource.ToString("x") + (name == null ? string.Empty : " (" + name + ")"));
					}
					layouts[resource] = layout = XDocument.Load(file.FullName).Root;
				}
				return layout;
			}
		}

		View Inflate(XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
				{
					// Android throws InflateException, a RuntimeException subclass, here and for
					// an unknown tag below; this stub throws RuntimeException itself.
					throw new Java.Lang.RuntimeException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				}
				AddChildren(element, root);
				return root;
			}
			var view = Create(element, root);
			AddChildren(element, view as ViewGroup);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		void AddChildren(XElement element, ViewGroup parent)
		{
			foreach (var child in element.Elements())
			{
				if (child.Name.LocalName == "include")
				{
					var layout = Layout(ResourceFiles.Reference("Layout", (string)child.Attribute("layout")));
					if (layout.Name.LocalName == "merge")
					{
						Inflate(layout, parent, true);
						continue;
					}
					var included = Inflate(layout, parent, false);
					Apply(included, child, parent);
					parent.AddView(included);
					continue;
				}
				var view = Create(child, parent);
				AddChildren(child, view as ViewGroup);
				parent.AddView(view);
			}
		}

		View Create(XElement element, ViewGroup parent)
		{
			var tag = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
			var type = ViewType(tag);
			if (type == null)
			{
				throw new Java.Lang.RuntimeException("Binary XML file: Error inflating class " + tag);
			}
			var withAttributes = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
			View view;
			try
			{
				view = (View)(withAttributes != null
					? withAttributes.Invoke(new object[] { context, new AttributeSet(element) })
					: Activator.CreateInstance(type, context));
			}
			catch (TargetInvocationException e)
			{
				// The constructor's own exception surfaces unwrapped, while Android wraps it in an
				// InflateException.
				throw e.InnerException;
			}
			Apply(view, element, parent);
			return view;
		}

		static Type ViewType(string tag)
		{
			if (tag.Contains('.'))
			{
				return TypeLookup.Find(tag);
			}
			var framework = typeof(View).Assembly;
			return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => framework.GetType(ns + tag)).FirstOrDefault(t => t != null && t.IsPublic);
		}

		/// <summary>The android: attributes the views keep as state, and the layout parameters.</summary>
		void Apply(View view, XElement element, ViewGroup parent)
		{
			var resources = Resources.Instance;
			// Only the attributes in this switch are applied; any other android: attribute is
			// ignored, unlike Android, where the view's constructor reads them all.
			foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == AndroidNs))
			{
				var value = attribute.Value;
				switch (attribute.Name.LocalName)
				{
					case "id":
						view.Id = ResourceFiles.Id(value);
						break;
					case "text":
						var text = view as TextView;
						if (text != null)
						{
							text.Text = value.StartsWith("@string/") ? resources.StringNamed(value.Substring(8)) : Resources.Unescape(value);
						}
						break;
					case "visibility":
						view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
						break;
					case "checked":
						var compound = view as CompoundButton;
						if (compound != null)
						{
							compound.Checked = value == "true";
						}
						break;
					case "enabled":
						view.Enabled = value != "false";
						break;
					case "clickable":
						view.Clickable = value == "true";
						break;
					case "tag":
						view.Tag = value;
						break;
					case "background":
						view.SetBackgroundDrawable(resources.DrawableValue(value));
						break;
					case "src":
						var image = view as ImageView;
						if (image != null)
						{
							image.SetImageDrawable(resources.DrawableValue(value));
						}
						break;
					case "max":
						var bar = view as ProgressBar;
						if (bar != null)
						{
							bar.Max = int.Parse(value);
						}
						break;
					case "padding":
						int all = Dimension(value);
						view.SetPadding(all, all, all, all);
						break;
					case "paddingTop":
						// Setting paddingTop or paddingBottom resets left and right padding to
						// zero, which Android leaves as they were.
						view.SetPadding(0, Dimension(value), 0, view.PaddingBottom);
						break;
					case "paddingBottom":
						view.SetPadding(0, view.PaddingTop, 0, Dimension(value));
						break;
				}
			}
			var width = element.Attribute(AndroidNs + "layout_width");
			var height = element.Attribute(AndroidNs + "layout_height");
			int w = width == null ? ViewGroup.LayoutParams.WrapContent : Dimension(width.Value);
			int h = height == null ? ViewGroup.LayoutParams.WrapContent : Dimension(height.Value);
			var layoutParams = parent == null ? new ViewGroup.MarginLayoutParams(w, h) : parent.GenerateLayoutParams(w, h);
			// Of the margins only the top one is set, from layout_marginTop or else layout_margin.
			var marginTop = element.Attribute(AndroidNs + "layout_marginTop") ?? element.Attribute(AndroidNs + "layout_margin");
			if (marginTop != null && layoutParams is ViewGroup.MarginLayoutParams)
			{
				((ViewGroup.MarginLayoutParams)layoutParams).TopMargin = Dimension(marginTop.Value);
			}
			view.LayoutParameters = layoutParams;
		}

		/// <summary>match_parent, wrap_content, or a size in dp, sp or px, in pixels of this screen.</summary>
		static int Dimension(string value)
		{
			switch (value)
			{
				case "match_parent":
				case "fill_parent":
					return ViewGroup.LayoutParams.MatchParent;
				case "wrap_content":
					return ViewGroup.LayoutParams.WrapContent;
			}
			var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
			float amount;
			if (!float.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out amount))
			{
				return 0;
			}
			// sp is scaled like dp, with no font scale, and any suffix other than px is also taken
			// as dp; text that does not start with a number gives 0 rather than an error.
			return value.EndsWith("px") ? (int)amount : DisplayMetrics.Pixels(amount);
		}

		/// <summary>The attributes of one XML element, handed to a custom view's (Context, IAttributeSet) constructor.</summary>
		sealed class AttributeSet : Java.Lang.Object, IAttributeSet
		{
			internal readonly XElement Element;

			public AttributeSet(XElement element)
			{
				Element = element;
			}
		}
	}
}
