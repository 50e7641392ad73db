/*
 * Defines the mobile app's configuration as serializable property groups: a root object derived
 * from T2SConfiguration<TorritixConfiguration>, with nested groups for services, logging, sharing,
 * resource formats, sync intervals, purchases, localization and notifications. Nearly every member
 * is a plain get/set property assigned from outside. The only logic is MCMMode and the service
 * lookup. ServiceSettings.GetSetting picks a per-service ServiceSetting, or All when that one is
 * null, and ServiceSetting.ByMode then returns its Online or Offline ClassSetting.
 */
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain.Themes;
using ValvoLin.Utilities.Configuration;
using System;

namespace Torritix.PrintStand.Mobile.Domain {

    [Serializable]
    public class TorritixConfiguration : T2SConfiguration<TorritixConfiguration> {

        public string _id { get; set; }
        
        public string ApplicationIdentifier { get; set; }
        
        public bool Debug { get; set; }
        
        public PlatformType Platform { get; set; }
        
        public ApplicationTypes ApplicationType { get; set; }
        
        public string ApplicationTitle { get; set; }

        public string ShareSubject { get; set; }

        public AuthProviders Authentication { get; set; }
		
		/// <summary>
		/// Titles starts out null, because the constructor does not create a list.
		/// </summary>
		public List<int> Titles { get; set; }
        
        public string BlogUrl { get; set; }
        
        public string ServicesUrl { get; set; }
        
        public string LogServiceUrl { get; set; }
        
        public string DatabaseName { get; set; }
        
        public string CDNUrl { get; set; }

        public string TextViewCDNUrl { get; set; }

        public ShareKitSettings ShareKit { get; set; }

        public LoggingSettings Logging { get; set; }

        public ServiceSettings Services { get; set; }

        public SecuritySetting Security { get; set; }

        public string BugSenseAPIKey { get; set; }

        public string ClientVersion { get; set; }
        
        public ResourceFormatsSetting ResourceFormats { get; set; }

        public ContentSyncIntervalsSetting ContentSyncIntervals { get; set; }

        public PurchaseSettings PurchaseSettings { get; set; }

        public bool IsNewsStandApp { get; set; }

        public Theme Theme { get; set; }

        public string DevicePrefix { get; set; }

        /// <summary>
        /// ButtonsVisibility has no default, so it stays null until assigned.
        /// </summary>
        public Dictionary<string, bool> ButtonsVisibility { get; set; }

        public string FreeSubscriptionProductId { get; set; }

        public string BillingKey { get; set; }

        public bool IsFreeSbuscriptionEnabled { get; set; }
		
		public NotificationSettings Notifications { get; set; }

        public bool IsMultiLanguage { get; set; }

        /// <summary>
        /// MCMMode is derived only from Debug and has no setter. True gives "Development" and false
        /// gives "Production".
        /// </summary>
        public string MCMMode {
            get {
                if (Debug) {
                    return "Development";
                }
                return "Production";
            }
        }
		
		public string SentryDSN { get; set; }

        public LocalizationSettings Localization { get; set; }

        /// <summary>
        /// Only Localization, Notifications and IsMultiLanguage get defaults. Properties assigned
        /// after construction replace them, and every other reference-typed member starts out null.
        /// </summary>
        public TorritixConfiguration()
        {
            Localization = new LocalizationSettings();
            Notifications = new NotificationSettings();
            IsMultiLanguage = true;
        }
    }

    /// <summary>
    /// Holds one long interval for each of the two content requests named by its properties.
    /// </summary>
    [Serializable]
    public class ContentSyncIntervalsSetting 
    {
        public long IssuesForPublication { get; set; }

        public long GetPublicationById { get; set; }
    }

    [Serializable]
    public class ResourceFormatsSetting
    {
        public string PDFFormat { get; set; }
        
        public string ThumbFormat { get; set; }
        
        public string CoverFormat { get; set; }
        
        public string HtmlFormat { get; set; }

        public string PreviewImageFormat { get; set; }
    }

    [Serializable]
    public class PurchaseSettings
    {
        public string ClassName { get; set; }
    }

    [Serializable]
    public class ServiceSettings
    {
        /// <summary>
        /// ISSUES is an alias with the same value as Issues, so it reaches the Issues case in
        /// GetSetting.
        /// </summary>
        public enum Code
        {
            Publications,
            Issues,
            Categories,
            Users,
            Bookmarks,
            Purchases,
            ISSUES = Issues
        }

        /// <summary>
        /// REMOTE is an alias equal to Online, so ByMode treats it exactly as Online.
        /// </summary>
        public enum Mode
        {
            Online,
            Offline,
            REMOTE = Online
        }

        /// <summary>
        /// All is the fallback that GetSetting uses for any service whose own setting is null, and
        /// for codes with no case of their own. If All is also null when it is needed, GetSetting
        /// throws a NullReferenceException.
        /// </summary>
        public ServiceSetting All { get; set; }

        public ServiceSetting Publications { get; set; }

        public ServiceSetting Issues { get; set; }

        public ServiceSetting Categories{ get; set; }

        public ServiceSetting Users { get; set; }

        public ServiceSetting Bookmarks { get; set; }

        public ServiceSetting Purchases { get; set; }

        /// <summary>
        /// The fallback tests only the per-service ServiceSetting, not the ClassSetting inside it.
        /// For example, GetSetting(Code.Issues, Mode.Offline) with Issues null returns All.Offline.
        /// With Issues set but Issues.Offline null, it returns null rather than All.Offline.
        /// </summary>
        public ClassSetting GetSetting(Code settingCode, Mode mode)
        {
            switch (settingCode)
            {
                case Code.Publications:
                    return Publications == null ? All.ByMode(mode) : Publications.ByMode(mode);

                case Code.Issues:
                    return Issues == null ? All.ByMode(mode) : Issues.ByMode(mode);

                case Code.Users:
                    return Users == null ? All.ByMode(mode) : Users.ByMode(mode); 

                case Code.Bookmarks:
                    return Bookmarks == null ? All.ByMode(mode) : Bookmarks.ByMode(mode);

                case Code.Purchases:
                    return Purchases == null ? All.ByMode(mode) : Purchases.ByMode(mode);

                case Code.Categories:
                    return Categories == null ? All.ByMode(mode) : Categories.ByMode(mode); 

                default:
                    return All.ByMode(mode);
            }
            
        }
       
    }

    [Serializable]
    public class ServiceSetting
    {
        public ClassSetting Online { get; set; }
        public ClassSetting Offline { get; set; }

        /// <summary>
        /// Any mode other than Online, including an undefined value cast to Mode, yields Offline.
        /// </summary>
        public ClassSetting ByMode(ServiceSettings.Mode mode)
        { 
            if (mode == ServiceSettings.Mode.Online)
            {
                return Online;
            } 
            return Offline;
        }
    }

    [Serializable]
    public class LoggingSettings
    {
        /// <summary>
        /// Tracing has its own LogerClass, which is separate from the general LogerClass below.
        /// </summary>
        public RequestTracingSetting RequestsTracing { get; set; }

        public ClassSetting LogerClass { get; set; }
    }

	[Serializable]
	public class ShareKitSettings
	{
		public SharersConfigSettings SharersConfig { get; set; }
		
		public string TitleText { get; set; }
	}

    [Serializable]
    public class RequestTracingSetting
    {
        public bool Enabled { get; set; }
        public ClassSetting LogerClass { get; set; }
    }

    [Serializable]
    public class LocalizationSettings 
    {
        public string DefaultLocale { get; set; }

        public List<LanguageSetting> AvailableLocales { get; set; }
    }

    public class LanguageSetting
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }

    [Serializable]
    public class NotificationSettings

    {
        public string MCMServicesUrl { get; set; }

        /// <summary>
        /// The array is not created by this class, so it is null until assigned.
        /// </summary>
        public string[] MCMSenderIds { get; set; }
    }
    /// <summary>
    /// Pairs a device Id with its PlatformType. None of the configuration types here reference it.
    /// </summary>
    public class PhoneIdentification
    {
        public string Id { get; set; }
        public PlatformType PlatformType { get; set; }
    }
}
