using System.Globalization;

namespace Extensions {
    /// <summary>
    /// Formats the token amounts that the texts show.
    /// </summary>
    public static class NumberExtensions {
        public static string ToCommaNumberString(this int number) {
            // Invariant, so the separator is a comma whatever the player's culture.
            return number.ToString("#,0", CultureInfo.InvariantCulture);
        }
    }
}
