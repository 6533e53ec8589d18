/*
 * Tests signing in and out. The seeded default user reaches Home, and wrong or missing input shows
 * its errors. The Profile page shows the signed-in user and leads back to Home. Both logout routes
 * save Logged as False. Passwords read back from the database must never hold the typed text.
 */
using Garbetec.Models;
using Xunit;

namespace Garbetec.Tests
{
    public class SignInTests : PhoneTest
    {
        [Fact]
        public void TheSeededDefaultUserSignsInAndOpensHome()
        {
            Start();

            string screen = Do("type txtUsername default.user@example.com", "type txtPassword password", "tap btnLogin");

            Assert.StartsWith("== //HomePage\n", screen);
            // Sign-in leaves the Logged property saved as True, and both logout routes below set
            // it back to False.
            Assert.Equal("True", SavedProperty("Logged"));
            using (var database = Database())
                Assert.DoesNotContain("password", database.Get<UserProfileLocal>(1).Password);
        }

        [Fact]
        public void EachWrongInputShowsItsError()
        {
            AddLocalUser("ann@example.com", "secret1");
            Start();

            string blank = Do("tap btnLogin");
            Assert.Contains("label lblUsername: The username cannot be blank\n", blank);
            Assert.Contains("label lblPassword: Password cannot be blank\n", blank);

            string notEmail = Do("type txtUsername ann", "type txtPassword secret1", "tap btnLogin");
            Assert.Contains("label lblUsername: The Username must be an email address\n", notEmail);
            // Once a password is typed, the blank-password label from the previous attempt must be
            // gone, even though the username is still invalid.
            Assert.DoesNotContain("lblPassword", notEmail);

            string wrong = Do("type txtUsername ann@example.com", "type txtPassword secret2", "tap btnLogin");
            // A well-formed email with the wrong password stays on LoginPage and reports one
            // combined result message, not a label per field.
            Assert.StartsWith("== //LoginPage\n", wrong);
            Assert.Contains("label lblResult: Username or Password is Incorrect!\n", wrong);
        }

        [Fact]
        public void ProfileShowsTheUserAndLogoutReturnsToSignIn()
        {
            // The account signed in here is Ann Lee with secret1, as the database check and the
            // later login show.
            SignIn();
            using (var database = Database())
                Assert.DoesNotContain("secret1", database.Get<UserProfileLocal>(1).Password);

            string profile = Do("tap Profile");
            Assert.StartsWith("== //HomePage/ProfilePage\n", profile);
            Assert.Contains("label: Ann Lee\nlabel: Email\nlabel: ann@example.com\nlabel: Favourite church\nbutton", profile);
            // btnLightNewCandle returns to Home from the ProfilePage pushed over Home.
            Assert.StartsWith("== //HomePage\n", Do("tap btnLightNewCandle"));

            // The flyout's Profile item, from a page pushed over Home.
            Assert.StartsWith("== //ProfilePage\n", Do("tap btnLocationDonate", "tap Profile"));
            // It also returns to Home from the top-level ProfilePage reached through the flyout.
            Assert.StartsWith("== //HomePage\n", Do("tap btnLightNewCandle"));

            // Logout from Profile returns to sign-in, and the same account can sign in again
            // straight away.
            string signIn = Do("tap Profile", "tap btnLogout");
            Assert.StartsWith("== //LoginPage\n", signIn);
            Assert.Equal("False", SavedProperty("Logged"));
            Assert.StartsWith("== //HomePage\n", Do("type txtUsername ann@example.com", "type txtPassword secret1", "tap btnLogin"));
        }

        [Fact]
        public void TheSignOutMenuItemReturnsToSignIn()
        {
            Start();
            Do("tap btnSignup", "type txtFirstName Ann", "type txtLastName Lee", "type txtEmail ann@example.com",
               "type txtPassword secret1", "type txtConfirmPassword secret1");
            // Signing up also signs the new user in, so the flyout with Sign out shows without a
            // separate login.
            string home = Do("tap btnSignUp");
            Assert.Contains("flyout: label: Brilanex APP || Home | Profile | Sign out\n", home);

            string signIn = Do("tap Sign out");

            Assert.StartsWith("== //LoginPage\n", signIn);
            Assert.Equal("False", SavedProperty("Logged"));
        }
    }
}
