// Stand-in for Xam.Plugin.LatestVersion, which the package registry here does not serve. There is no
// app store on this machine: the request to open the app's store page is shown on the output.
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Plugin.LatestVersion
{
    public class CrossLatestVersion
    {
        public static CrossLatestVersion Current { get; } = new CrossLatestVersion();

        public Task OpenAppInStore()
        {
            Console.WriteLine("[app store] open the store page of " + Assembly.GetEntryAssembly()?.GetName().Name);
            return Task.CompletedTask;
        }
    }
}
