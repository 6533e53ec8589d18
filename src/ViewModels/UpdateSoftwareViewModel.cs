/*
 * Backs the update screen with two commands: one opens the app's store page through the
 * LatestVersion plugin, the other ends the process.
 */
using System;
using Plugin.LatestVersion;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class UpdateSoftwareViewModel : BaseViewModel
    {
        public Command BtnCloseApp { get; }
        public Command BtnUpdateVersion { get; }

        public UpdateSoftwareViewModel()
        {
            BtnCloseApp = new Command(CloseApp);
            BtnUpdateVersion = new Command(UpdateVersion);
        }

        private async void UpdateVersion(object obj)
        {            
            await CrossLatestVersion.Current.OpenAppInStore();
        }

        private void CloseApp(object obj)
        {
            // Exit code 0 ends the process at once, without further navigation.
            System.Environment.Exit(0);
        }
    }
}
