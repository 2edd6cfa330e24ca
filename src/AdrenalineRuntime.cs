/*
 * Resolves status effects by name and applies them to players, caching ObjectDB lookups by stable
 * hash. Each resolve first triggers the matching bootstrap so the custom effects exist, then tries
 * the cache, the ObjectDB hash lookup and finally a scan by name. The bootstraps call ClearCache
 * after each registration pass, so entries cached against an older list are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTo
{
    public static class AdrenalineRuntime
    {
        private static readonly Dictionary<int, StatusEffect> StatusCache = new Dictionary<int, StatusEffect>();
        /// <summary>
        /// Time of the last missing-effect warning; it starts at 0, so no warning is logged before
        /// the game clock passes 2 seconds.
        /// </summary>
        private static float _lastMissingStatusWarningTime;

        public static void ClearCache()
        {
            StatusCache.Clear();
        }

        public static StatusEffect ResolveStatusEffect(string name)
        {
            if (ObjectDB.instance == null || string.IsNullOrEmpty(name)) return null;

            EnsureStatusBootstrapsFor(name);

            int hash = BrivovelHashCompat.StableHash(name);
            StatusEffect cached;
            // The null test also rejects a cached effect whose Unity object was destroyed, which
            // then falls through to a fresh lookup.
            if (StatusCache.TryGetValue(hash, out cached) && cached != null) return cached;

            StatusEffect byHash = ObjectDB.instance.GetStatusEffect(hash);
            if (byHash != null)
            {
                StatusCache[hash] = byHash;
                return byHash;
            }

            if (ObjectDB.instance.m_StatusEffects != null)
            {
                for (int i = 0; i < ObjectDB.instance.m_StatusEffects.Count; i++)
                {
                    StatusEffect se = ObjectDB.instance.m_StatusEffects[i];
                    if (se != null && se.name == name)
                    {
                        StatusCache[hash] = se;
                        return se;
                    }
                }
            }

            return null;
        }

        private static void EnsureStatusBootstrapsFor(string name)
        {
            if (ObjectDB.instance == null) return;

            // Names outside these two families trigger no bootstrap and resolve only if they are
            // already in ObjectDB.
            if (name == "SE_AdrenalineSurge" || name == "SE_AdrenalineOvercharged")
            {
                AdrenalineOverchargeEffectsBootstrap.Install();
                return;
            }

            if (name.StartsWith("SE_MinorAdren_"))
            {
                MinorAdrenEffectsBootstrap.Install();
            }
        }

        public static bool HasStatus(Player player, string statusName)
        {
            if (player == null || player.GetSEMan() == null || string.IsNullOrEmpty(statusName)) return false;
            int hash = BrivovelHashCompat.StableHash(statusName);
            return player.GetSEMan().GetStatusEffect(hash) != null;
        }

        public static bool AddStatus(Player player, string statusName, bool resetTime)
        {
            if (player == null || player.GetSEMan() == null || string.IsNullOrEmpty(statusName)) return false;

            StatusEffect effect = ResolveStatusEffect(statusName);
            if (effect == null)
            {
                // Throttles the warning to one per 2 seconds: a miss at 10 s logs, one at 11 s
                // stays silent, and one at 12.5 s logs again.
                if (Time.time - _lastMissingStatusWarningTime > 2f)
                {
                    _lastMissingStatusWarningTime = Time.time;
                    BattleFlowDebug.Warning("Missing status effect " + statusName + ". ObjectDB status count=" + GetStatusCountForLog());
                }
                return false;
            }

            // Applies the effect by the resolved effect's own hash, and resetTime decides whether
            // an effect already running restarts its timer.
            player.GetSEMan().AddStatusEffect(effect.NameHash(), resetTime, 0, 0f, -1);
            BattleFlowDebug.Log("Added status " + statusName + " reset=" + resetTime);
            return true;
        }

        public static void TryStartSurge(Player player)
        {
            if (player == null || player.GetSEMan() == null) return;
            AdrenalineOverchargeEffectsBootstrap.Install();
            // A surge that is already running is left alone, and the HUD bar flashes only when a
            // new surge was actually added.
            if (HasStatus(player, "SE_AdrenalineSurge")) return;
            if (AddStatus(player, "SE_AdrenalineSurge", false))
            {
                Hud hud = Hud.instance;
                if (hud != null) hud.AdrenalineBarFlash();
            }
        }

        private static int GetStatusCountForLog()
        {
            if (ObjectDB.instance == null || ObjectDB.instance.m_StatusEffects == null) return -1;
            return ObjectDB.instance.m_StatusEffects.Count;
        }
    }
}
