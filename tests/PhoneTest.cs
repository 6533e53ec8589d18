using System;
using System.IO;
using System.Runtime.CompilerServices;
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garbetec.Tests
{
    /// <summary>
    /// Starts the app on the phone stand-in with no local user and no saved properties, in a data
    /// folder of the tests' own, and keeps what the phone and its stand-ins print.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        protected readonly StringWriter Output = new StringWriter();
        protected readonly global::Phone.Phone Phone;

        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "garbetec-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        protected PhoneTest()
        {
            using (var database = new SQLiteConnection(Constants.DatabasePath))
            {
                database.CreateTable<UserProfileLocal>();
                database.CreateTable<ChurchLocal>();
                database.CreateTable<SecurityCode>();
                database.DeleteAll<UserProfileLocal>();
                database.DeleteAll<ChurchLocal>();
                database.DeleteAll<SecurityCode>();
            }
            File.Delete(global::Phone.PropertiesStore.FilePath);
            Console.SetOut(Output);
            Phone = new global::Phone.Phone();
        }

        protected string Do(params string[] lines)
        {
            foreach (string line in lines)
                Phone.Do(line);
            return Phone.Screen;
        }

        public virtual void Dispose()
        {
            Phone.Dispose();
            Console.SetOut(console);
        }
    }
}
