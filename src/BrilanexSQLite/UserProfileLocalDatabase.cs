/*
 * Keeps local user profiles and signs users in against them. Saving hashes both password fields
 * with PBKDF2 and a new random salt before writing. Sign-in finds the profile by Email; a stored
 * "PBKDF2:" string is checked by rehashing the typed password with the salt taken from that
 * string, while a stored password without the prefix is compared as text and, on a match, saved
 * again so it becomes hashed. All work goes through the one static connection set up when Instance
 * is first awaited.
 */
using Garbetec.Models;
using NuGet.Common;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garbetec.BrilanexSQLite
{
    public class UserProfileLocalDatabase
    {
        /// <summary>
        /// Static and shared by every instance; the constructor that Instance runs assigns it.
        /// </summary>
        private static SQLiteAsyncConnection Database;

        // Passwords are saved as a salted PBKDF2 hash, "PBKDF2:salt:hash" in Base64, never as typed.
        private const string PasswordHashPrefix = "PBKDF2:";
        /// <summary>
        /// The round count is not written into the stored string, so changing it makes every
        /// existing hash fail to match at sign-in.
        /// </summary>
        private const int PasswordHashIterations = 10000;

        public UserProfileLocalDatabase()
        {
            Database = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.Flags);
        }

        //A thread-safe asynchronous singleton data accessor for the user profile database.
        public static readonly AsyncLazy<UserProfileLocalDatabase> Instance = new AsyncLazy<UserProfileLocalDatabase>(async () =>
        {
            var instance = new UserProfileLocalDatabase();

            await Database.CreateTableAsync<UserProfileLocal>();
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
            // Null when no profile has that ID.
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
            // Each field gets its own random salt, so the two stored strings differ even when the
            // typed values were equal.
            userLocal.Password = HashPassword(userLocal.Password);
            userLocal.ConfirmPassword = HashPassword(userLocal.ConfirmPassword);
            // Any existing row switches the write to InsertOrReplaceAsync, which overwrites a
            // profile with the same key; an empty table gets InsertAsync.
            if (Database.Table<UserProfileLocal>().CountAsync().Result > 0)
            {
                return Database.InsertOrReplaceAsync(userLocal);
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
        public async Task<bool> LoginUserLocalAsync(string username,string pwd)
        {
            // The first profile whose Email equals the username is used; none found means false.
            var usr = await Database.Table<UserProfileLocal>()
                            .Where(u=>u.Email==username)
                            .FirstOrDefaultAsync();
            if (usr == null)
                return false;
            // A stored value "PBKDF2:S:H" splits on colons into the prefix, S and H, and Base64
            // contains no colon, so element 1 is always the salt; the typed password is hashed
            // with that salt and the whole strings are compared.
            if (usr.Password != null && usr.Password.StartsWith(PasswordHashPrefix))
                return usr.Password == HashPassword(pwd, Convert.FromBase64String(usr.Password.Split(':')[1]));

            // A password that an earlier version saved as typed is saved again, hashed, at its
            // first sign-in.
            if (usr.Password != pwd)
                return false;
            // The user was found, so the count is above zero and the save overwrites this same
            // profile with hashed password fields.
            await SaveUserLocalAsync(usr);
            return true;
        }

        /// <summary>
        /// hash a password with the salt given, or with a new random one
        /// </summary>
        private static string HashPassword(string password, byte[] salt = null)
        {
            // Without a salt, Rfc2898DeriveBytes makes a random 16-byte one; Salt returns
            // whichever salt was used, so the string carries what a later check needs, and
            // GetBytes(20) gives the 20-byte hash.
            using (var pbkdf2 = salt == null ? new Rfc2898DeriveBytes(password, 16, PasswordHashIterations) : new Rfc2898DeriveBytes(password, salt, PasswordHashIterations))
                return PasswordHashPrefix + Convert.ToBase64String(pbkdf2.Salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(20));
        }

        /// <summary>
        /// SQLite counts the profiles without loading them.
        /// </summary>
        public Task<int> CountRowsAsync()
        {
            return Database.Table<UserProfileLocal>().CountAsync();
        }
    }
}
