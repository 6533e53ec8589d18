/*
 * Checks that the first screen after launch is the sign-in page, with empty username and password
 * entries and both buttons. No flyout menu may show before anyone signs in.
 */
using Xunit;

namespace Garbetec.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void TheAppOpensOnTheSignInPage()
        {
            string screen = Start();

            Assert.StartsWith("== //LoginPage\n", screen);
            Assert.Contains("entry txtUsername [Email]: \n", screen);
            Assert.Contains("entry txtPassword [Password]: \n", screen);
            Assert.Contains("button btnLogin: Log in\n", screen);
            Assert.Contains("button btnSignup: Sign up\n", screen);
            Assert.DoesNotContain("flyout:", screen);
        }
    }
}
