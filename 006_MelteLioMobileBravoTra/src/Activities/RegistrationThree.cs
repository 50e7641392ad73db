using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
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
			var credential = new UserCredential { Email = State.getUser.Email, Password = State.password };

			Task.Factory.StartNew(() => Factory.Users.Register(State.getUser, credential, AuthProviders.torritix.ToString()))
				.ContinueWith(t => RunOnUiThread(() =>
				{
					if (t.IsFaulted || t.Result == null)
					{
						Toast.MakeText(this, Resources.GetString(Resource.String.creatingUpdatingMessage), ToastLength.Long).Show();
						return;
					}
					SetResult(Result.Ok);
					Finish();
				}));
		}
	}
}
