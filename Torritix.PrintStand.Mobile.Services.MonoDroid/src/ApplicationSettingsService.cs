/*
 * Exposes two user settings stored in the app's default shared preferences, plus localized labels
 * for them. Reads go straight to the stored preferences. Setters stage changes in a single editor
 * created on the first write, and those changes are persisted only when Commit is called. Reset
 * drops the editor without committing it.
 */
using Android.App;
using Android.Content;
using Android.Preferences;

namespace Torritix.PrintStand.Mobile.Services
{
    public class ApplicationSettingsService : IAppSettings
    {
        private readonly ISharedPreferences preferences;
        private ISharedPreferencesEditor editor;

        public ApplicationSettingsService()
        {
            preferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
        }

        #region IAppSettings implementation
      
        /// <summary>
        /// Reads true when the key has never been stored. A value set here is not returned by the
        /// getter until Commit has written it.
        /// </summary>
        public bool DownloadIssueOnWifi
        {
            get
            {
                return preferences.GetBoolean("downloadWifi", true);
            }
            set
            {
                EnsureEditor();
                editor.PutBoolean("downloadWifi", value);
            }
        }

        public string DownloadIssueOnWifiLabel
        {
            get { return "Download issues on Wi-Fi only".Localized(); }
        }

        /// <summary>
        /// Reads false when the key has never been stored, and, like the Wi-Fi setting, only
        /// reflects a new value after Commit.
        /// </summary>
        public bool OfflineMode
        {
            get
            {
                return preferences.GetBoolean("offlineMode", false);
            }
            set
            {
                EnsureEditor();
                editor.PutBoolean("offlineMode", value);
            }
        }

        public string OfflineModeLabel
        {
            get { return "Offline mode".Localized(); }
        }

        /// <summary>
        /// Writes all staged changes together, then clears the editor so the next setter starts a
        /// new one. If nothing was set since the last Commit or Reset, this does nothing.
        /// </summary>
        public void Commit()
        {
            if (editor != null)
            {
                editor.Commit();
            }
            editor = null;
        }

        public void Reset()
        {
            if (editor != null)
            {
                editor.Clear();
            }
            editor = null;
        }

        #endregion

        /// <summary>
        /// Reuses one editor across all setters between two Commit or Reset calls, so their changes
        /// are saved together.
        /// </summary>
        private void EnsureEditor()
        {
            if (editor == null)
            {
                editor = preferences.Edit();
            }
        }
    }
}
