/*
 * Abstract base for users that hold their own password, password-expiry state and home phone, all
 * kept as plain read-write values. Its constructor puts a new user in the Ok expiry state, and
 * subclasses such as AdministratorAdlUser supply the role.
 */
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User
{
    public abstract class NonResidentAdlUser : BaseAdlUser, INonResidentAdlUser
    {
        #region Private fields

        /// <summary>
        /// Starts null and is stored exactly as assigned, with no check on its content.
        /// </summary>
        private string _password = null;
        private UserPasswordExpiredStateEnum _passwordExpiredState;
        private string _homePhone;

        #endregion

        /// <summary>
        /// C'tor
        /// </summary>
        protected NonResidentAdlUser()
            : base()
        {
            // Runs after the base constructor, so every derived user begins in the Ok state until
            // a caller changes it.
            PasswordExpiredState = UserPasswordExpiredStateEnum.Ok;

        }


        #region IUser Members

        /// <summary>
        /// סיסמה נוכחית
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }


        /// <summary>
        /// סטטוס סיסמא - OK, Warning או expired
        /// </summary>
        public UserPasswordExpiredStateEnum PasswordExpiredState
        {
            get { return _passwordExpiredState; }
            set { _passwordExpiredState = value; }
        }

        /// <summary>
        /// telbeyt
        /// </summary>
        public string HomePhone
        {
            // Kept as free text, with no format check on get or set.
            get { return _homePhone; }
            set { _homePhone = value; }
        }
        #endregion
    }
}
