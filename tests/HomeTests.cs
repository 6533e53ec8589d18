/*
 * Tests the home page after sign-in: the lists load while the loading popup shows, a newer service
 * version opens the update page, and an unreachable service opens the error page. DataFile gives
 * these tests and ExitTests a changed copy of the service's default data, to start the app with.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;

namespace Garbetec.Tests
{
    public class HomeTests : PhoneTest
    {
        /// <summary>A copy of the service stand-in's data file, changed.</summary>
        internal static string DataFile(System.Action<JObject> change)
        {
            // The default file stays untouched. Each call parses it, applies the change in memory
            // and writes a new temporary file. The returned path goes to Start or to the --data
            // argument.
            var data = JObject.Parse(File.ReadAllText(CandleService.DefaultDataFile));
            change(data);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToString());
            return file;
        }

        [Fact]
        public void HomeLoadsTheListsWhileTheLoadingPopupShows()
        {
            string home = SignIn();

            Assert.StartsWith("== //HomePage\n", home);
            Assert.Contains("button btnLocationDonate: Ask Brilanex to light a candle\n", home);
            Assert.Contains("toolbar: Profile\nflyout: label: Brilanex APP || Home | Profile | Sign out\n", home);
            Assert.Contains("[popup open] LoadingPage activity indicator progIndicator running\n[popup closed] LoadingPage\n== //HomePage\n", Output.ToString());
            // These counts and version 21 come from the unchanged default data. That is why a
            // version of 22 counts as newer elsewhere.
            Assert.Equal((5, 5, 2, 21), (App.listChurches.Count, App.listProvinceStates.Count, App.listCountries.Count, App.softwareVersionOnServer.versionNumber));
            Assert.Equal("Ann Lee", App.currentUsername);
        }

        [Fact]
        public void ANewerVersionOnTheServiceOpensTheUpdatePage()
        {
            AddLocalUser("ann@example.com", "secret1");
            Start(DataFile(data => data["version"]["versionNumber"] = 22));

            // Ann signs in as a local user, and the version check then routes to
            // UpdateSoftwarePage instead of Home.
            string update = Do("type txtUsername ann@example.com", "type txtPassword secret1", "tap btnLogin");
            Assert.StartsWith("== //HomePage/UpdateSoftwarePage\n", update);
            Assert.Contains("button btnUpdate: Update\nbutton btnExit: Exit\n", update);

            Do("tap btnUpdate");
            Assert.Contains("[app store] open the store page of ", Output.ToString());
        }

        [Fact]
        public void AFailedLoadOpensTheErrorPage()
        {
            AddLocalUser("ann@example.com", "secret1");
            Start();
            // Disposing Services after Start leaves the app running but the service unreachable.
            // The list load during sign-in then fails with a refused connection, which the error
            // page reports.
            Services.Dispose();

            string error = Do("type txtUsername ann@example.com", "type txtPassword secret1", "tap btnLogin");

            Assert.StartsWith("== //HomePage/GlobalExceptionPage\nlabel: Something went wrong\nlabel: Details below\nlabel lblResult: Connection refused", error);
            Assert.Contains("button btnCloseApp: Close app\n", error);
        }
    }
}
