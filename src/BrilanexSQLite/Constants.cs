/*
 * Supplies the one SQLite file path and open flags that FavoriteChurchDatabase,
 * SecurityCodeDatabase and UserProfileLocalDatabase all pass to their connections, so their tables
 * share a single database file.
 */
using SQLite;
using System;
using System.IO;
using Xamarin.Forms;

namespace Garbetec.BrilanexSQLite
{
    public static class Constants
    {
        public const string DatabaseFilename = "BrilanexSQLite.db3";

        public const SQLite.SQLiteOpenFlags Flags =
            // open the database in read/write mode
            SQLiteOpenFlags.ReadWrite |
            // create the database if it doesn't exist
            SQLiteOpenFlags.Create |
            // enable multi-threaded database access
            SQLiteOpenFlags.SharedCache;

        public static string DatabasePath
        {
            get
            {
                // LocalApplicationData maps to an app-private folder on each platform, and the
                // full path is rebuilt on every get.
                var basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(basePath, DatabaseFilename);
            }
        }
    }
}
