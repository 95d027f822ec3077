using System.Linq;
using PhoneNumbers;
using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.Infrastructure.Utilities.PhoneNumber
{
    /// <summary>
    /// Reading and checking mobile phone numbers, through Google's phone-number library (libphonenumber).
    /// </summary>
    public static class PhoneValidation
    {
        private static readonly PhoneNumberUtil Util = PhoneNumberUtil.GetInstance();

        /// <summary>
        /// The number as entered, without spaces, dashes, dots and brackets; "00" before the country code read as "+".
        /// An international number is read by the library: its country code ("+49"), its national number (PhoneNumber too, so
        /// that the two make the number to dial) and its E.164 form; a national one has its digits only.
        /// </summary>
        public static MobilePhoneNumberDto CreateMobilePhoneNumberDtoFromString(string phone)
        {
            var digits = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
            var international = (phone ?? string.Empty).TrimStart().StartsWith("+") || digits.StartsWith("00");
            var number = international ? "+" + digits.TrimStart('0') : digits;
            if (international && TryParse(number, out var parsed))
            {
                var national = Util.GetNationalSignificantNumber(parsed);
                return new MobilePhoneNumberDto
                {
                    CountryCode = "+" + parsed.CountryCode,
                    PhoneNumber = national,
                    NationalNumber = national,
                    E164FormatNumber = Util.Format(parsed, PhoneNumberFormat.E164)
                };
            }
            return new MobilePhoneNumberDto
            {
                CountryCode = string.Empty,
                PhoneNumber = number,
                NationalNumber = international ? string.Empty : digits,
                E164FormatNumber = international ? number : string.Empty
            };
        }

        /// <summary>
        /// The number's national number as read by CreateMobilePhoneNumberDtoFromString (a national number as it is); an
        /// international number the library can't read, without its "+".
        /// </summary>
        public static string GetPhoneNumberInNationalFormat(string phone)
        {
            var mobilePhoneNumber = CreateMobilePhoneNumberDtoFromString(phone);
            return string.IsNullOrEmpty(mobilePhoneNumber.NationalNumber) ? mobilePhoneNumber.PhoneNumber.TrimStart('+') : mobilePhoneNumber.NationalNumber;
        }

        /// <summary>
        /// Whether the number's E.164 form is a valid number of its country.
        /// </summary>
        public static bool IsValidNumber(MobilePhoneNumberDto mobilePhoneNumber)
        {
            return mobilePhoneNumber != null && !string.IsNullOrEmpty(mobilePhoneNumber.E164FormatNumber) &&
                   TryParse(mobilePhoneNumber.E164FormatNumber, out var parsed) && Util.IsValidNumber(parsed);
        }

        private static bool TryParse(string number, out PhoneNumbers.PhoneNumber parsed)
        {
            try
            {
                parsed = Util.Parse(number, null);
                return true;
            }
            catch (NumberParseException)
            {
                parsed = null;
                return false;
            }
        }
    }
}
