using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using Newtonsoft.Json;
using Phone;
using Services;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garbetec.Tests
{
    /// <summary>
    /// Starts the service stand-ins and the app on the phone stand-in, as the start command does,
    /// with no local user, favourite church or saved properties, in a data folder of the tests'
    /// own, and keeps what the phone and the stand-ins print.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        protected readonly StringWriter Output = new StringWriter();
        protected LocalServices Services;
        protected global::Phone.Phone Phone;

        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "garbetec-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        protected PhoneTest()
        {
            using (var database = Database())
            {
                database.DeleteAll<UserProfileLocal>();
                database.DeleteAll<ChurchLocal>();
                database.DeleteAll<SecurityCode>();
                // The app saves its rows with ID 1, which an AUTOINCREMENT key only gives in new tables.
                database.Execute("DELETE FROM sqlite_sequence");
            }
            File.Delete(PropertiesStore.FilePath);
            Billing.ApprovePayments = false;
            Console.SetOut(Output);
        }

        protected static SQLiteConnection Database()
        {
            var database = new SQLiteConnection(Constants.DatabasePath);
            database.CreateTable<UserProfileLocal>();
            database.CreateTable<ChurchLocal>();
            database.CreateTable<SecurityCode>();
            return database;
        }

        /// <summary>A local user whose password an earlier version saved as typed.</summary>
        protected static void AddLocalUser(string email, string password)
        {
            using (var database = Database())
                database.Insert(new UserProfileLocal { ID = 1, FirstName = "Ann", LastName = "Lee", Email = email, Password = password, ConfirmPassword = password });
        }

        protected static string SavedProperty(string key) =>
            JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(PropertiesStore.FilePath))[key]?.ToString();

        /// <summary>Starts the stand-ins (with another data file if given) and the app.</summary>
        protected string Start(string dataFile = null)
        {
            Services = new LocalServices(dataFile ?? CandleService.DefaultDataFile);
            Phone = new global::Phone.Phone();
            return Phone.Screen;
        }

        /// <summary>Signs the local user ann@example.com in and returns the page that opens.</summary>
        protected string SignIn()
        {
            AddLocalUser("ann@example.com", "secret1");
            Start();
            return Do("type txtUsername ann@example.com", "type txtPassword secret1", "tap btnLogin");
        }

        protected string Do(params string[] lines)
        {
            foreach (string line in lines)
                Phone.Do(line);
            return Phone.Screen;
        }

        public virtual void Dispose()
        {
            Phone?.Dispose();
            Services?.Dispose();
            Console.SetOut(console);
        }
    }
}
