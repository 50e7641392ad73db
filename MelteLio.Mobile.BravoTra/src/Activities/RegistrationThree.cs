/*
 * Registers the user that the earlier steps put in State when the button is pressed. The call runs
 * on a worker task, and failure messages arrive through the users service's events. The screen
 * then shows those messages in a toast or finishes with Ok.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace MelteLio.Mobile.BravoTra.Activities
{
	/// <summary>
	/// Last registration step: registers the user the first two steps filled in State.
	/// </summary>
	[Activity(Label = "PrintStand", Theme = "@style/Theme.NoTitle")]
	public class RegistrationThree : BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.registrationThree);

			var buttonRegister = FindViewById<Button>(Resource.Id.RegistrationThree_RegisterButton);
			buttonRegister.Click += buttonRegister_Click;
		}

		void buttonRegister_Click(object sender, EventArgs e)
		{
			var users = Factory.Users;
			var credential = new UserCredential { Email = State.user.Email, Password = State.password };
			List<string> problems = null;
			// Both failure events store their messages here, and the continuation reads them after
			// the task ends.
			PrintStandEventHandler failed = (messages, status) => problems = messages;
			users.OnInvalidRegister += failed;
			users.OnRegisterError += failed;

			Task.Factory.StartNew(() => users.Register(State.user, credential, AuthProviders.torritix.ToString()))
				.ContinueWith(t => RunOnUiThread(() =>
				{
					// The handlers are removed before anything else, so they stay attached to the
					// users service for this attempt only.
					users.OnInvalidRegister -= failed;
					users.OnRegisterError -= failed;
					// IsFaulted is tested first, so Result, which would rethrow the task's
					// exception, is read only after a run that did not fault. A null result also
					// counts as failure.
					if (t.IsFaulted || t.Result == null)
					{
						// With no reported messages, the generic string resource is shown instead.
						var text = problems != null && problems.Count > 0 ? string.Join("\n", problems) : Resources.GetString(Resource.String.creatingUpdatingMessage);
						Toast.MakeText(this, text, ToastLength.Long).Show();
						return;
					}
					SetResult(Result.Ok);
					Finish();
				}));
		}
	}
}
