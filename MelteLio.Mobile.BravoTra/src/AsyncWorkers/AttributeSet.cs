using Java.Lang;
using Java.Util.Concurrent;
#pragma warning disable 618

using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using MelteLio.Mobile.BravoTra.Activities;
using MelteLio.Mobile.BravoTra.Utils;
using Android.App;
using Android.Dialog;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

using Android.Views.Animations;
using Android.Widget;
using Android.Views;

namespace MelteLio.Mobile.BravoTra.AsyncWorkers
{
    /// <summary>
    /// This empty internal type shares its name with Android.Util.AttributeSet. Any file in this
    /// namespace that also imports Android.Util will resolve the unqualified name to this class.
    /// </summary>
    internal class AttributeSet
    {
    }
}
