using System.Text.RegularExpressions;

namespace HurtowniaProvider
{
    public static class HurtowniaHelpers
    {
        /// <summary>
        /// The text with no characters that XML cannot hold, each run of white space (new lines,
        /// tabs) made one space, trimmed.
        /// </summary>
        public static string OczyscTekst(string tekst)
        {
            tekst = Regex.Replace(tekst, @"[\x00-\x08\x0B\x0C\x0E-\x1F\uFFFE\uFFFF]", "");
            return Regex.Replace(tekst, @"\s+", " ").Trim();
        }
    }
}
