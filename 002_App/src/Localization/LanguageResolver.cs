/*
 * Picks a language code when a LanguageResolver is constructed and stores it in the static
 * LanguageName. Every instance shares that field, and GetLanguageName returns it. The number comes
 * from the INI setting, or from the counter when that setting is zero.
 */
namespace Localization
{
    internal class LanguageResolver
    {
        internal static string LanguageName = "";

        private Counters2.ICounter counter;

        internal LanguageResolver(Counters2.ICounter source)
        {
            this.counter = null;
            this.counter = source;
            // A zero from ReadCommonConfig, which is also what a missing key yields, falls back to
            // counter.GetCount().
            int num = (int)IniSettings.IniReader.ReadCommonConfig();
            bool flag = num == 0;
            if (flag)
            {
                num = this.counter.GetCount();
            }
            // A value that is not listed leaves LanguageName unchanged, so it keeps "" or whatever
            // an earlier instance set.
            switch (num)
            {
                case 1031:
                    LanguageResolver.LanguageName = "de";
                    break;
                case 1033:
                    LanguageResolver.LanguageName = "en";
                    break;
                case 1041:
                    LanguageResolver.LanguageName = Localization2.ResourceLookup.GetString(2588);
                    break;
                case 1036:
                    LanguageResolver.LanguageName = "fr";
                    break;
                case 2052:
                    LanguageResolver.LanguageName = Localization2.ResourceLookup.GetString(2604);
                    break;
                case 1028:
                    LanguageResolver.LanguageName = Localization2.ResourceLookup.GetString(2618);
                    break;
                case 1049:
                    LanguageResolver.LanguageName = "ru";
                    break;
            }
        }

        internal string GetLanguageName()
        {
            return LanguageResolver.LanguageName;
        }
    }
}
