/*
 * Checks the plug-in's lifetime and shared setup: Awake and OnDestroy switching the game patches
 * on and off, the verbose debug switch, and the one-time registration of status effects into each
 * loaded ObjectDB. The tests share the collection's PluginFixture and leave it running and patched
 * when they finish.
 */
using System.Linq;
using TelsaTo;
using Xunit;

[Collection("Plugin")]
public sealed class PluginTests
{
    private readonly PluginFixture _fixture;

    public PluginTests(PluginFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void AwakePatchesTheGameAndOnDestroyUnpatchesIt()
    {
        Player player = Host.MakeLocalPlayer();
        // With the patches on, the max bar is 100; after OnDestroy it reads 0.
        Assert.Equal(100f, player.GetMaxAdrenaline());

        Host.Send(_fixture.Plugin, "OnDestroy");
        Assert.Equal(0f, player.GetMaxAdrenaline());

        // A translation load that throws is contained, and the patches still go on.
        string log = PluginFixture.CaptureLog(() => _fixture.Restart(null));
        // A null config path makes the translation load throw; both log lines and a max of 100
        // show that Awake went on past it.
        Assert.Contains("translation loading failed", log);
        Assert.Contains("TelsaTo: loaded", log);
        Assert.Equal(100f, player.GetMaxAdrenaline());
    }

    [Fact]
    public void VerboseLinesShowOnlyWhenEnabled()
    {
        try
        {
            // Log writes nothing while Enabled is false, whereas Warning writes regardless.
            Assert.Equal("", PluginFixture.CaptureLog(() => BattleFlowDebug.Log("detail")));
            Assert.Contains("TelsaTo: careful", PluginFixture.CaptureLog(() => BattleFlowDebug.Warning("careful")));
            BattleFlowDebug.Enabled = true;
            Assert.Contains("TelsaTo: detail", PluginFixture.CaptureLog(() => BattleFlowDebug.Log("detail")));
        }
        finally
        {
            // Enabled is static, so it is reset for the other tests.
            BattleFlowDebug.Enabled = false;
        }
    }

    [Fact]
    public void ALoadedObjectDBGetsTheEffectsOncePerInstance()
    {
        // Nine weapon boosts, the surge and overcharged states, plus one status per trinket
        // definition.
        string[] expected = new[]
        {
            "SE_MinorAdren_Sword", "SE_MinorAdren_Axe", "SE_MinorAdren_Mace", "SE_MinorAdren_Knife", "SE_MinorAdren_Spear",
            "SE_MinorAdren_Polearm", "SE_MinorAdren_Bow", "SE_MinorAdren_Crossbow", "SE_MinorAdren_Staff",
            "SE_AdrenalineSurge", "SE_AdrenalineOvercharged"
        }.Concat(TrinketStatusRegistry.GetDefinitions().Select(def => def.NewStatusName)).ToArray();

        ObjectDB odb = Host.BuildObjectDB();
        odb.Awake();
        Assert.Equal(expected.OrderBy(n => n), odb.m_StatusEffects.Select(se => se.name).OrderBy(n => n));

        StatusEffect trinketStatus = Host.ItemData("TrinketIronHealth").m_shared.m_equipStatusEffect;
        // A second Awake on the same ObjectDB must add no duplicates and must keep the trinket's
        // equip status as the same object.
        odb.Awake();
        Assert.Equal(expected.Length, odb.m_StatusEffects.Count);
        Assert.Same(trinketStatus, Host.ItemData("TrinketIronHealth").m_shared.m_equipStatusEffect);

        // An ObjectDB that is not loaded yet is skipped; copying a loaded one into it sets it up.
        ObjectDB menuDb = new UnityEngine.GameObject("_GameMain").AddComponent<ObjectDB>();
        menuDb.Awake();
        Assert.Empty(menuDb.m_StatusEffects);
        menuDb.CopyOtherDB(Host.BuildObjectDB());
        Assert.Equal(expected.Length, menuDb.m_StatusEffects.Count);
    }
}
