/*
 * Stores SecurityCode rows in the shared SQLite file through one static connection. Instance
 * builds the object and creates the table once, and the reset-code sender saves each new code
 * through SaveSecurityCodeAsync. Reads return all codes or one by ID.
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
    /// database for security code
    /// </summary>
    public class SecurityCodeDatabase
    {
        /// <summary>
        /// Shared by all instances; each constructor call replaces it with a new connection to the
        /// same file.
        /// </summary>
        private static SQLiteAsyncConnection Database;

        public SecurityCodeDatabase()
        {
            Database = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.Flags);
        }

        //A thread-safe asynchronous singleton data accessor for the security code database.
        public static readonly AsyncLazy<SecurityCodeDatabase> Instance = new AsyncLazy<SecurityCodeDatabase>(async () =>
        {
            var instance = new SecurityCodeDatabase();

            // Table creation happens on the connection the constructor just assigned, before the
            // awaited Instance completes.
            await Database.CreateTableAsync<SecurityCode>();
            return instance;
        });

        /// <summary>
        /// Gets all records in the database
        /// </summary>
        /// <returns>returns a list of item</returns>
        public Task<List<SecurityCode>> GetSecurityCodesAsync()
        {
            return Database.Table<SecurityCode>().ToListAsync();
        }

        /// <summary>
        /// get item in database
        /// </summary>
        /// <param name="id">primary key</param>
        /// <returns>returns an item found</returns>
        public Task<SecurityCode> GetSecurityCodeAsync(int id)
        {
            // Returns null if no code has that ID.
            return Database.Table<SecurityCode>()
                            .Where(i => i.ID == id)
                            .FirstOrDefaultAsync();
        }

        /// <summary>
        /// save an item
        /// </summary>
        /// <param name="securityCode"></param>
        /// <returns>returns id</returns>
        public Task<int> SaveSecurityCodeAsync(SecurityCode securityCode)
        {
            // With an empty table the code is inserted; once any row exists, InsertOrReplaceAsync
            // is used, so saving again with an existing key (the sender always uses ID 1)
            // overwrites the stored code.
            if (Database.Table<SecurityCode>().CountAsync().Result > 0)
            {
                return Database.InsertOrReplaceAsync(securityCode);
            }
            return Database.InsertAsync(securityCode);
        }

        /// <summary>
        /// Delete a security code
        /// </summary>
        /// <param name="securityCode"></param>
        /// <returns>returns id</returns>
        public Task<int> DeleteSecurityCodeAsync(SecurityCode securityCode)
        {
            // The int result is the count of rows removed.
            return Database.DeleteAsync(securityCode);
        }
    }
}
