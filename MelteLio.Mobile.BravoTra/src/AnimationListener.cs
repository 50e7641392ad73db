/*
 * Adapts Android's animation listener interface to a C# delegate, so that code can react to an
 * animation's end with a lambda rather than its own listener class.
 */
using System;
  
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;

namespace MelteLio.Mobile.BravoTra
{
	public class AnimationListener : Java.Lang.Object, Android.Views.Animations.Animation.IAnimationListener
	{   
		public Action<Animation> onEndAction;
		public Action<Animation> onStartAction;
		
		public AnimationListener ()
		{
		}
		
		/// <summary>
		/// Returns this instance, so the listener can be built and handed to an animation in one
		/// expression.
		/// </summary>
		public AnimationListener SetOnEndAction (Action<Animation> action)
		{
			onEndAction = action;
			return this;
		}

		public void OnAnimationEnd(Animation animation) {
			// With no action set, the end of the animation is ignored.
			if (onEndAction != null) {
  				onEndAction(animation);
  			}
		}

		public void OnAnimationRepeat(Animation animation) {}

		public void OnAnimationStart(Animation animation) {}
		}

}
