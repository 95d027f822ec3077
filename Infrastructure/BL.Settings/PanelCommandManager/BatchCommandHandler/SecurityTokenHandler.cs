using System;
using System.Security.Cryptography;
using System.Text;
using WeR.Infrastructure.Interfaces.Security;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    /// <summary>
    /// Random identifiers for commands and tokens, and the one-way form passwords are kept in.
    /// </summary>
    public class SecurityTokenHandler : ISecurityTokenHandler
    {
        /// <summary>A cryptographically random integer from <paramref name="minValue"/> up to, not including, <paramref name="maxValue"/>.</summary>
        public int GenerateRandomInteger(int minValue, int maxValue) => RandomNumberGenerator.GetInt32(minValue, maxValue);

        /// <summary>The password's SHA-256 hash, in hexadecimal.</summary>
        public string EncryptPassword(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
    }
}
