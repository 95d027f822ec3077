using System;
using WeR.Infrastructure.Interfaces.Security;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class SecurityTokenHandler : ISecurityTokenHandler
    {
        public int GenerateRandomInteger(int minValue, int maxValue) => throw new NotImplementedException();
        public string EncryptPassword(string password) => throw new NotImplementedException();
    }
}
