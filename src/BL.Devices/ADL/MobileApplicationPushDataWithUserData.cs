/*
 * Extends the mobile push payload with the user and vendor it concerns, and adds both to the base
 * text form.
 */
using System.Text;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.ServicePackages;

namespace BL.Devices.ADL
{
    public class MobileApplicationPushDataWithUserData : MobileApplicationPushData,
        IMobileApplicationPushDataWithUserData
    {
        private IBaseAdlUser _user;
        private IVendor _vendor;

        public IBaseAdlUser User
        {
            get => _user;
            set => _user = value;
        }

        public IVendor Vendor
        {
            get => _vendor;
            set => _vendor = value;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // The base text is appended without a separator. "User:" starts on a new line only if
            // that text already ends with one.
            sb.Append(base.ToString());
            // A null User or Vendor prints nothing after its colon.
            sb.AppendLine($"User:{User}");
            sb.AppendLine($"Vendor:{Vendor}");
            return sb.ToString();
        }
    }
}
