/*
 * Replaces the player's adrenaline gain with a custom flow and fixes the maximum at 100. A prefix
 * on AddAdrenaline scales positive gains by the current fill and clamps the value between 0 and
 * the maximum. It then calls the surge and minor-threshold hooks and reconciles tiered status
 * effects through UpdateTieredAdrenalineEffects. Both prefixes return false, so the game's own
 * methods never run.
 */
using HarmonyLib;
using UnityEngine;

namespace TelsaTo
{
    [HarmonyPatch]
    internal static class AdrenalinePatches
    {
        /// <summary>
        /// Picks the active tier and changes status effects only when the applied state disagrees
        /// with it; all tier effects are removed before at most one is added back.
        /// </summary>
        private static void UpdateTieredAdrenalineEffects(Player player)
        {
            if (player == null || player.m_adrenalineEffects == null || player.GetSEMan() == null)
                return;

            StatusEffect zoneEffect = null;

            // Scanning from the end takes the last entry in list order whose m_rate threshold is
            // met; e.g. rates 30, 60, 90 with adrenaline 75 skip 90 and choose 60.
            for (int i = player.m_adrenalineEffects.Count - 1; i >= 0; i--)
            {
                var zone = player.m_adrenalineEffects[i];
                if (player.m_adrenaline >= zone.m_rate)
                {
                    zoneEffect = zone.m_se;
                    break;
                }
            }

            // An empty list leaves nothing to apply or remove.
            if (player.m_adrenalineEffects.Count <= 0)
                return;

            // Only rebuild the tier effects when the active tier differs from the one applied,
            // or when adrenaline is below every tier and any tier effect is still active.
            bool zoneChanged =
                (zoneEffect != null && player.GetSEMan().GetStatusEffect(zoneEffect.NameHash()) == null)
                || (zoneEffect == null && player.m_adrenalineEffects.Exists(z => z.m_se != null && player.GetSEMan().GetStatusEffect(z.m_se.NameHash()) != null));

            if (!zoneChanged)
                return;

            // Every tier effect is removed first so a move between tiers never leaves the old
            // tier's effect in place.
            for (int i = 0; i < player.m_adrenalineEffects.Count; i++)
            {
                var zone = player.m_adrenalineEffects[i];
                if (zone.m_se != null)
                    player.GetSEMan().RemoveStatusEffect(zone.m_se.NameHash());
            }

            if (zoneEffect != null)
            {
                player.GetSEMan().AddStatusEffect(zoneEffect.NameHash(), true);

                if (Hud.instance != null)
                    Hud.instance.AdrenalineBarFlash();
            }
        }
        // ---------------------------------------------------------
        // ADRENALINE FILL LOGIC
        // ---------------------------------------------------------

        [HarmonyPatch(typeof(Player), nameof(Player.AddAdrenaline))]
        static class Player_AddAdrenaline_BattleFlow_Patch
        {
            /// <summary>
            /// Takes over AddAdrenaline entirely; the scaling steps modify v in place before it is
            /// applied.
            /// </summary>
            static bool Prefix(Player __instance, ref float v)
            {
                if (__instance == null)
                    return false;

                float max = __instance.GetMaxAdrenaline();

                if (v > 0f && max > 0f)
                {
                    float fill = __instance.GetAdrenaline() / max;
                    // The degen delay and gain curves are sampled at the fill ratio before this
                    // gain, e.g. 40 adrenaline with the fixed maximum samples them at 0.4.
                    __instance.m_adrenalineDegenTimer = __instance.m_adrenalineDegenDelay.Evaluate(fill);
                    v *= Game.m_adrenalineRate;
                    v *= __instance.m_adrenalineGainMultiplier.Evaluate(fill);

                    if (__instance.m_seman != null)
                        __instance.m_seman.ModifyAdrenaline(v, ref v);
                }

                // Losses always apply, but gains apply only while below the maximum; at 100 a gain
                // adds nothing yet still reaches the clamp below, which calls TryStartSurge again.
                if (v < 0)
                {
                    __instance.m_adrenaline += v;
                }
                else if (v > 0 && __instance.m_adrenaline < max)
                {
                    __instance.m_adrenaline += v;
                }

                if (__instance.m_adrenaline < 0)
                {
                    __instance.m_adrenaline = 0;
                }

                // Overshoot is clamped: 95 plus a scaled gain of 10 becomes 105, then is set back
                // to 100.
                if (max > 0f && __instance.m_adrenaline >= max)
                {
                    __instance.m_adrenaline = max;
                    AdrenalineRuntime.TryStartSurge(__instance);
                }

                if (v > 0f)
                {
                    MinorAdrenManager.CheckThreshold(__instance);
                }

                UpdateTieredAdrenalineEffects(__instance);
                return false;
            }
        }

        // ---------------------------------------------------------
        // FIXED MAX ADRENALINE = 100
        // ---------------------------------------------------------

        [HarmonyPatch(typeof(Player), nameof(Player.GetMaxAdrenaline))]
        static class Player_GetMaxAdrenaline_Always100_Patch
        {
            /// <summary>
            /// Overrides the result for every player and skips the original getter.
            /// </summary>
            static bool Prefix(ref float __result)
            {
                __result = 100f;
                return false;
            }
        }
    }
}
