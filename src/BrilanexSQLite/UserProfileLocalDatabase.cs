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
    public class UserProfileLocalDatabase
    {
        private static SQLiteAsyncConnection Database;

        public UserProfileLocalDatabase()
        {
            Database = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.Flags);
        }

        //A thread-safe asynchronous singleton data accessor for the user profile database.
        public static readonly AsyncLazy<UserProfileLocalDatabase> Instance = new AsyncLazy<UserProfileLocalDatabase>(async () =>
        {
            var instance = new UserProfileLocalDatabase();

            CreateTableResult result = await Database.CreateTableAsync<UserProfileLocal>();
            return instance;
        });

        /// <summary>
        /// Gets all records in the database
        /// </summary>
        /// <returns>returns a list of item</returns>
        public Task<List<UserProfileLocal>> GetUserLocalAsync()
        {
            return Database.Table<UserProfileLocal>().ToListAsync();
        }

        /// <summary>
        /// get item in database
        /// </summary>
        /// <param name="id">primary key</param>
        /// <returns>returns an item found</returns>
        public Task<UserProfileLocal> GetUserLocalByIDAsync(int id)
        {
            return Database.Table<UserProfileLocal>()
                            .Where(u => u.ID == id)
                            .FirstOrDefaultAsync();
        }

        /// <summary>
        /// save an item
        /// </summary>
        /// <param name="userLocal"></param>
        /// <returns>returns id</returns>
        public Task<int> SaveUserLocalAsync(UserProfileLocal userLocal)
        {
            if (Database.Table<UserProfileLocal>().CountAsync().Result > 0)
            {
                return Database.UpdateAsync(userLocal);
            }
            return Database.InsertAsync(userLocal);
        }

        /// <summary>
        /// Delete a user
        /// </summary>
        /// <param name="userLocal"></param>
        /// <returns>returns id</returns>
        public Task<int> DeleteUserLocalAsync(UserProfileLocal userLocal)
        {
            return Database.DeleteAsync(userLocal);
        }

        /// <summary>
        /// authenticate local account
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public Task<bool> LoginUserLocalAsync(string username,string pwd)
        {
            var usr = Database.Table<UserProfileLocal>()
                            .Where(u=>u.Email==username && u.Password==pwd)
                            .FirstOrDefaultAsync()
                            .Result;
            if (usr != null)
            {
                return Task.FromResult(true);
            }
            else
                return Task.FromResult(false);
        }

        public Task<int> CountRowsAsync()
        {
            return Database.Table<UserProfileLocal>().CountAsync();
        }
    }
}
