/*
 * Lets the user pick the app language. The screen lists the names of the available languages, and
 * a tap sets CurrentLocale to that language's code and returns Ok. The back button closes the
 * screen without setting a result, so the caller sees Canceled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;

using Torritix.PrintStand.Mobile.Services.Utils;


namespace MelteLio.Mobile.BravoTra
{
    [Activity(Label = "ChangeLanguage", Theme = "@style/Theme.NoTitle")]
    public class ChangeLanguage : Activity
    {
        /// <summary>
        /// Non-generic IList holding the display names, handed straight to the ArrayAdapter.
        /// </summary>
        IList languageList;
        List<LanguageSetting> languageSettings;

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);

            SetContentView (Resource.Layout.ChangeLanguage);

            var list = FindViewById<ListView>(Resource.Id.ListViewLanguages);
            languageSettings = FactoryFacade.Factory.ApplicationLocale.AvailableLanguages;

            // Names are added in the same order as languageSettings, so a list position also
            // indexes the matching setting in LanguageItemClick.
            languageList = new List<string>(languageSettings.Count);
            foreach (var setting in languageSettings)
            {
                languageList.Add (setting.Name);
            }
            list.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, languageList);
            list.ItemClick +=LanguageItemClick;

            var cancelButton = FindViewById(Resource.Id.ButtonBack);
            cancelButton.Click += ButtonCancelClick;


        }
        private void ButtonCancelClick(object sender, EventArgs e)
        {
            Finish();
        }

        private void LanguageItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // For example, tapping the second row sets the locale to languageSettings[1].Code.
            var languageCode = languageSettings[e.Position].Code;
            FactoryFacade.Factory.ApplicationLocale.CurrentLocale = languageCode;
            this.SetResult (Result.Ok);
            this.Finish ();

        }
    }
}
