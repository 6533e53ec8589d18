/*
 * Tests the forgotten-password flow. A reset code is mailed to a known local user. Typing that
 * code with a matching new password reaches Home and replaces the saved password. Each bad input
 * shows its own error and sends no mail. MailedCode reads the code back from the captured output,
 * so the test relies on the mail text being printed there.
 */
using System.Text.RegularExpressions;
using Garbetec.Models;
using Xunit;

namespace Garbetec.Tests
{
    public class ResetPasswordTests : PhoneTest
    {
        /// <summary>
        /// Regex.Match returns the first match in all output so far. In a test that sends several
        /// mails, this is the code of the earliest one.
        /// </summary>
        private string MailedCode() => Regex.Match(Output.ToString(), @"Your verification code is <strong>(\d{6})</strong>").Groups[1].Value;

        [Fact]
        public void TheMailedCodeSetsANewPassword()
        {
            AddLocalUser("ann@example.com", "secret1");
            // An AUTOINCREMENT key gives ID 1 only in a new table, so a saved code can have another ID.
            using (var database = Database())
                database.InsertOrReplace(new SecurityCode { ID = 2, SecurityCodeStored = "123456" });
            Start();

            string process = Do("tap btnForgotPassword", "type txtEmail ann@example.com", "tap btnSendResetCode");
            Assert.StartsWith("== //LoginPage/ResetPasswordPage/ResetPasswordProcessPage\n", process);
            Assert.Contains("[mail server] mail from noreply@app-identity.example to ann@example.com\n  subject: Brilanex APP Reset Code\n", Output.ToString());

            // The mailed code, with matching new passwords, signs in and opens Home.
            string home = Do("type txtSecurityCode " + MailedCode(), "type txtPassword secret9", "type txtConfirmPassword secret9", "tap btnResetPassword");
            Assert.StartsWith("== //HomePage\n", home);
            using (var database = Database())
                Assert.DoesNotContain("secret9", database.Get<UserProfileLocal>(1).Password);

            Do("tap Sign out");
            // After sign-out the old password is refused and the new one signs in, so the reset
            // changed the credential that login checks.
            Assert.Contains("Username or Password is Incorrect!", Do("type txtUsername ann@example.com", "type txtPassword secret1", "tap btnLogin"));
            Assert.StartsWith("== //HomePage\n", Do("type txtPassword secret9", "tap btnLogin"));
        }

        [Fact]
        public void EachWrongInputShowsItsError()
        {
            AddLocalUser("ann@example.com", "secret1");
            Start();

            Assert.Contains("label lblResult: Email cannot be blank\n", Do("tap btnForgotPassword", "tap btnSendResetCode"));
            Assert.Contains("label lblResult: Input is not email\n", Do("type txtEmail ann", "tap btnSendResetCode"));
            Assert.Contains("label lblResult: The input email doesn't exist in the Brilanex APP system\n", Do("type txtEmail bob@example.com", "tap btnSendResetCode"));
            // None of the three rejected addresses produced a mail.
            Assert.DoesNotContain("[mail server]", Output.ToString());

            Do("type txtEmail ann@example.com", "tap btnSendResetCode");
            string code = MailedCode();
            // Picks a code certain to differ from the mailed one: 000000, unless that was the
            // code, then 111111.
            string wrongCode = Do("type txtSecurityCode " + (code == "000000" ? "111111" : "000000"), "type txtPassword secret9", "type txtConfirmPassword secret9", "tap btnResetPassword");
            Assert.Contains("label lblResult: The security code does not match\n", wrongCode);

            // Only the confirmation is retyped, so txtPassword still holds secret9. The right code
            // is given, so only the password match can fail, and the page stays on
            // ResetPasswordProcessPage.
            string mismatch = Do("type txtSecurityCode " + code, "type txtConfirmPassword secret8", "tap btnResetPassword");
            Assert.StartsWith("== //LoginPage/ResetPasswordPage/ResetPasswordProcessPage\n", mismatch);
            Assert.Contains("label lblResult: Password and Confirm Password do not match\n", mismatch);
        }
    }
}
