namespace WeR.Infrastructure.Interfaces.Security
{
    /// <summary>
    /// Tokens, random numbers and password hashes.
    /// </summary>
    public interface ISecurityTokenHandler
    {
        int GenerateRandomInteger(int minValue, int maxValue);
        string EncryptPassword(string password);
    }
}
