using System.Linq;
using System.Text.RegularExpressions;
using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.Infrastructure.Utilities.PhoneNumber
{
    /// <summary>
    /// Reading and checking mobile phone numbers.
    /// </summary>
    public static class PhoneValidation
    {
        private static readonly Regex E164 = new Regex(@"^\+[1-9]\d{6,14}$");

        /// <summary>
        /// The number as entered, without spaces, dashes, dots and brackets; "00" before the country code read as "+".
        /// </summary>
        public static MobilePhoneNumberDto CreateMobilePhoneNumberDtoFromString(string phone)
        {
            var digits = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
            var international = (phone ?? string.Empty).TrimStart().StartsWith("+") || digits.StartsWith("00");
            var number = international ? "+" + digits.TrimStart('0') : digits;
            return new MobilePhoneNumberDto
            {
                CountryCode = string.Empty,
                PhoneNumber = number,
                NationalNumber = international ? string.Empty : digits,
                E164FormatNumber = international ? number : string.Empty
            };
        }

        /// <summary>
        /// The number's digits as read by CreateMobilePhoneNumberDtoFromString: a national number as it is, an international one without its "+".
        /// </summary>
        public static string GetPhoneNumberInNationalFormat(string phone)
        {
            var mobilePhoneNumber = CreateMobilePhoneNumberDtoFromString(phone);
            return string.IsNullOrEmpty(mobilePhoneNumber.NationalNumber) ? mobilePhoneNumber.PhoneNumber.TrimStart('+') : mobilePhoneNumber.NationalNumber;
        }

        /// <summary>
        /// Whether the number has a valid E.164 form: "+", a country code not starting with 0, 7 to 15 digits in all.
        /// </summary>
        public static bool IsValidNumber(MobilePhoneNumberDto mobilePhoneNumber)
        {
            return mobilePhoneNumber != null && mobilePhoneNumber.E164FormatNumber != null && E164.IsMatch(mobilePhoneNumber.E164FormatNumber);
        }
    }
}
