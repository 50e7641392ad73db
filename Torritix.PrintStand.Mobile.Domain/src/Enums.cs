using System;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <summary>
    /// Values start at 1, so a stored 0 matches no range.
    /// </summary>
    public enum AgeRanges
    {
        Under_18 = 1,
        From19To25 = 2,
        From26To35 = 3,
        From36To45 = 4,
        From46To55 = 5,
        From56To65 = 6,
        From66To75 = 7,
        Over75 = 8
    }

    /// <summary>
    /// Values are explicit and likely persisted or exchanged; reordering or renumbering would
    /// misread stored data.
    /// </summary>
    public enum IssueFileItemTypes
    {
        CoverImage = 0,
        Document = 1,
        PageThumb = 2,
        Video = 3,
        Audio = 4,
        PageThumbsForIssue = 5,
        FullIssueDirectory = 6,
        PreviewImage = 7,
        // Other names the code uses for the same kinds of file.
        Cover = CoverImage,
        Pdf = Document,
        Thumbnail = PageThumb,
        Thumb = PageThumb,
        PageThumbnail = PageThumb,
        pageThumbnails = PageThumb,
        BatchThumbnail = PageThumbsForIssue,
        FullIssue = FullIssueDirectory,
        PagePreview = PreviewImage,
        Preview = PreviewImage
    }


    /// <summary>
    /// Numbering starts at 1, so a default zero value is not a valid mode.
    /// </summary>
    public enum PagePresentationModes
    {
        Single = 1,
        SingleContinuous = 2,
        Facing = 3,
        FacingContinuous = 4,
        FacingCover = 5,
        FacingCoverContinuous = 6,
        // Two pages side by side, the first page on the left.
        LeftFacingFacingFacing = Facing
    }

    public enum PublicationFilterTypes
    {
        Paid = 0,
        Free = 1,
        All = 2
    }

    public enum PlatformType
    {
        IOS = 0,
        Android = 1,
        Web = 2,
        Unknown = 3,
        // Own values: the name is sent as text (PlatformType header), and an alias could
        // change the text of Android.
        Windows = 4,
        Droid = 5
    }

    /// <summary>
    /// Explicit numbers must stay stable since items carry these in their payment models.
    /// </summary>
    public enum PaymentStrategies
    {
        Free = 0,//All 
        PackOfItems = 1,//Passwords
        TimeBasedSubscription = 2,//e.g. first month is free then you have to unlock the content
        SingleItem = 3,//single issue, single article
        FreeSubscription = 4,
        // Names the services and screens use for the strategies above.
        Consumable = PackOfItems,
        BySet = TimeBasedSubscription,
        SUBSCRIPTION = TimeBasedSubscription,
        AutoRenewingIAP = TimeBasedSubscription,
        Unique = SingleItem,
        MANUAL = SingleItem,
        MANUAL_DISCOUNT = SingleItem,
        IAPPurchase = SingleItem,
        // Strategies with no counterpart above; a switch tells them apart from their neighbours.
        Weekly = 5,
        WebPurchase = 6,
        NonRenewingIAP = 7,
        ContentBlock = 8
    }


    public enum MigrationStatus
    {
        NotStarted = 0,
        Started = 1,
        Success = 2,
        Fail = 3,
        Pass = Success,
        Error = Fail
    }

    public enum Genders
    {
        /// <summary>
        /// Member names are lower case and may be matched as text, so renaming them changes the
        /// text form.
        /// </summary>
        m = 0,
        f = 1,
        // Own values, not aliases: the gender is sent as its name, and an alias could change
        // the text of m or f.
        Male = 2,
        Female = 3
    }

    public enum SearchBarScopeType
    {
        All = 0,
        Titles = 1,
        Notes = 2
    }

    public enum ApplicationTypes
    {
        MultiTitle = 0,
        Full = 1,
        // Titles and their issues (title list or detail, or the issue view).
        Default = MultiTitle,
        MagazinePublication = MultiTitle,
        // The category home screen.
        Management = Full
    }

    public enum ProductItemType
    {
        Issue = 0,
        Title = 1,
        App = 2,
        Testing = 3
    }

    /// <summary>
    /// Holds tags for the classes that need to write into crashlytics' logs
    /// </summary>
    public enum LogerTags
    {
        MonoDroid = 0,
        MonoTouch = 1,
        InitializationError = 2
    }

    /// <summary>
    /// Used to determine what kind of exception is Logged
    /// </summary>
    public enum ExceptionSeverity
    {
        Error = 0,
        Information = 1,
        Warning = 2
    }

    public enum AuthProviders
    {
        /// <summary>
        /// Lower-case names may be matched as provider strings; keep the spelling as it stands.
        /// </summary>
        torritix = 0,
        autologin = 1,
        facebook = 2,
        twitter = 3,
        // Each name the code turns into text has its own value, since an alias could change
        // the text of another member (Enum.ToString picks any name of a value).
        None = 4,
        Normal = 8,
        Credentials = 9,
        MW = 11,
        EMall = MW
    }

    public enum GroupType
    {
        Flat=0,
        Title=1,
        Date=2
    }

    public enum ViewModelViewState
    {
        Opened = 0,
        Closed = 1,
        Closing = 2,
        Opening = 3
    }

    public enum UpdateResult
    {
        /// <summary>
        /// Ordered from most to least urgent; code comparing numerically would depend on this
        /// order.
        /// </summary>
        ForceUpdate=0,
        ProposeUpdate=1,
        HasLatest=2
    }

    public enum TransactionState
    {
        Purchasing = 0,
        Purchased = 1,
        Failed = 2,
        Restored=3
    }

    public enum ConsumableType
    {
        Issue=0,
        Title=1,
        App=2,
        Publisher=3
    }
}
