/*
 * Runs the phone app as its own dotnet process, signs in with the seeded default user, taps a
 * button that ends the app, and checks the captured console output. Each case first writes a
 * changed data file through HomeTests.DataFile, so that sign-in lands on the page holding that
 * button. The process must exit with code zero.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Garbetec.Tests
{
    /// <summary>Buttons that end the app end the phone stand-in's process, so these run it as the start command does.</summary>
    public class ExitTests
    {
        [Theory]
        [InlineData("churches", "GlobalExceptionPage", "label lblResult: Could not access the list of churches.", "btnCloseApp")]
        [InlineData("version", "UpdateSoftwarePage", "button btnExit: Exit", "btnExit")]
        public void TheButtonEndsTheApp(string changed, string page, string shown, string button)
        {
            string dataFile = HomeTests.DataFile(data =>
            {
                // Removing the churches list makes the home load fail onto the error page. A
                // version number of 22 is above the 21 of the unchanged data, so the update page
                // opens instead.
                if (changed == "churches")
                    data.Remove("churches");
                else
                    data["version"]["versionNumber"] = 22;
            });
            var start = new ProcessStartInfo("dotnet", $"\"{typeof(global::Phone.Phone).Assembly.Location}\" --data \"{dataFile}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Points XDG_DATA_HOME at a new empty directory, so the process starts with none of
            // the saved data of earlier runs.
            start.Environment["XDG_DATA_HOME"] = Directory.CreateTempSubdirectory().FullName;
            using (var phone = Process.Start(start))
            {
                // The tap btnLogin and quit after the exit button must never run: the output has
                // to end with the echo of the exit tap itself.
                phone.StandardInput.Write("type txtUsername default.user@example.com\ntype txtPassword password\ntap btnLogin\ntap " + button + "\ntap btnLogin\nquit\n");
                phone.StandardInput.Close();
                // All output is read before WaitForExit. A full output pipe cannot then block the
                // process while the test waits for it.
                string output = phone.StandardOutput.ReadToEnd();
                Assert.True(phone.WaitForExit(60000));

                Assert.Equal(0, phone.ExitCode);
                Assert.Contains("== //HomePage/" + page + "\n", output);
                Assert.Contains(shown + "\n", output);
                Assert.EndsWith("> tap " + button + "\n", output);
            }
        }
    }
}
