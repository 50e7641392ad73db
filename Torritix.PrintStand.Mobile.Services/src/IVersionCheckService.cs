/*
 * Reports the stored database version string and whether a migration is needed, checks whether a
 * version is supported, and runs the migration to the current version.
 */
using System;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IVersionCheckService
	{
		String DbVersionString{ get;}
		Boolean MigrationIsRequired{ get;}
		Boolean IsSupported (String version);
		MigrationStatus MigrateToCurrentVersion ();
	}
}
