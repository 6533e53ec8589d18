/*
 * Emails a fresh six-digit reset code and then stores it locally for later checking. The code
 * comes from GenerateSecurityCode, the HTML message is sent synchronously over SMTP with host,
 * port, SSL and password from Jeeves, and only then is the code written to SecurityCodeDatabase.
 * Send errors propagate as exceptions, so the method never returns false.
 */
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using Garbetec.Utilities;
using System;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Garbetec.IdentityService
{
    /// <summary>
    /// Provide the verification code to reset the password
    /// </summary>
    public static class SendResetCodeToUser
    {
        /// <summary>
        /// send a email with a security code to reset the password
        /// </summary>
        /// <param name="Email">recipient email address</param>
        /// <returns>returns true or false</returns>
        public async static Task<bool> SendResetCodeViaEmail(string Email)
        {
            string resetCode = GenerateSecurityCode.GenerateSecurityCode6Digit();
            MailMessage mailMessage = new MailMessage();
            mailMessage.From = new MailAddress("noreply@app-identity.example", "Brilanex APP Identity System");
            // The address string is parsed by MailAddressCollection.Add, which throws for a
            // malformed address before anything is sent.
            mailMessage.To.Add(Email);
            mailMessage.Subject = "Brilanex APP Reset Code";
            mailMessage.Body = "<p>Thank you for choosing Brilanex APP</p>" +
                        "Your verification code is <strong>" + resetCode + "</strong>." +
                        "</p>" +
                        "<p>Sincerely .</p>" +
                        "<p>app-support.example</p>";
            mailMessage.IsBodyHtml = true;

            // Default credentials are turned off so the NetworkCredential below is the one offered
            // to the server.
            SmtpClient smtp = new SmtpClient();
            smtp.Port = Jeeves.SmtpPort;
            smtp.Host = Jeeves.SmtpHost;
            smtp.EnableSsl = Jeeves.SmtpEnableSsl;
            smtp.UseDefaultCredentials = false;
            smtp.Credentials = new NetworkCredential("noreply@app-identity.example", Jeeves.SmtpPassword);
            // The using blocks dispose the message and the client once Send returns or throws.
            using (mailMessage)
            using (smtp)
                smtp.Send(mailMessage);

            //save in local DB to gain access  after email send successfully
            var database = await SecurityCodeDatabase.Instance;
            Garbetec.Models.SecurityCode securityCode = new Garbetec.Models.SecurityCode();
            // A fixed ID of 1 means that, once a code row exists, SaveSecurityCodeAsync overwrites
            // that row instead of adding another, leaving the latest code in it.
            securityCode.ID = 1;
            securityCode.SecurityCodeStored = resetCode;
            await database.SaveSecurityCodeAsync(securityCode);
            return true;
        }
    }
}
