/*
 * Makes a six-digit code from four cryptographically random bytes for the reset email.
 */
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using System;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;

namespace Garbetec.IdentityService
{
    public static class GenerateSecurityCode
    {
        /// <summary>
        /// Generates a 6 digit random secure
        /// </summary>
        /// <returns>returns a 6 number integer as a string</returns>
        public static string GenerateSecurityCode6Digit()
        {
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(randomBytes);
            }
            // The uint is reduced to 0 through 999999 and printed with leading zeros, so a value
            // of 42 becomes "000042" and the result is always six characters.
            uint value = BitConverter.ToUInt32(randomBytes, 0) % 1000000;
            return value.ToString("000000");
        }
    }
}
