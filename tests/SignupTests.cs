/*
 * Tests the sign-up page. A valid form saves the new local user, without the password as typed,
 * sets Logged and opens Home. Blank, malformed or already registered input keeps the page open
 * with its errors. LoginPage's btnSignup opens the page, and the page's own btnSignUp submits it.
 */
using Garbetec.Models;
using Xunit;

namespace Garbetec.Tests
{
    public class SignupTests : PhoneTest
    {
        /// <summary>
        /// Fills all five fields and submits. First and last name are always Ann and Lee, so only
        /// the email and passwords vary.
        /// </summary>
        private string SignUp(string email, string password, string confirmPassword) =>
            Do("type txtFirstName Ann", "type txtLastName Lee", "type txtEmail " + email,
               "type txtPassword " + password, "type txtConfirmPassword " + confirmPassword, "tap btnSignUp");

        [Fact]
        public void SigningUpSavesTheLocalUserAndOpensHome()
        {
            // An AUTOINCREMENT key gives ID 1 only in a new table, so a saved user can have another ID.
            using (var database = Database())
                database.InsertOrReplace(new UserProfileLocal { ID = 2, FirstName = "Bob", LastName = "Roy", Email = "bob@example.com", Password = "secret2", ConfirmPassword = "secret2" });
            Start();
            Assert.StartsWith("== //LoginPage/Signup\n", Do("tap btnSignup"));

            string home = SignUp("ann@example.com", "secret1", "secret1");

            Assert.StartsWith("== //HomePage\n", home);
            Assert.Equal("True", SavedProperty("Logged"));
            using (var database = Database())
            {
                var user = database.Get<UserProfileLocal>(1);
                Assert.Equal(("Ann", "Lee", "ann@example.com"), (user.FirstName, user.LastName, user.Email));
                // Concatenating both stored fields checks, in one assert, that neither holds the
                // plain password.
                Assert.DoesNotContain("secret1", user.Password + user.ConfirmPassword);
            }
            // Signing out and back in with secret1 must reach Home, even though neither stored
            // field holds secret1.
            Assert.StartsWith("== //HomePage\n", Do("tap Sign out", "type txtUsername ann@example.com", "type txtPassword secret1", "tap btnLogin"));
        }

        [Fact]
        public void EachWrongInputShowsItsError()
        {
            AddLocalUser("ann@example.com", "secret1");
            Start();

            string blank = Do("tap btnSignup", "tap btnSignUp");
            Assert.Contains("label lblFirstName: First Name cannot be blank\n", blank);
            Assert.Contains("label lblLastName: Last Name cannot be blank\n", blank);
            Assert.Contains("label lblEmail: Email cannot be blank\n", blank);
            Assert.Contains("label lblPassword: Password cannot be blank\n", blank);
            Assert.Contains("label lblConfirmPassword: You must confirm the password\n", blank);

            string wrong = SignUp("ann", "secret1", "secret2");
            Assert.Contains("label lblEmail: Input is not email\n", wrong);
            // A bad email and mismatched passwords show both errors at once. The filled first name
            // clears its blank label.
            Assert.Contains("label lblResult: Password and Confirm Password do not match\n", wrong);
            Assert.DoesNotContain("lblFirstName", wrong);

            string existing = SignUp("ann@example.com", "secret3", "secret3");
            Assert.StartsWith("== //LoginPage/Signup\n", existing);
            // An email already held by a local user is refused, and the page stays open.
            Assert.Contains("label lblResult: This user already existed please sign up with another email or press Reset Account!\n", existing);

            // Both back and the page's btnLogin lead to LoginPage.
            Assert.StartsWith("== //LoginPage\n", Do("back"));
            Assert.StartsWith("== //LoginPage\n", Do("tap btnSignup", "tap btnLogin"));
        }
    }
}
