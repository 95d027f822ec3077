/*
 * Holds a read-only permission flag that Newtonsoft.Json leaves out when serializing.
 */
using WeR.Infrastructure.Interfaces.Users;
using Newtonsoft.Json;

namespace BL.Users.User
{
    public class UserPermissionResponse :IUserPermissionResponse
    {
        private bool _isReadOnly;
        [JsonIgnore]
        public bool IsReadOnly 
        { 
            get => _isReadOnly; 
            set => _isReadOnly = value; 
        }
    }
}
