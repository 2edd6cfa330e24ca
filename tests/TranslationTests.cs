/*
 * Checks that translation files in the config folder are added to the game's Localization, with
 * English words for the mod when the selected language has no file. It writes a broken file and a
 * valid one to a unique temporary folder, restarts the plug-in on it, then works on a fresh
 * Localization that is swapped back afterwards.
 */
using System;
using System.IO;
using Xunit;

[Collection("Plugin")]
public sealed class TranslationTests
{
    private readonly PluginFixture _fixture;

    public TranslationTests(PluginFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void TheSelectedLanguagesWordsAreAddedWithEnglishAsFallback()
    {
        // A Guid in the folder name keeps runs apart; the folder is deleted in the finally block.
        string config = Path.Combine(Path.GetTempPath(), "telsato-" + Guid.NewGuid().ToString("N"));
        string folder = Path.Combine(config, "TelsaTo-translation");
        Directory.CreateDirectory(folder);
        // This file is cut off in the middle of an object, so parsing fails and the log names its
        // full path.
        File.WriteAllText(Path.Combine(folder, "Broken.json"), "{ \"tag_SE_AdrenalineSurge_name_bal\": ");
        File.WriteAllText(Path.Combine(folder, "Klingon.json"), "{ \"tag_SE_AdrenalineSurge_name_bal\": \"QeH\" }");
        string log = PluginFixture.CaptureLog(() => _fixture.Restart(config));
        Assert.Contains("Loading FAILED file: " + Path.Combine(folder, "Broken.json"), log);

        Localization previous = Localization.instance;
        // Localization.instance is global, so the test works on a new one and restores the
        // previous one.
        Localization.instance = new Localization();
        try
        {
            Localization.instance.SetupLanguage("Klingon");
            Assert.Equal("QeH", Localization.instance.Localize("$tag_SE_AdrenalineSurge_name_bal"));

            // Swedish has no file: the game's table loads with English words for the mod.
            Localization.instance.LoadCSV("Key,Swedish\ngreeting,hej", "Swedish");
            Assert.Equal("hej Adrenaline Surge", Localization.instance.Localize("$greeting $tag_SE_AdrenalineSurge_name_bal"));

            // The main menu adds the words of the selected language again.
            new FejdStartup().SetupGui();
            Assert.Equal("QeH", Localization.instance.Localize("$tag_SE_AdrenalineSurge_name_bal"));
        }
        finally
        {
            Localization.instance = previous;
            Directory.Delete(config, true);
        }
    }
}
