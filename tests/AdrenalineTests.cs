/*
 * Exercises the plug-in's adrenaline rules on local players made by Host: gains passing through
 * the rate and curves, tier status effects and bar flashes following the fill, the surge and
 * overcharged states at a full bar, weapon boosts gated by skill and cooldown, adrenaline spent by
 * secondary attacks, and the scaling of a player's hits. Every class in the "Plugin" collection
 * shares one PluginFixture, so xUnit runs them one after another with the patches already on.
 * Tests that change static game state, such as Game.m_adrenalineRate or Time.time, either restore
 * it or move far past it.
 */
using System.Linq;
using TelsaTo;
using UnityEngine;
using Xunit;

[Collection("Plugin")]
public sealed class AdrenalineTests
{
    [Fact]
    public void GainsPassThroughTheRateAndCurveAndStayWithinTheBar()
    {
        Player player = Host.MakeLocalPlayer();
        // The gain multiplier falls from 1 at an empty bar to 0.5 at a full one, and the degen
        // delay falls from 4 to 2 seconds; both are read on the 0 to 1 fill fraction.
        player.m_adrenalineGainMultiplier = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.5f));
        player.m_adrenalineDegenDelay = new AnimationCurve(new Keyframe(0f, 4f), new Keyframe(1f, 2f));
        // Game.m_adrenalineRate is static, so the finally block sets it back to 1 for the other
        // tests.
        Game.m_adrenalineRate = 2f;
        try
        {
            player.AddAdrenaline(10f);
            // From empty, 10 × rate 2 × multiplier 1 gives 20.
            Assert.Equal(20f, player.GetAdrenaline(), 3);
            // Both curves are read at the fill before the gain: 0.2.
            player.AddAdrenaline(10f);
            // The gain multiplier reads 0.9 here, so 10 × 2 × 0.9 = 18 and the bar goes from 20 to
            // 38; the delay reads 3.6, midway along a straight line between its keys.
            Assert.Equal(38f, player.GetAdrenaline(), 3);
            Assert.Equal(3.6f, player.m_adrenalineDegenTimer, 3);
            // Gains and losses are clamped to the 0 to 100 bar instead of overflowing or going
            // negative.
            player.AddAdrenaline(500f);
            Assert.Equal(100f, player.GetAdrenaline());
            player.AddAdrenaline(-500f);
            Assert.Equal(0f, player.GetAdrenaline());
        }
        finally
        {
            Game.m_adrenalineRate = 1f;
        }
    }

    [Fact]
    public void TheTierEffectFollowsTheHighestTierReached()
    {
        Player player = Host.MakeLocalPlayer();
        foreach (float rate in new[] { 25f, 50f, 75f })
        {
            SE_Stats tier = ScriptableObject.CreateInstance<SE_Stats>();
            tier.name = "Tier" + rate;
            ObjectDB.instance.m_StatusEffects.Add(tier);
            player.m_adrenalineEffects.Add(new Player.StatusEffectLevel { m_rate = rate, m_se = tier });
        }
        // The HUD counter is shared and keeps growing across tests, so every check compares
        // against this starting value.
        int flashes = Hud.instance.m_adrenalineBarFlashes;

        // 30 crosses the 25 tier; only the highest tier reached is active, and the bar flashes
        // once.
        player.AddAdrenaline(30f);
        Assert.Equal(new[] { "Tier25" }, ActiveTiers(player));
        // Rising to 35 stays inside the same tier, so the flash count must not rise again.
        player.AddAdrenaline(5f);
        Assert.Equal(new[] { "Tier25" }, ActiveTiers(player));
        Assert.Equal(flashes + 1, Hud.instance.m_adrenalineBarFlashes);

        // 65 passes 50, so Tier50 replaces Tier25 and a second flash is counted.
        player.AddAdrenaline(30f);
        Assert.Equal(new[] { "Tier50" }, ActiveTiers(player));
        Assert.Equal(flashes + 2, Hud.instance.m_adrenalineBarFlashes);

        // Dropping to 45 falls back to Tier25 and dropping to 15 clears every tier; the two losses
        // together add one flash.
        player.AddAdrenaline(-20f);
        Assert.Equal(new[] { "Tier25" }, ActiveTiers(player));
        player.AddAdrenaline(-30f);
        Assert.Empty(ActiveTiers(player));
        Assert.Equal(flashes + 3, Hud.instance.m_adrenalineBarFlashes);

        // One loss that skips past the lowest tier still clears the higher one.
        player.AddAdrenaline(40f);
        Assert.Equal(new[] { "Tier50" }, ActiveTiers(player));
        player.AddAdrenaline(-40f);
        Assert.Empty(ActiveTiers(player));
    }

    /// <summary>
    /// Keeps only the effects whose names start with "Tier", so other effects on the player don't
    /// disturb the comparison.
    /// </summary>
    private static string[] ActiveTiers(Player player)
    {
        return player.GetSEMan().m_statusEffects.Select(se => se.name).Where(name => name.StartsWith("Tier")).ToArray();
    }

    [Fact]
    public void AFullBarSurgesAndASurgeEndingFullOvercharges()
    {
        Player player = Host.MakeLocalPlayer();
        int flashes = Hud.instance.m_adrenalineBarFlashes;
        // The bar is full before the extra 10; the surge status appears and the bar flashes once.
        player.AddAdrenaline(100f);
        player.AddAdrenaline(10f);
        Assert.True(AdrenalineRuntime.HasStatus(player, "SE_AdrenalineSurge"));
        Assert.Equal(flashes + 1, Hud.instance.m_adrenalineBarFlashes);

        // Advancing the status manager by 5 seconds ends the surge, and since the bar is still
        // full the overcharged state follows.
        player.GetSEMan().Update(5f);
        Assert.False(AdrenalineRuntime.HasStatus(player, "SE_AdrenalineSurge"));
        Assert.True(AdrenalineRuntime.HasStatus(player, "SE_AdrenalineOvercharged"));
        player.GetSEMan().Update(1f);
        // One second later the bar reads 90, 10 below full.
        Assert.Equal(90f, player.GetAdrenaline(), 3);

        // A surge that ends below full leads to nothing.
        Player spent = Host.MakeLocalPlayer();
        spent.AddAdrenaline(100f);
        spent.AddAdrenaline(-1f);
        spent.GetSEMan().Update(5f);
        Assert.Empty(spent.GetSEMan().m_statusEffects);
    }

    [Fact]
    public void ASkilledWeaponGetsItsBoostOncePerTierCooldown()
    {
        // Time.time is shared by every test; the large jump puts any earlier boost cooldown far in
        // the past.
        Time.time += 1000f;
        // Skill 60 and a fill of 80 qualify the sword for its minor boost.
        Player player = Wielder("SwordBronze", Skills.SkillType.Swords, 60f);
        player.AddAdrenaline(80f);
        Assert.True(AdrenalineRuntime.HasStatus(player, "SE_MinorAdren_Sword"));

        // The boost is removed by hand so that a new application can be observed.
        player.GetSEMan().RemoveStatusEffect(BrivovelHashCompat.StableHash("SE_MinorAdren_Sword"));
        // 19 seconds after the boost is too soon, while 21 is past the cooldown; each small gain
        // checks again.
        Time.time += 19f;
        player.AddAdrenaline(1f);
        Assert.False(AdrenalineRuntime.HasStatus(player, "SE_MinorAdren_Sword"));
        Time.time += 2f;
        player.AddAdrenaline(1f);
        Assert.True(AdrenalineRuntime.HasStatus(player, "SE_MinorAdren_Sword"));

        Time.time += 1000f;
        // At skill 20 the same fill gives no boost, and the time jump keeps the cooldown out of
        // that result.
        Player novice = Wielder("SwordBronze", Skills.SkillType.Swords, 20f);
        novice.AddAdrenaline(80f);
        Assert.False(AdrenalineRuntime.HasStatus(novice, "SE_MinorAdren_Sword"));

        // The staff's boost raises stamina regen by 15%.
        Player mage = Wielder("StaffFireball", Skills.SkillType.ElementalMagic, 60f);
        mage.AddAdrenaline(80f);
        SE_Stats staff = (SE_Stats)mage.GetSEMan().GetStatusEffect(BrivovelHashCompat.StableHash("SE_MinorAdren_Staff"));
        Assert.Equal(1.15f, staff.m_staminaRegenMultiplier);
    }

    /// <summary>
    /// Puts the given weapon in the right hand of a fresh local player and sets the given skill's
    /// level.
    /// </summary>
    private static Player Wielder(string weapon, Skills.SkillType skill, float level)
    {
        Player player = Host.MakeLocalPlayer();
        player.m_rightItem = Host.ItemData(weapon);
        player.m_skills.GetSkill(skill).m_level = level;
        return player;
    }

    [Fact]
    public void AStartedSecondaryAttackOfTheLocalPlayerSpendsByWeapon()
    {
        Player player = Host.MakeLocalPlayer();
        // Setting m_adrenaline directly skips the gain curves, so the costs can be read exactly.
        player.m_adrenaline = 50f;
        player.m_rightItem = Host.ItemData("SwordBronze");
        // A primary attack costs nothing.
        Assert.True(player.StartAttack(null, false));
        Assert.Equal(50f, player.GetAdrenaline());
        // Secondary attacks cost 5 with a sword, 10 with an atgeir and 20 with a crossbow: 50, 45,
        // 35, 15.
        player.StartAttack(null, true);
        Assert.Equal(45f, player.GetAdrenaline());
        player.m_rightItem = Host.ItemData("AtgeirBronze");
        player.StartAttack(null, true);
        Assert.Equal(35f, player.GetAdrenaline());
        player.m_rightItem = Host.ItemData("CrossbowArbalest");
        player.StartAttack(null, true);
        Assert.Equal(15f, player.GetAdrenaline());
        // With 15 left, a cost of 20 empties the bar to 0 rather than going negative.
        player.StartAttack(null, true);
        Assert.Equal(0f, player.GetAdrenaline());

        // A Player made on a plain GameObject is not the local player, so its secondary attack
        // spends nothing.
        Player other = new GameObject("Other").AddComponent<Player>();
        other.m_adrenaline = 50f;
        other.m_rightItem = Host.ItemData("SwordBronze");
        other.StartAttack(null, true);
        Assert.Equal(50f, other.GetAdrenaline());
    }

    [Fact]
    public void APlayersHitScalesWithItsAdrenalineOnTheOwnerOnly()
    {
        Player attacker = Host.MakeLocalPlayer();
        Character target = new GameObject("Target").AddComponent<Character>();
        // 10 blunt becomes 9.5 at an empty bar, 10.5 at half and 11 at full.
        Assert.Equal(9.5f, Hit(target, attacker), 3);
        attacker.m_adrenaline = 50f;
        Assert.Equal(10.5f, Hit(target, attacker), 3);
        attacker.m_adrenaline = 100f;
        Assert.Equal(11f, Hit(target, attacker), 3);

        // A non-player attacker, or a target whose view is not the owner, leaves the damage at 10.
        Assert.Equal(10f, Hit(target, new GameObject("Wolf").AddComponent<Character>()));
        target.m_nview.m_owner = false;
        Assert.Equal(10f, Hit(target, attacker));
    }

    /// <summary>
    /// Sends one 10-blunt hit through RPC_Damage and reads the blunt value back from the same
    /// HitData afterwards.
    /// </summary>
    private static float Hit(Character target, Character attacker)
    {
        HitData hit = new HitData();
        hit.m_damage.m_blunt = 10f;
        hit.SetAttacker(attacker);
        target.RPC_Damage(0L, hit);
        return hit.m_damage.m_blunt;
    }
}
