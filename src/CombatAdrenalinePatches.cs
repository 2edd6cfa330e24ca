/*
 * Makes adrenaline a combat resource for the local player and a damage factor for any attacking
 * player. A postfix on StartAttack charges secondary attacks a cost looked up by the weapon's
 * skill type. A prefix on Character.RPC_Damage scales the hit's damage by the attacker's fill
 * ratio before the game applies it. The small helpers guard against null players, missing shared
 * item data and NaN or infinite floats.
 */
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTo
{
    [HarmonyPatch]
    internal static class CombatAdrenalinePatches
    {
        /// <summary>
        /// Fill ratios at or below this are treated as an empty bar in damage scaling.
        /// </summary>
        private const float FloatEpsilon = 0.0001f;

        // Secondary attacks consume adrenaline based on the weapon's skill type.
        // Two-handed weapons pay double the cost.
        private static readonly Dictionary<Skills.SkillType, float> SpecialCosts = new Dictionary<Skills.SkillType, float>
        {
            { Skills.SkillType.Swords,         5f },
            { Skills.SkillType.Unarmed,        5f },
            { Skills.SkillType.Axes,           5f },
            { Skills.SkillType.Bows,           5f },
            { Skills.SkillType.Clubs,          5f },
            { Skills.SkillType.Knives,         5f },
            { Skills.SkillType.Polearms,       5f },
            { Skills.SkillType.ElementalMagic, 5f },
            { Skills.SkillType.BloodMagic,     5f },
            { Skills.SkillType.Spears,         5f },
        };

        private static bool IsLocalPlayer(Player player)
        {
            return player != null && player == Player.m_localPlayer;
        }

        private static bool TryGetPlayer(Character character, out Player player)
        {
            player = character as Player;
            return player != null;
        }

        private static bool TryGetShared(ItemDrop.ItemData item, out ItemDrop.ItemData.SharedData shared)
        {
            shared = null;
            if (item == null || item.m_shared == null)
                return false;

            shared = item.m_shared;
            return true;
        }

        /// <summary>
        /// Replaces NaN or infinity with the fallback so one bad value cannot spread into the
        /// adrenaline or damage math.
        /// </summary>
        private static float SanitizeFloat(float value, float fallback)
        {
            return float.IsNaN(value) || float.IsInfinity(value) ? fallback : value;
        }

        /// <summary>
        /// Unlisted skills and missing data cost 10; two-handed weapons double the looked-up cost,
        /// so a two-handed sword costs 10 and a two-handed unlisted weapon costs 20.
        /// </summary>
        private static float GetSecondaryAdrenalineCost(ItemDrop.ItemData weapon)
        {
            if (weapon == null || weapon.m_shared == null)
                return 10f;

            if (!SpecialCosts.TryGetValue(weapon.m_shared.m_skillType, out float cost))
                cost = 10f;

            if (weapon.IsTwoHanded())
                cost *= 2f;

            if (float.IsNaN(cost) || float.IsInfinity(cost) || cost < 0f)
                return 10f;

            return cost;
        }

        /// <summary>
        /// A started secondary attack of the local player consumes the adrenaline cost given by
        /// the weapon's skill type (see SpecialCosts), clamped at 0.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch(typeof(Humanoid), nameof(Humanoid.StartAttack))]
        private static void Humanoid_StartAttack_SecondaryAdrenalineCost(
            Humanoid __instance,
            bool secondaryAttack,
            bool __result)
        {
            // Only an attack that actually started and is secondary pays; a failed start costs
            // nothing.
            if (!__result || !secondaryAttack)
                return;

            Player player = __instance as Player;
            if (!IsLocalPlayer(player))
                return;

            // The weapon of the attack just begun is preferred, falling back to the equipped
            // weapon when no attack weapon is set.
            ItemDrop.ItemData currentWeapon = player.m_currentAttack != null && player.m_currentAttack.m_weapon != null
                ? player.m_currentAttack.m_weapon
                : player.GetCurrentWeapon();

            if (!TryGetShared(currentWeapon, out _))
                return;

            float adrenaline = SanitizeFloat(player.GetAdrenaline(), 0f);
            float cost = GetSecondaryAdrenalineCost(currentWeapon);
            // Writes the field directly and clamps at 0, e.g. 3 adrenaline minus a cost of 5
            // leaves 0; the attack is not blocked when the bar cannot cover the cost.
            player.m_adrenaline = Mathf.Max(0f, adrenaline - cost);
        }

        /// <summary>
        /// Damage dealt by a player is scaled by the attacker's current adrenaline fill.
        /// Applied on the owner of the damaged character; NaN/Infinity values fall back to no scaling.
        /// </summary>
        [HarmonyPatch(typeof(Character), "RPC_Damage")]
        private static class Character_RPC_Damage_AdrenalineScaling_Patch
        {
            [HarmonyPrefix]
            private static void Prefix(Character __instance, HitData hit)
            {
                if (__instance == null || hit == null)
                    return;

                // Only the peer owning the damaged character's network view scales the hit, so the
                // multiplier is applied there alone.
                if (__instance.m_nview == null || !__instance.m_nview.IsValid() || !__instance.m_nview.IsOwner())
                    return;

                if (!TryGetPlayer(hit.GetAttacker(), out Player attacker))
                    return;

                float max = SanitizeFloat(attacker.GetMaxAdrenaline(), 0f);
                if (max <= 0f)
                    return;

                float current = SanitizeFloat(attacker.GetAdrenaline(), 0f);
                // With the maximum fixed at 100, 50 adrenaline gives pct 0.5 and a multiplier of
                // 1.05, 100 gives 1.1, and 0 gives 0.95.
                float pct = Mathf.Clamp01(current / max);

                // Empty adrenaline deals 5% less damage; otherwise up to +10% at a full bar.
                float mult = pct <= FloatEpsilon ? 0.95f : 1f + 0.1f * pct;

                mult = SanitizeFloat(mult, 1f);
                if (mult <= 0f)
                    mult = 1f;

                hit.m_damage.Modify(mult);
            }
        }
    }
}
