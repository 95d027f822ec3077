/*
 * Holds one mobile operator's settings, parsed from panel information, as plain get/set properties
 * that store and return values unchanged, with no validation.
 */
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordMobileOperator : IPanelInformationRecordMobileOperator
    {
        /// <summary>
        /// Backing fields keep their defaults (0 for ints, null for strings) until set, so unset
        /// strings read back as null.
        /// </summary>
        int id;
        int networkCode;
        string apn;
        string user;
        string password;
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public int NetworkCode
        {
            get
            {
                return networkCode;
            }
            set
            {
                networkCode = value;
            }
        }
        public string Apn
        {
            get
            {
                return apn;
            }
            set
            {
                apn = value;
            }
        }
        public string User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                // The password is kept exactly as given, with no masking or encoding.
                password = value;
            }
        }
    }
}
