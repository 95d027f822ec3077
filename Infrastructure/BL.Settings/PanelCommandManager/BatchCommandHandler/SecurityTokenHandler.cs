using System;
using WeR.Infrastructure.Interfaces.Security;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class SecurityTokenHandler : ISecurityTokenHandler
    {
        /// <summary>A cryptographically random integer from <paramref name="minValue"/> up to, not including, <paramref name="maxValue"/>.</summary>
        public int GenerateRandomInteger(int minValue, int maxValue) => System.Security.Cryptography.RandomNumberGenerator.GetInt32(minValue, maxValue);
        /// <summary>The password's SHA-256 hash, in hexadecimal: what is kept and compared of a password.</summary>
        public string EncryptPassword(string password) => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(password)));
    }
}
