using System.Text.RegularExpressions;

namespace MESUtils
{
    public static class RegExprUtils
    {
        public static bool IsMatch(string pattern, string input)
        {
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// Value of the group "name" of the first match, or "" when nothing matches.
        /// </summary>
        public static string MatchNameGroup(string pattern, string input)
        {
            Match match = Regex.Match(input, pattern);
            return match.Success ? match.Groups["name"].Value : "";
        }
    }
}
