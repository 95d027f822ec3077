namespace WeR.Infrastructure.Extenders
{
    /// <summary>
    /// Conversions of text.
    /// </summary>
    public static class StringExtender
    {
        /// <summary>
        /// The text as a number; null when it is no number.
        /// </summary>
        public static int? AsInt(this string value)
        {
            return int.TryParse(value, out var result) ? result : null;
        }
    }
}
