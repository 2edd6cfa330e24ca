/*
 * Registers two adrenaline status effects, a surge and an overcharge, in the live ObjectDB and
 * defines how they behave. Install waits until ObjectDB has status and item lists, adds whichever
 * effect is missing with a shared fallback icon, then clears AdrenalineRuntime's cache so later
 * lookups see the new entries. When a surge ends on a player whose adrenaline is at its maximum,
 * it applies the overcharge, which drains adrenaline each frame until it expires.
 */
using UnityEngine;

namespace TelsaTo
{
    public static class AdrenalineOverchargeEffectsBootstrap
    {
        /// <summary>
        /// Set only when a registration pass found both effects; it lets repeated calls return
        /// early without rebuilding anything.
        /// </summary>
        private static bool _installed;

        public static void Install()
        {
            ObjectDB odb = ObjectDB.instance;
            if (!IsObjectDBReady(odb))
            {
                BattleFlowDebug.Log("Surge/Overcharge bootstrap skipped, ObjectDB not ready");
                return;
            }

            // The flag alone is not trusted: if either effect is absent from the current ObjectDB,
            // registration runs again.
            if (_installed && HasAll(odb))
            {
                return;
            }

            Sprite icon = BattleFlowIconHelper.GetFallbackIcon(odb);
            EnsureSurge(odb, icon);
            EnsureOvercharged(odb, icon);
            _installed = HasAll(odb);
            // Cleared on every pass that gets this far, even a partial one, so cached lookups are
            // dropped whenever the effect list may have changed.
            AdrenalineRuntime.ClearCache();
            if (_installed)
            {
                BattleFlowDebug.Log("Surge/Overcharge effects registered");
            }
            else
            {
                BattleFlowDebug.Warning("Surge/Overcharge effects were not fully registered");
            }
        }

        private static bool IsObjectDBReady(ObjectDB odb)
        {
            return odb != null && odb.m_StatusEffects != null && odb.m_items != null && odb.m_items.Count > 0;
        }

        private static bool HasAll(ObjectDB odb)
        {
            return HasSE(odb, "SE_AdrenalineSurge") && HasSE(odb, "SE_AdrenalineOvercharged");
        }

        private static bool HasSE(ObjectDB odb, string name)
        {
            if (odb == null) return false;
            int hash = BrivovelHashCompat.StableHash(name);
            // Tries the hash lookup first, then scans by Unity object name, so an effect appended
            // to the list is found even when the hash lookup misses it.
            if (odb.GetStatusEffect(hash) != null) return true;
            if (odb.m_StatusEffects == null) return false;

            for (int i = 0; i < odb.m_StatusEffects.Count; i++)
            {
                StatusEffect se = odb.m_StatusEffects[i];
                if (se != null && se.name == name) return true;
            }
            return false;
        }

        private static void EnsureSurge(ObjectDB odb, Sprite icon)
        {
            if (HasSE(odb, "SE_AdrenalineSurge")) return;
            SE_AdrenalineSurge se = ScriptableObject.CreateInstance<SE_AdrenalineSurge>();
            se.name = "SE_AdrenalineSurge";
            se.m_name = "$tag_SE_AdrenalineSurge_name_bal";
            se.m_tooltip = "$tag_SE_AdrenalineSurge_tooltip_bal";
            se.m_icon = icon;
            // Lasts 5 seconds; the Stop override below decides whether the overcharge follows.
            se.m_ttl = 5f;
            se.m_cooldownIcon = false;
            se.m_flashIcon = true;
            odb.m_StatusEffects.Add(se);
            Debug.Log("TelsaTo: Registered " + se.name + " icon=" + (icon != null));
        }

        private static void EnsureOvercharged(ObjectDB odb, Sprite icon)
        {
            if (HasSE(odb, "SE_AdrenalineOvercharged")) return;
            SE_AdrenalineOvercharged se = ScriptableObject.CreateInstance<SE_AdrenalineOvercharged>();
            se.name = "SE_AdrenalineOvercharged";
            se.m_name = "$tag_SE_AdrenalineOvercharged_name_bal";
            se.m_tooltip = "$tag_SE_AdrenalineOvercharged_tooltip_bal";
            se.m_icon = icon;
            se.m_ttl = 10f;
            se.m_cooldownIcon = false;
            se.m_flashIcon = true;
            // Penalties while overcharged, for 10 seconds: 5% slower, health, stamina and eitr
            // regen halved, and attacks cost 5% more stamina.
            se.m_speedModifier = -0.05f;
            se.m_healthRegenMultiplier = 0.5f;
            se.m_staminaRegenMultiplier = 0.5f;
            se.m_eitrRegenMultiplier = 0.5f;
            se.m_attackStaminaUseModifier = 0.05f;
            odb.m_StatusEffects.Add(se);
            Debug.Log("TelsaTo: Registered " + se.name + " icon=" + (icon != null));
        }
    }

    public sealed class SE_AdrenalineSurge : SE_Stats
    {
        public override void Stop()
        {
            Player player = m_character as Player;
            if (player != null)
            {
                float max = player.GetMaxAdrenaline();
                // A max of zero or less never triggers, so a player with no adrenaline pool is
                // never overcharged; resetTime true restarts an overcharge that is already
                // running.
                if (max > 0f && player.GetAdrenaline() >= max)
                {
                    AdrenalineRuntime.AddStatus(player, "SE_AdrenalineOvercharged", true);
                }
            }
            base.Stop();
        }
    }

    public sealed class SE_AdrenalineOvercharged : SE_Stats
    {
        public override void UpdateStatusEffect(float dt)
        {
            base.UpdateStatusEffect(dt);
            Player player = m_character as Player;
            if (player == null) return;
            // Drains 10 adrenaline per second scaled by frame time, e.g. dt 0.02 removes 0.2; over
            // the full 10 second duration that is up to 100.
            player.AddAdrenaline(-10f * dt);
        }
    }

}
