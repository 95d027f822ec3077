/*
 * Models a care-giver user as a non-resident ADL user whose Role is fixed to CareGiver. It holds a
 * care-giver type and a flag for showing the mobile view on desktop. GetCareGiverType turns a text
 * value into a care-giver type, and ToString appends that type to the base user's text.
 */
using System;
using PostSharp.Patterns.Diagnostics;
using System.Text;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Extenders;

namespace BL.Users.User
{
    [Log]
    public class CareGiverAdlUser : NonResidentAdlUser, ICareGiverAdlUser
    {
        public override AdlUserRolesEnum Role
        {
            get { return AdlUserRolesEnum.CareGiver; }
        }

        private CareGiverType _careGiverType;
        public CareGiverType CareGiverType
        {
            get { return _careGiverType; }
            set
            {
                _careGiverType = value;
            }
        }

        /// <summary>
        /// Gives NoCare for null or empty text and for any text that matches neither check, so it
        /// only ever returns NoCare or OngoingCare. It reads nothing from this instance and does
        /// not set CareGiverType.
        /// </summary>
        public CareGiverType GetCareGiverType(string str)
        {
            try
            {
                if (string.IsNullOrEmpty(str))
                {
                    return CareGiverType.NoCare;
                }
                
                if (str.IsCareGiverType(CareGiverType.NoCare))
                {
                    return CareGiverType.NoCare;
                }
                if (str.IsCareGiverType(CareGiverType.OngoingCare))
                {
                    return CareGiverType.OngoingCare;
                }

                return CareGiverType.NoCare;
            }
            catch (Exception ex)
            {
                // Rethrows the same exception with its stack trace kept, so callers see the
                // original failure.
                throw;
            }            
        }

        

        private bool _mobileViewOnDesktop;
        public bool MobileViewOnDesktop 
        { 
            get { return _mobileViewOnDesktop; }
            set { _mobileViewOnDesktop =value; }
        }

        public override string ToString()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(base.ToString());
                // Adds one line after the base text, for example "CareGiverType:OngoingCare"
                // followed by a line break.
                sb.AppendLine(string.Format("CareGiverType:{0}", CareGiverType));  
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
