using System;
using System.IO;
using BepInEx;
using TelsaTo;
using UnityEngine;
using Xunit;

/// <summary>
/// Harmony patches are process-wide, so the plug-in starts once for the whole run, as the example
/// starts it: repo config, English, a loaded and awake ObjectDB, a hud.
/// </summary>
public sealed class PluginFixture
{
    public readonly Launch Plugin;

    public PluginFixture()
    {
        Paths.ConfigPath = Host.RepoConfigPath();
        Plugin = Host.LoadPlugin();
        Localization.instance.SetupLanguage("English");
        Host.BuildObjectDB().Awake();
        Hud.instance = new GameObject("Hud").AddComponent<Hud>();
    }

    /// <summary>
    /// Takes the plug-in down and starts it again, loading translations from the given folder.
    /// </summary>
    public void Restart(string configPath)
    {
        Host.Send(Plugin, "OnDestroy");
        Paths.ConfigPath = configPath;
        Host.Send(Plugin, "Awake");
        Paths.ConfigPath = Host.RepoConfigPath();
    }

    public static string CaptureLog(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}

[CollectionDefinition("Plugin")]
public sealed class PluginCollection : ICollectionFixture<PluginFixture>
{
}
