using System;
using System.IO;
using BepInEx;
using TelsaTo;
using Xunit;

/// <summary>
/// Harmony patches are process-wide, so the plug-in starts once for the whole run, as the example
/// starts it.
/// </summary>
public sealed class PluginFixture
{
    public readonly Launch Plugin;

    public PluginFixture()
    {
        Plugin = Host.Start();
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
