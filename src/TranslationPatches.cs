/*
 * Feeds the mod's own text entries into the game's Localization. GetTranslations picks a
 * dictionary for a language with English as the fallback. AddTranslations writes each entry as a
 * word into a given Localization or the global instance. The startup GUI postfix uses the
 * currently selected language, while the SetupLanguage and LoadCSV prefixes run first among
 * patches and add entries for the language passed in before the original method runs.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TelsaTo
{
    [HarmonyPatch]
    internal static class TranslationPatches
    {
        private static Dictionary<string, string> GetTranslations(string language)
        {
            // English is loaded up front so it stays the fallback; the comparison ignores case, so
            // "english" skips the second lookup.
            Dictionary<string, string> chosenTranslation = BrivovelTranslator.getLanguage("English");

            if (!string.Equals(language, "English", System.StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, string> requestedTranslation = BrivovelTranslator.getLanguage(language);

                if (requestedTranslation != null)
                    chosenTranslation = requestedTranslation;
                else
                    Debug.Log("TelsaTo: Did not find translation file for '" + language + "', loading English");
            }

            return chosenTranslation;
        }

        /// <summary>
        /// An explicit instance wins over Localization.instance; the prefixes pass the instance
        /// being set up so entries land there rather than in the global one.
        /// </summary>
        private static void AddTranslations(Dictionary<string, string> translations, Localization localizationInstance = null)
        {
            if (translations == null)
            {
                Debug.LogWarning("TelsaTo: No translation file found!");
                return;
            }

            if (localizationInstance != null)
            {
                foreach (var translation in translations)
                    localizationInstance.AddWord(translation.Key, translation.Value);

                return;
            }

            if (Localization.instance != null)
            {
                foreach (var translation in translations)
                    Localization.instance.AddWord(translation.Key, translation.Value);
            }
        }

        [HarmonyPatch(typeof(FejdStartup), "SetupGui")]
        class FejdStartup_SetupGUI
        {
            static void Postfix()
            {
                if (Localization.instance == null)
                {
                    return;
                }

                string language = Localization.instance.GetSelectedLanguage();
                Dictionary<string, string> translationToUse = GetTranslations(language);
                AddTranslations(translationToUse, Localization.instance);
            }
        }

        [HarmonyPatch(typeof(Localization), "SetupLanguage")]
        [HarmonyPriority(Priority.First)]
        class Translation_SetupLanguage
        {
            static void Prefix(Localization __instance, string language)
            {
                Dictionary<string, string> translationToUse = GetTranslations(language);
                // A null dictionary here only logs a warning and leaves the language setup itself
                // to run as usual.
                AddTranslations(translationToUse, __instance);
            }
        }

        [HarmonyPatch(typeof(Localization), "LoadCSV")]
        [HarmonyPriority(Priority.First)]
        class Translation_LoadCSV
        {
            static void Prefix(Localization __instance, string language)
            {
                Dictionary<string, string> translationToUse = GetTranslations(language);
                AddTranslations(translationToUse, __instance);
            }
        }
    }
}
