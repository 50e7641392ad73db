/*
 * Builds one page of the sign-up pager from its position. Page 0 shows the form, the other pages
 * hide it, and only page 2's button says register. On page 0 a press validates the form and copies
 * it into State. Pages 0 and 1 then move the pager on one page. Page 2 registers from State on a
 * worker task. On success it opens the titles or returns Ok, and closes the registration screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using MelteLio.Mobile.BravoTra.Activities;
using MelteLio.Mobile.BravoTra.Activities.NewUI;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;

namespace MelteLio.Mobile.BravoTra.Fragments
{
	/// <summary>
	/// A page of the sign-up pager: 0 the form, 1 the terms and conditions, 2 the privacy policy.
	/// The checked form is kept in State; the last page registers the user.
	/// </summary>
	public class RegistrationItem : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// 0, 1 or 2; it decides the form's visibility, the button text and what a click does.
		/// </summary>
		readonly int position;
		ViewPager pager;
		EditText editTextFirstName, editTextLastName, editTextEmail, editTextPassword, editTextPasswordAgain;

		public RegistrationItem(int position)
		{
			this.position = position;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The button moves this pager later, so it is taken from the container the page is
			// inflated into.
			pager = container as ViewPager;
			var view = inflater.Inflate(Resource.Layout.RegistrationItem, container, false);

			// Only page 0 shows the form, but the edit texts are looked up on every page.
			view.FindViewById<LinearLayout>(Resource.Id.registrationItemForm).Visibility = position == 0 ? ViewStates.Visible : ViewStates.Gone;
			editTextFirstName = view.FindViewById<EditText>(Resource.Id.registrationItemFirstName);
			editTextLastName = view.FindViewById<EditText>(Resource.Id.registrationItemLastName);
			editTextEmail = view.FindViewById<EditText>(Resource.Id.registrationItemEmail);
			editTextPassword = view.FindViewById<EditText>(Resource.Id.registrationItemPassword);
			editTextPasswordAgain = view.FindViewById<EditText>(Resource.Id.registrationItemPasswordAgain);

			var button = view.FindViewById<Button>(Resource.Id.registrationItemButton);
			button.Text = Resources.GetString(position == 2 ? Resource.String.button_register : Resource.String.button_next);
			button.Click += button_Click;

			// The pager reports later page changes; the page shown first sets the dot and text here.
			if (position == pager.CurrentItem)
			{
				((Registration)Activity).LoadIndicator(position);
			}
			return view;
		}

		void button_Click(object sender, EventArgs e)
		{
			// Only page 0 checks its form; an invalid form leaves the pager where it is.
			if (position == 0 && !KeepForm())
			{
				return;
			}
			if (position < 2)
			{
				// Page 0 moves to 1 and page 1 to 2; page 2 never gets here.
				pager.CurrentItem = position + 1;
				return;
			}
			Register();
		}

		bool KeepForm()
		{
			var model = new RegistrationViewModel { Password = editTextPassword.Text, PasswordAgain = editTextPasswordAgain.Text };
			model.User.FirstName = editTextFirstName.Text.Trim();
			model.User.LastName = editTextLastName.Text.Trim();
			model.User.Email = editTextEmail.Text.Trim().ToLower();

			// Only the Screen1 rules are checked; a failure lists their messages one per line.
			var result = new RegistrationValidator().Validate(model, "Screen1");
			if (!result.IsValid)
			{
				Toast.MakeText(Activity, string.Join("\n", result.Messages), ToastLength.Long).Show();
				return false;
			}
			// State changes only after validation passes, so page 2 registers the last valid form.
			State.user.FirstName = model.User.FirstName;
			State.user.LastName = model.User.LastName;
			State.user.Email = model.User.Email;
			State.password = model.Password;
			return true;
		}

		void Register()
		{
			var activity = (Registration)Activity;
			var users = activity.Factory.Users;
			var credential = new UserCredential { Email = State.user.Email, Password = State.password };
			List<string> problems = null;
			// Either failure event keeps its messages for the toast shown after the task.
			PrintStandEventHandler failed = (messages, status) => problems = messages;
			users.OnInvalidRegister += failed;
			users.OnRegisterError += failed;

			Task.Factory.StartNew(() => users.Register(State.user, credential, AuthProviders.torritix.ToString()))
				.ContinueWith(t => activity.RunOnUiThread(() =>
				{
					users.OnInvalidRegister -= failed;
					users.OnRegisterError -= failed;
					// Set on every attempt: true after a fault or a null result, false after
					// success.
					activity.registrationError = t.IsFaulted || t.Result == null;
					if (activity.registrationError)
					{
						var text = problems != null && problems.Count > 0 ? string.Join("\n", problems) : activity.Resources.GetString(Resource.String.creatingUpdatingMessage);
						Toast.MakeText(activity, text, ToastLength.Long).Show();
						return;
					}
					// Like Login: a plain sign-up opens the titles, one asked for by a purchase returns Ok.
					if (activity.Intent.GetStringExtra("Purchase") == null)
					{
						var titles = activity.Factory.Configuration.GetConfig().Titles;
						// With exactly one configured title its detail opens, otherwise the list;
						// ClearTop drops activities above an existing instance.
						var titleActivity = new Intent(activity, titles.Count == 1 ? typeof(TitleDetail) : typeof(TitleList));
						titleActivity.AddFlags(ActivityFlags.ClearTop);
						activity.StartActivity(titleActivity);
					}
					else
					{
						activity.SetResult(Result.Ok);
					}
					// Cleared only after a successful registration.
					State.autoLogin = false;
					activity.Finish();
				}));
		}
	}
}
