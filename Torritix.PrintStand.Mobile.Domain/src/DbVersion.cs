/*
 * Stores one row per installed database version: a version number string and the time it was
 * installed.
 */
using System;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class DbVersion
    {
        private int id;
        private string versionNumber;
        private DateTime dateInstalled;

        public DbVersion()
        {

        }

        /// <summary>
        /// Marked as the SQLite auto-increment primary key. The other properties map to plain
        /// columns.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string VersionNumber
        {
            get { return versionNumber; }
            set { versionNumber = value; }
        }

        public DateTime DateInstalled
        {
            get { return dateInstalled; }
            set { dateInstalled = value; }
        }
    }
}
