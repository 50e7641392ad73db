/*
 * Gives an Issue its IssueSettings, which are cached on the issue itself. A cached value is
 * returned at once. Otherwise the settings row keyed by the issue's Id is read from the SQLite
 * database. If that read throws for any reason, a default row built from the app configuration is
 * inserted instead. Either way the result is stored on issue.Settings, so later calls skip the
 * database.
 */
using System;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Services
{
    public static class IssueExtensions
    {
        public static IssueSettings GetSettings(this Issue issue)
        {
            if (issue.Settings != null)
            {
                return issue.Settings;
            }
            try
            {
                IssueSettings settings = null;
                return (new SQLiteFluent(FactoryFacade.Factory.DatabasePath).OpenConnection<IssueSettings>((conn) =>
                {
                    settings = conn.Get<IssueSettings>(issue.Id);
                    issue.Settings = settings;
                    return settings;
                }));
            }
            catch (Exception)
            {
                TorritixConfiguration config = FactoryFacade.Factory.Configuration.GetConfig();
                // The defaults are not optimized, and take the PDF and thumbnail formats and the
                // CDN address from the current configuration.
                IssueSettings settings = new IssueSettings() { Id = issue.Id, IsOptimized = false, PDFDocFormat = config.ResourceFormats.PDFFormat, ThumbsFormat = config.ResourceFormats.ThumbFormat, CdnUrl = config.CDNUrl };
                
                return new SQLiteFluent(FactoryFacade.Factory.DatabasePath).OpenConnection<IssueSettings>((conn) =>
                {
                    conn.Insert(settings);
                    issue.Settings = settings;
                    return settings;
                });
            }
        }
    }

}
