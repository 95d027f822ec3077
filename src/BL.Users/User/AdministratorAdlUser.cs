/*
 * Models an administrator-style user on top of the non-resident user, adding a read-only flag and
 * a permissions object and reporting the MiProGuarantor role. Both added values are stored as
 * given, with no checks, so IsReadOnly starts false and Permissions starts null until assigned.
 */
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User
{
    public class AdministratorAdlUser : NonResidentAdlUser, IAdministratorAdlUser
    {
        #region Private fields

        private bool _readOnly;
        private IUserPermissionResponse _permissions;

        #endregion

        #region IAdministratorAdlUser members

        /// <summary>
        /// האם המשתמש מורשה לקריאה בלבד
        /// </summary>
        public bool IsReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// הרשאות המשתמש
        /// </summary>
        public IUserPermissionResponse Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        #endregion


        /// <summary>
        /// The role is fixed by the type through this override rather than stored in a field.
        /// </summary>
        public override AdlUserRolesEnum Role => AdlUserRolesEnum.MiProGuarantor;
    }
}
