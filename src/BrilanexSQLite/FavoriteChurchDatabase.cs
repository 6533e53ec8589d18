/*
 * Keeps ChurchLocal records in the shared SQLite file. The table is created once when Instance is
 * first awaited, and every read, save and delete then goes through the one static connection.
 * Callers await Instance and use the object it returns, so the table exists before any query runs.
 */
using Garbetec.Models;
using NuGet.Common;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garbetec.BrilanexSQLite
{
    /// <summary>
    /// database for favorite church
    /// </summary>
    public class FavoriteChurchDatabase
    {
        /// <summary>
        /// Static, so the connection opened by the most recent constructor call is the one every
        /// method here uses.
        /// </summary>
        private static SQLiteAsyncConnection Database;

        public FavoriteChurchDatabase()
        {
            Database = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.Flags);
        }

        //A thread-safe asynchronous singleton data accessor for the favorite church database.
        public static readonly AsyncLazy<FavoriteChurchDatabase> Instance = new AsyncLazy<FavoriteChurchDatabase>(async () =>
        {
            var instance = new FavoriteChurchDatabase();

            // Runs after the constructor has set Database, so the table is created on that
            // connection before Instance hands the object out; AsyncLazy runs this factory once
            // and later awaits get the same instance.
            await Database.CreateTableAsync<ChurchLocal>();
            return instance;
        });

        /// <summary>
        /// Gets all records in the database
        /// </summary>
        /// <returns>returns a list of item</returns>
        public Task<List<ChurchLocal>> GetChurchesAsync()
        {
            return Database.Table<ChurchLocal>().ToListAsync();
        }

        /// <summary>
        /// get item in database
        /// </summary>
        /// <param name="id">primary key</param>
        /// <returns>returns an item found</returns>
        public Task<ChurchLocal> GetChurchAsync(int id)
        {
            // Yields null when no row has that ID, since FirstOrDefaultAsync returns the default
            // on no match.
            return Database.Table<ChurchLocal>()
                            .Where(i => i.ID == id)
                            .FirstOrDefaultAsync();
        }

        /// <summary>
        /// save an item
        /// </summary>
        /// <param name="churchLocal"></param>
        /// <returns>returns id</returns>
        public Task<int> SaveChurchLocalAsync(ChurchLocal churchLocal)
        {
            // The row count is waited for first; with at least one row, InsertOrReplaceAsync
            // overwrites any row sharing the item's key, while on an empty table a plain
            // InsertAsync is done.
            if (Database.Table<ChurchLocal>().CountAsync().Result > 0)
            {
                return Database.InsertOrReplaceAsync(churchLocal);
            }
            return Database.InsertAsync(churchLocal);
        }

        /// <summary>
        /// Delete a churchLocal
        /// </summary>
        /// <param name="churchLocal"></param>
        /// <returns>returns id</returns>
        public Task<int> DeleteChurchLocalAsync(ChurchLocal churchLocal)
        {
            // Matches the row by the object's primary key; the int result is the number of rows
            // deleted.
            return Database.DeleteAsync(churchLocal);
        }
    }
}
