/*
 * Applies a short weapon-specific adrenaline buff when a player's adrenaline and weapon skill
 * reach one of three tiers. The skill type of the equipped weapon selects a config, skill and
 * adrenaline pick the highest tier met, and each tier of each config keeps its own cooldown
 * timestamp. Before applying, it makes sure MinorAdrenEffectsBootstrap has registered the effect,
 * then adds it with a reset timer and flashes the HUD bar.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTo
{
    public static class MinorAdrenManager
    {
        private sealed class MinorAdrenConfig
        {
            public readonly float ThresholdFraction;
            public readonly string EffectName;
            public readonly float Duration;
            public readonly float Cooldown;
            public readonly int EffectHash;
            /// <summary>
            /// The last proc time for each tier, indexed 1 to 3; starting at negative infinity lets
            /// the first check pass, since now minus that value is infinite.
            /// </summary>
            public readonly float[] TierLastProcTimes = new float[4];

            public MinorAdrenConfig(float fraction, string effectName, float duration, float cooldown = 20f)
            {
                ThresholdFraction = fraction;
                EffectName = effectName;
                Duration = duration;
                Cooldown = cooldown;
                EffectHash = BrivovelHashCompat.StableHash(effectName);
                for (int i = 0; i < TierLastProcTimes.Length; i++)
                {
                    TierLastProcTimes[i] = float.NegativeInfinity;
                }
            }
        }

        /// <summary>
        /// Static, so cooldown timestamps are shared by every player passed to CheckThreshold
        /// rather than tracked per player.
        /// </summary>
        private static readonly Dictionary<Skills.SkillType, MinorAdrenConfig> _map = new Dictionary<Skills.SkillType, MinorAdrenConfig>
        {
            { Skills.SkillType.Swords,      new MinorAdrenConfig(0.25f, "SE_MinorAdren_Sword", 8f, 20f) },
            { Skills.SkillType.Axes,         new MinorAdrenConfig(0.25f, "SE_MinorAdren_Axe", 8f, 20f) },
            { Skills.SkillType.Clubs,       new MinorAdrenConfig(0.25f, "SE_MinorAdren_Mace", 9f, 20f) },
            { Skills.SkillType.Knives,       new MinorAdrenConfig(0.25f, "SE_MinorAdren_Knife", 7f, 20f) },
            { Skills.SkillType.Spears,       new MinorAdrenConfig(0.25f, "SE_MinorAdren_Spear", 8f, 20f) },
            { Skills.SkillType.Polearms,     new MinorAdrenConfig(0.50f, "SE_MinorAdren_Polearm", 8f, 20f) },
            { Skills.SkillType.Bows,         new MinorAdrenConfig(0.30f, "SE_MinorAdren_Bow", 7f, 20f) },
            { Skills.SkillType.Crossbows,     new MinorAdrenConfig(0.40f, "SE_MinorAdren_Crossbow", 7f, 20f) },
            { Skills.SkillType.ElementalMagic, new MinorAdrenConfig(0.50f, "SE_MinorAdren_Staff", 8f, 20f) },
        };

        public static void CheckThreshold(Player player)
        {
            if (player == null) return;

            ItemDrop.ItemData weapon = player.GetCurrentWeapon();
            if (weapon == null || weapon.m_shared == null) return;

            Skills.SkillType skillType = weapon.m_shared.m_skillType;
            MinorAdrenConfig config;
            // Unarmed and any other skill type not listed above get no buff.
            if (!_map.TryGetValue(skillType, out config))
            {
                BattleFlowDebug.Log("Minor adrenaline no config for skill " + skillType);
                return;
            }

            if (player.m_skills == null) return;
            Skills.Skill skill = player.m_skills.GetSkill(skillType);
            if (skill == null) return;

            float weaponSkill = skill.m_level;
            // Below 25 skill no tier can qualify, since tier 3 has the lowest skill requirement
            // and needs 25.
            if (weaponSkill < 25f)
            {
                BattleFlowDebug.Log("Minor adrenaline skipped. Skill too low: " + skillType + " " + weaponSkill);
                return;
            }

            float adrenaline = player.GetAdrenaline();
            if (adrenaline < 25f) return;

            // Later checks overwrite earlier ones, so the highest qualifying tier wins. Adrenaline
            // 60 with skill 80 meets tiers 1 and 2 and gives 2; adrenaline 80 with skill 30 gives
            // 3; adrenaline 40 with skill 60 meets none and gives 0.
            int tierToProc = 0;
            if (adrenaline >= 25f && weaponSkill >= 75f) tierToProc = 1;
            if (adrenaline >= 50f && weaponSkill >= 50f && tierToProc < 2) tierToProc = 2;
            if (adrenaline >= 75f && weaponSkill >= 25f && tierToProc < 3) tierToProc = 3;

            if (tierToProc == 0)
            {
                BattleFlowDebug.Log("Minor adrenaline no tier. Skill=" + weaponSkill + " adrenaline=" + adrenaline);
                return;
            }

            float now = Time.time;
            float lastTier = config.TierLastProcTimes[tierToProc];
            // With the 20 s cooldown, a tier that procs at 100 s is refused until 120 s, while a
            // different tier of the same weapon can still fire.
            if (now - lastTier < config.Cooldown)
            {
                BattleFlowDebug.Log("Minor adrenaline tier on cooldown. " + config.EffectName + " tier=" + tierToProc);
                return;
            }

            SEMan se = player.GetSEMan();
            if (se == null) return;

            // Registration is ensured here at the point of use, and the buff is abandoned if the
            // effect is still missing, e.g. when its icon was not found.
            MinorAdrenEffectsBootstrap.Install();
            if (!MinorAdrenEffectsBootstrap.HasSE(config.EffectName))
            {
                BattleFlowDebug.Warning("Minor adrenaline status missing before apply: " + config.EffectName);
                return;
            }

            // resetTime true restarts the effect if it is already active; the tier timestamp is
            // set only once this add call is reached.
            se.AddStatusEffect(config.EffectHash, true, 0, 0f, -1);
            config.TierLastProcTimes[tierToProc] = now;
            BattleFlowDebug.Log("Minor adrenaline applied " + config.EffectName + " tier=" + tierToProc + " skill=" + weaponSkill + " adrenaline=" + adrenaline);

            Hud hud = Hud.instance;
            if (hud != null) hud.AdrenalineBarFlash();
        }
    }
}
