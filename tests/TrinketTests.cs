/*
 * Checks that each trinket's equip status is a scaling status whose effect grows with the wearer's
 * adrenaline, that its tooltip shows current and full values, and that the trinket service can be
 * reset and initialised again. Statuses are added through the player's status manager by name
 * hash, then their modifier methods are called directly.
 */
using System.Linq;
using TelsaTo;
using Xunit;

[Collection("Plugin")]
public sealed class TrinketTests
{
    /// <summary>
    /// Adds the trinket's equip status to the player's status manager by its name hash and returns
    /// the added status.
    /// </summary>
    private static StatusEffect Wear(Player player, string trinket)
    {
        return player.GetSEMan().AddStatusEffect(Host.ItemData(trinket).m_shared.m_equipStatusEffect.NameHash());
    }

    [Fact]
    public void EveryTrinketCarriesAScalingStatusThatFollowsAdrenaline()
    {
        foreach (TrinketStatusDefinition def in TrinketStatusRegistry.GetDefinitions())
        {
            ItemDrop.ItemData.SharedData shared = Host.ItemData(def.ItemPrefab).m_shared;
            Assert.IsType<SE_Stats_Scaling_Bal>(shared.m_equipStatusEffect);
            Assert.Equal(def.NewStatusName, shared.m_equipStatusEffect.name);
            // No separate full-adrenaline status is left on the item.
            Assert.Null(shared.m_fullAdrenalineSE);
        }

        Player player = Host.MakeLocalPlayer();
        StatusEffect iron = Wear(player, "TrinketIronHealth");
        StatusEffect silver = Wear(player, "TrinketSilverDamage");
        player.m_adrenaline = 50f;
        float armor = 10f;
        // Iron at half bar: 10 armor plus 5 gives 15, half of the +10 it gives at full.
        iron.ModifyArmorMods(ref armor);
        Assert.Equal(15f, armor);
        player.m_adrenaline = 100f;
        HitData hit = new HitData();
        hit.m_damage.m_pierce = 100f;
        // Silver at a full bar: 100 pierce plus 5% gives 105.
        silver.ModifyAttack(Skills.SkillType.Spears, ref hit);
        Assert.Equal(105f, hit.m_damage.m_pierce, 3);

        player.m_adrenaline = 0f;
        armor = 10f;
        // At an empty bar the bonus is zero, so the armor stays at 10.
        iron.ModifyArmorMods(ref armor);
        Assert.Equal(10f, armor);
    }

    [Fact]
    public void TheTooltipShowsCurrentAndFullValues()
    {
        Player player = Host.MakeLocalPlayer();
        StatusEffect iron = Wear(player, "TrinketIronHealth");
        player.m_adrenaline = 50f;
        string tooltip = iron.GetTooltipString();
        Assert.Contains("Adrenaline scaling", tooltip);
        Assert.Contains("Current adrenaline: <color=orange>50/100</color>", tooltip);
        Assert.Contains("Current power: <color=orange>50%</color>", tooltip);
        Assert.Contains("Armor: <color=orange>+5 / +10</color>", tooltip);
        Assert.Contains("Health regen: <color=orange>+2.5% / +5%</color>", tooltip);
        // No $ token is left, so every tag in the tooltip was localised.
        Assert.DoesNotContain("$", tooltip);
    }

    [Fact]
    public void ResetRebuildsAndTheNextInitializeAppliesOnceMore()
    {
        StatusEffect before = Host.ItemData("TrinketIronHealth").m_shared.m_equipStatusEffect;
        // Reset then Initialize must build a new status object, and each definition must end up
        // with exactly one entry in ObjectDB.
        TrinketStatusService.Reset();
        TrinketStatusService.Initialize();
        Assert.NotSame(before, Host.ItemData("TrinketIronHealth").m_shared.m_equipStatusEffect);
        foreach (TrinketStatusDefinition def in TrinketStatusRegistry.GetDefinitions())
        {
            Assert.Equal(def.NewStatusName, Host.ItemData(def.ItemPrefab).m_shared.m_equipStatusEffect.name);
            Assert.Single(ObjectDB.instance.m_StatusEffects, se => se.name == def.NewStatusName);
        }
    }
}
