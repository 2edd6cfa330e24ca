/*
 * Holds loaded translations keyed by language name, each mapping a text key to its translated
 * string; getLanguage returns null for an empty or unknown language.
 */
using System.Collections.Generic;

namespace TelsaTo
{
    public class BrivovelTranslator
    {
        public static Dictionary<string, Dictionary<string, string>> translations = new Dictionary<string, Dictionary<string, string>>();

        public static Dictionary<string, string> getLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;

            Dictionary<string, string> raw;
            if (translations.TryGetValue(language, out raw))
            {
                return raw;
            }
            return null;
        }
    }
}
