/*
 * Status effect whose stat bonuses grow with the player's adrenaline instead of applying in full.
 * GetScale turns current adrenaline into a 0..1 factor across the m_balMinAdrenaline to
 * m_balMaxAdrenaline band. Each Modify override passes its configured bonus through that factor
 * (ScaleFloat for amounts, ScaleMultiplier or Lerp for multipliers), applies it to the value it
 * gets by ref, and rounds to two decimals. The factor is recomputed on every call and nothing is
 * cached, so bonuses track adrenaline as it changes. GetTooltipString uses the same factor to show
 * each non-neutral bonus as current over maximum, with labels mapped to localization keys.
 */
using UnityEngine;

namespace TelsaTo
{
    public class SE_Stats_Scaling_Bal : SE_Stats
    {
        [Header("__Brivovel Trinket Scaling__")]
        public TrinketScalingMode m_balMode = TrinketScalingMode.PassiveScaling;

        /// <summary>
        /// Adrenaline band for scaling. With max above min, bonuses are zero at or below
        /// m_balMinAdrenaline, full at or above m_balMaxAdrenaline, and grow linearly in between.
        /// These two values, not the player's own maximum, drive GetScale.
        /// </summary>
        public float m_balMinAdrenaline = 0f;
        public float m_balMaxAdrenaline = 100f;

        /// <summary>
        /// Tooltip switches: the first controls the current adrenaline and power lines, the second
        /// controls the per-stat list.
        /// </summary>
        public bool m_balShowCurrentBonus = true;
        public bool m_balShowScalingStats = true;

        /// <summary>
        /// Uses the character this effect is attached to when it is a Player, and otherwise falls
        /// back to the local player. The result is null only when neither exists.
        /// </summary>
        private Player GetPlayer()
        {
            Player p = m_character as Player;
            return p != null ? p : Player.m_localPlayer;
        }

        /// <summary>
        /// Reads the adrenaline used for scaling; with no player it reports 0.
        /// </summary>
        private float GetCurrentAdrenaline()
        {
            Player p = GetPlayer();

            if (p == null)
                return 0f;

            return p.GetAdrenaline();
        }

        /// <summary>
        /// Only feeds the tooltip's current/max display. It falls back to 100 when there is no
        /// player or when the reported maximum is zero or negative.
        /// </summary>
        private float GetMaxAdrenaline()
        {
            Player p = GetPlayer();

            if (p == null)
                return 100f;

            float maxAdrenaline = p.GetMaxAdrenaline();

            return maxAdrenaline > 0f ? maxAdrenaline : 100f;
        }

        /// <summary>
        /// Maps current adrenaline linearly onto 0..1 over the configured band and clamps outside
        /// it. Example with min 50 and max 100: adrenaline 75 gives (75-50)/50 = 0.5, adrenaline 40
        /// gives -0.2, clamped to 0, and adrenaline 120 gives 1.4, clamped to 1. If max is below
        /// min, the range is negative and the factor falls as adrenaline rises.
        /// </summary>
        private float GetScale()
        {
            float range = m_balMaxAdrenaline - m_balMinAdrenaline;

            // A band narrower than 0.001 would divide by almost zero, so it is treated as a
            // switch: full effect once adrenaline reaches the max, none before.
            if (Mathf.Abs(range) < 0.001f)
                return GetCurrentAdrenaline() >= m_balMaxAdrenaline ? 1f : 0f;

            return Mathf.Clamp01((GetCurrentAdrenaline() - m_balMinAdrenaline) / range);
        }

        /// <summary>
        /// Rounds to two decimal places, so 1.23456 becomes 1.23. It is applied after almost every
        /// calculation here, so results carry at most two decimals, up to float precision.
        /// </summary>
        private static float Round2(float value)
        {
            return Mathf.Round(value * 100f) / 100f;
        }

        /// <summary>
        /// The "0.##" format drops trailing zeros, so 12.50 prints as 12.5 and 3 prints as 3. The
        /// decimal separator follows the current culture.
        /// </summary>
        private static string FormatNumber(float value)
        {
            return Round2(value).ToString("0.##");
        }

        /// <summary>
        /// Rounds first, then adds "+" only to positive results. Negatives keep their own minus
        /// sign, and a value that rounds to 0, such as 0.004, prints as plain 0.
        /// </summary>
        private static string SignedNumber(float value)
        {
            value = Round2(value);

            if (value > 0f)
                return "+" + value.ToString("0.##");

            return value.ToString("0.##");
        }

        private static string SignedPercent(float value)
        {
            return SignedNumber(value) + "%";
        }

        /// <summary>
        /// Only strings starting with "$" are treated as localization keys. Other text passes
        /// through unchanged, null or empty becomes an empty string, and a key is returned as is
        /// when no Localization instance exists.
        /// </summary>
        private static string Localize(string keyOrText)
        {
            if (string.IsNullOrEmpty(keyOrText))
                return "";

            if (!keyOrText.StartsWith("$"))
                return keyOrText;

            if (Localization.instance == null)
                return keyOrText;

            return Localization.instance.Localize(keyOrText);
        }

        /// <summary>
        /// Maps the fixed English stat labels used by AppendScalingStats to localization keys; any
        /// label not listed comes back unchanged.
        /// </summary>
        private static string LocalizedLabel(string label)
        {
            switch (label)
            {
                case "Health regen": return Localize("$tag_battleflow_stat_health_regen");
                case "Stamina regen": return Localize("$tag_battleflow_stat_stamina_regen");
                case "Eitr regen": return Localize("$tag_battleflow_stat_eitr_regen");
                case "Armor": return Localize("$tag_battleflow_stat_armor");
                case "Movement speed": return Localize("$tag_battleflow_stat_movement_speed");
                case "Swim speed": return Localize("$tag_battleflow_stat_swim_speed");
                case "Run stamina drain": return Localize("$tag_battleflow_stat_run_stamina_drain");
                case "Jump stamina use": return Localize("$tag_battleflow_stat_jump_stamina_use");
                case "Attack stamina use": return Localize("$tag_battleflow_stat_attack_stamina_use");
                case "Block stamina use": return Localize("$tag_battleflow_stat_block_stamina_use");
                case "Dodge stamina use": return Localize("$tag_battleflow_stat_dodge_stamina_use");
                case "Swim stamina use": return Localize("$tag_battleflow_stat_swim_stamina_use");
                case "Home item stamina use": return Localize("$tag_battleflow_stat_home_item_stamina_use");
                case "Sneak stamina use": return Localize("$tag_battleflow_stat_sneak_stamina_use");
                case "Timed block bonus": return Localize("$tag_battleflow_stat_timed_block_bonus");
                case "Adrenaline gain": return Localize("$tag_battleflow_stat_adrenaline_gain");
                case "Stagger": return Localize("$tag_battleflow_stat_stagger");
                case "Carry weight": return Localize("$tag_battleflow_stat_carry_weight");
                case "Fall damage": return Localize("$tag_battleflow_stat_fall_damage");
                case "Noise": return Localize("$tag_battleflow_stat_noise");
                case "Stealth": return Localize("$tag_battleflow_stat_stealth");
                case "Blunt damage": return Localize("$tag_battleflow_stat_blunt_damage");
                case "Slash damage": return Localize("$tag_battleflow_stat_slash_damage");
                case "Pierce damage": return Localize("$tag_battleflow_stat_pierce_damage");
                case "Chop damage": return Localize("$tag_battleflow_stat_chop_damage");
                case "Pickaxe damage": return Localize("$tag_battleflow_stat_pickaxe_damage");
                case "Fire damage": return Localize("$tag_battleflow_stat_fire_damage");
                case "Frost damage": return Localize("$tag_battleflow_stat_frost_damage");
                case "Lightning damage": return Localize("$tag_battleflow_stat_lightning_damage");
                case "Poison damage": return Localize("$tag_battleflow_stat_poison_damage");
                case "Spirit damage": return Localize("$tag_battleflow_stat_spirit_damage");
                default:
                    // Order matters here: "Skill gain X" also starts with "Skill ", so it is
                    // tested first. The text after the prefix, which is a skill enum name, is
                    // appended without localization.
                    if (label.StartsWith("Skill gain "))
                        return Localize("$tag_battleflow_stat_skill_gain") + " " + label.Substring("Skill gain ".Length);

                    if (label.StartsWith("Skill "))
                        return Localize("$tag_battleflow_stat_skill") + " " + label.Substring("Skill ".Length);

                    if (label.StartsWith("Damage "))
                        return Localize("$tag_battleflow_stat_damage") + " " + label.Substring("Damage ".Length);

                    return label;
            }
        }

        /// <summary>
        /// Scales an additive bonus by the current factor, so 0.2 at factor 0.5 gives 0.1.
        /// </summary>
        private float ScaleFloat(float value)
        {
            return Round2(value * GetScale());
        }

        /// <summary>
        /// Moves a multiplier from neutral 1 toward its target by the factor. For example, 1.5 at
        /// factor 0.5 gives 1.25, and 0.5 at factor 0.5 gives 0.75.
        /// </summary>
        private float ScaleMultiplier(float multiplier)
        {
            return Round2(Mathf.Lerp(1f, multiplier, GetScale()));
        }

        /// <summary>
        /// Applies a scaled regen multiplier to an incoming multiplier that may already include
        /// other effects.
        /// </summary>
        private void ApplyRegenMultiplier(ref float value, float targetMultiplier)
        {
            float scaledMultiplier = ScaleMultiplier(targetMultiplier);

            // Boosts add only their excess over 1 instead of multiplying, so value 1.2 with scaled
            // 1.25 becomes 1.45, not 1.5. Reductions multiply, so 1.2 with 0.75 becomes 0.9. At
            // factor 0 the scaled multiplier is exactly 1, and the value is only rounded.
            if (scaledMultiplier > 1f)
            {
                value = value + (scaledMultiplier - 1f);
            }
            else
            {
                value = value * scaledMultiplier;
            }

            value = Round2(value);
        }

        public override void ModifyHealthRegen(ref float regenMultiplier)
        {
            // An exact 1 means no regen change, so the value is left untouched and is not even
            // rounded. The stamina and eitr overrides below do the same.
            if (m_healthRegenMultiplier == 1f)
                return;

            ApplyRegenMultiplier(ref regenMultiplier, m_healthRegenMultiplier);
        }

        public override void ModifyStaminaRegen(ref float staminaRegen)
        {
            if (m_staminaRegenMultiplier == 1f)
                return;

            ApplyRegenMultiplier(ref staminaRegen, m_staminaRegenMultiplier);
        }

        public override void ModifyEitrRegen(ref float eitrRegen)
        {
            if (m_eitrRegenMultiplier == 1f)
                return;

            ApplyRegenMultiplier(ref eitrRegen, m_eitrRegenMultiplier);
        }

        /// <summary>
        /// The flat amount is added before the multiplier, so the multiplier also scales it. For
        /// example, armor 50, m_addArmor 10 and m_armorMultiplier 0.2 at factor 1 give (50+10)*1.2
        /// = 72. The result is rounded even when neither field is set.
        /// </summary>
        public override void ModifyArmorMods(ref float armor)
        {
            if (m_addArmor != 0f)
            {
                armor += ScaleFloat(m_addArmor);
            }

            if (m_armorMultiplier != 0f)
            {
                armor *= (1f + ScaleFloat(m_armorMultiplier));
            }

            armor = Round2(armor);
        }

        /// <summary>
        /// Both modifiers are fractions of baseSpeed, so baseSpeed 5 with m_speedModifier 0.1 at
        /// factor 0.5 adds 5*0.05 = 0.25. The swim part applies only while the character is
        /// swimming. The total is clamped so large negative modifiers stop at 0.
        /// </summary>
        public override void ModifySpeed(float baseSpeed, ref float speed, Character character, Vector3 dir)
        {
            float scale = GetScale();

            if (m_speedModifier != 0f)
            {
                speed += baseSpeed * Round2(m_speedModifier * scale);
            }

            if (m_swimSpeedModifier != 0f && character != null && character.IsSwimming())
            {
                speed += baseSpeed * Round2(m_swimSpeedModifier * scale);
            }

            if (speed < 0f)
                speed = 0f;

            speed = Round2(speed);
        }

        /// <summary>
        /// Adds a share of the base drain: baseDrain 10 with modifier -0.2 at factor 0.5 adds -1,
        /// turning an unmodified 10 into 9. The jump, attack, dodge, swim, home item and sneak
        /// overrides below follow the same pattern with their own field.
        /// </summary>
        public override void ModifyRunStaminaDrain(float baseDrain, ref float drain, Vector3 dir)
        {
            if (m_runStaminaDrainModifier == 0f)
                return;

            drain += baseDrain * ScaleFloat(m_runStaminaDrainModifier);
            drain = Round2(drain);
        }

        public override void ModifyJumpStaminaUsage(float baseStaminaUse, ref float staminaUse)
        {
            if (m_jumpStaminaUseModifier == 0f)
                return;

            staminaUse += baseStaminaUse * ScaleFloat(m_jumpStaminaUseModifier);
            staminaUse = Round2(staminaUse);
        }

        public override void ModifyAttackStaminaUsage(float baseStaminaUse, ref float staminaUse)
        {
            if (m_attackStaminaUseModifier == 0f)
                return;

            staminaUse += baseStaminaUse * ScaleFloat(m_attackStaminaUseModifier);
            staminaUse = Round2(staminaUse);
        }

        /// <summary>
        /// Block cost combines a scaled share of the base cost with a scaled flat amount. For
        /// example, base 20 with modifier 0.1 and flat 5 at factor 1 adds 2 + 5 = 7.
        /// </summary>
        public override void ModifyBlockStaminaUsage(float baseStaminaUse, ref float staminaUse)
        {
            if (m_blockStaminaUseModifier != 0f)
            {
                staminaUse += baseStaminaUse * ScaleFloat(m_blockStaminaUseModifier);
            }

            if (m_blockStaminaUseFlatValue != 0f)
            {
                staminaUse += ScaleFloat(m_blockStaminaUseFlatValue);
            }

            staminaUse = Round2(staminaUse);
        }

        public override void ModifyDodgeStaminaUsage(float baseStaminaUse, ref float staminaUse)
        {
            if (m_dodgeStaminaUseModifier == 0f)
                return;

            staminaUse += baseStaminaUse * ScaleFloat(m_dodgeStaminaUseModifier);
            staminaUse = Round2(staminaUse);
        }

        public override void ModifySwimStaminaUsage(float baseStaminaUse, ref float staminaUse)
        {
            if (m_swimStaminaUseModifier == 0f)
                return;

            staminaUse += baseStaminaUse * ScaleFloat(m_swimStaminaUseModifier);
            staminaUse = Round2(staminaUse);
        }

        public override void ModifyHomeItemStaminaUsage(float baseStaminaUse, ref float staminaUse)
        {
            if (m_homeItemStaminaUseModifier == 0f)
                return;

            staminaUse += baseStaminaUse * ScaleFloat(m_homeItemStaminaUseModifier);
            staminaUse = Round2(staminaUse);
        }

        public override void ModifySneakStaminaUsage(float baseStaminaUse, ref float staminaUse)
        {
            if (m_sneakStaminaUseModifier == 0f)
                return;

            staminaUse += baseStaminaUse * ScaleFloat(m_sneakStaminaUseModifier);
            staminaUse = Round2(staminaUse);
        }

        /// <summary>
        /// Multiplicative instead of additive: a bonus of 2 with m_timedBlockBonus 0.5 at factor
        /// 0.5 becomes 2*1.25 = 2.5.
        /// </summary>
        public override void ModifyTimedBlockBonus(ref float timedBlockBonus)
        {
            if (m_timedBlockBonus == 0f)
                return;

            timedBlockBonus *= (1f + ScaleFloat(m_timedBlockBonus));
            timedBlockBonus = Round2(timedBlockBonus);
        }

        /// <summary>
        /// Adds a scaled share of baseValue, in the same way as the stamina modifiers;
        /// ModifyStagger below works identically.
        /// </summary>
        public override void ModifyAdrenaline(float baseValue, ref float use)
        {
            if (m_adrenalineModifier == 0f)
                return;

            use += baseValue * ScaleFloat(m_adrenalineModifier);
            use = Round2(use);
        }

        public override void ModifyStagger(float baseValue, ref float use)
        {
            if (m_staggerModifier == 0f)
                return;

            use += baseValue * ScaleFloat(m_staggerModifier);
            use = Round2(use);
        }

        /// <summary>
        /// None disables the bonus, All matches every skill, and any other value matches only that
        /// skill. The scaled modifier is added to the incoming value.
        /// </summary>
        public override void ModifyRaiseSkill(Skills.SkillType skill, ref float value)
        {
            if (m_raiseSkill != Skills.SkillType.None && (m_raiseSkill == Skills.SkillType.All || m_raiseSkill == skill))
            {
                value += ScaleFloat(m_raiseSkillModifier);
                value = Round2(value);
            }
        }

        /// <summary>
        /// The two skill slots are checked independently. If both name the same skill, or one of
        /// them is All, both amounts are added.
        /// </summary>
        public override void ModifySkillLevel(Skills.SkillType skill, ref float value)
        {
            if (m_skillLevel != Skills.SkillType.None && (m_skillLevel == Skills.SkillType.All || m_skillLevel == skill))
            {
                value += ScaleFloat(m_skillLevelModifier);
            }

            if (m_skillLevel2 != Skills.SkillType.None && (m_skillLevel2 == Skills.SkillType.All || m_skillLevel2 == skill))
            {
                value += ScaleFloat(m_skillLevelModifier2);
            }

            value = Round2(value);
        }

        /// <summary>
        /// Each axis gets its own fraction of the base jump vector. The per-axis factors are
        /// rounded, but the resulting vector is not.
        /// </summary>
        public override void ModifyJump(Vector3 baseJump, ref Vector3 jump)
        {
            float scale = GetScale();

            if (m_jumpModifier != Vector3.zero)
            {
                jump += new Vector3(
                    baseJump.x * Round2(m_jumpModifier.x * scale),
                    baseJump.y * Round2(m_jumpModifier.y * scale),
                    baseJump.z * Round2(m_jumpModifier.z * scale));
            }
        }

        public override void ModifyFallDamage(float baseDamage, ref float damage)
        {
            if (m_fallDamageModifier != 0f)
            {
                damage += baseDamage * ScaleFloat(m_fallDamageModifier);
            }

            // Damage is clamped at 0. With a modifier of -1.5 at factor 1, damage starting at base
            // 10 would otherwise become -5.
            if (damage < 0f)
                damage = 0f;

            damage = Round2(damage);
        }

        /// <summary>
        /// The carry weight bonus is a flat amount, not a share of baseLimit, and a negative result
        /// is clamped to 0.
        /// </summary>
        public override void ModifyMaxCarryWeight(float baseLimit, ref float limit)
        {
            if (m_addMaxCarryWeight != 0f)
            {
                limit += ScaleFloat(m_addMaxCarryWeight);
            }

            if (limit < 0f)
                limit = 0f;

            limit = Round2(limit);
        }

        /// <summary>
        /// Noise, and stealth below, follow the shared pattern of adding a scaled share of the base
        /// value.
        /// </summary>
        public override void ModifyNoise(float baseNoise, ref float noise)
        {
            if (m_noiseModifier == 0f)
                return;

            noise += baseNoise * ScaleFloat(m_noiseModifier);
            noise = Round2(noise);
        }

        public override void ModifyStealth(float baseStealth, ref float stealth)
        {
            if (m_stealthModifier == 0f)
                return;

            stealth += baseStealth * ScaleFloat(m_stealthModifier);
            stealth = Round2(stealth);
        }

        /// <summary>
        /// A null hit is ignored. The skill check matches the one in ModifyRaiseSkill, and the
        /// damage multiplier is lerped from 1, so m_damageModifier 1.3 at factor 0.5 calls
        /// Modify(1.15).
        /// </summary>
        public override void ModifyAttack(Skills.SkillType skill, ref HitData hitData)
        {
            if (hitData == null)
                return;

            float scale = GetScale();

            if (m_modifyAttackSkill != Skills.SkillType.None && (m_modifyAttackSkill == Skills.SkillType.All || m_modifyAttackSkill == skill))
            {
                hitData.m_damage.Modify(Round2(Mathf.Lerp(1f, m_damageModifier, scale)));
            }

            // Percentage damage is applied only when at least one damage type is non-zero. Each
            // type is scaled by the same factor, so blunt 0.2 at factor 0.5 becomes 0.1, before
            // the set is passed to Modify.
            if (!IsEmptyDamageTypes(m_percentigeDamageModifiers))
            {
                HitData.DamageTypes scaledDamage = m_percentigeDamageModifiers;

                scaledDamage.m_blunt = Round2(scaledDamage.m_blunt * scale);
                scaledDamage.m_slash = Round2(scaledDamage.m_slash * scale);
                scaledDamage.m_pierce = Round2(scaledDamage.m_pierce * scale);
                scaledDamage.m_chop = Round2(scaledDamage.m_chop * scale);
                scaledDamage.m_pickaxe = Round2(scaledDamage.m_pickaxe * scale);
                scaledDamage.m_fire = Round2(scaledDamage.m_fire * scale);
                scaledDamage.m_frost = Round2(scaledDamage.m_frost * scale);
                scaledDamage.m_lightning = Round2(scaledDamage.m_lightning * scale);
                scaledDamage.m_poison = Round2(scaledDamage.m_poison * scale);
                scaledDamage.m_spirit = Round2(scaledDamage.m_spirit * scale);

                hitData.m_damage.Modify(scaledDamage);
            }
        }

        /// <summary>
        /// True only when all ten damage fields are exactly zero.
        /// </summary>
        private static bool IsEmptyDamageTypes(HitData.DamageTypes damage)
        {
            return damage.m_blunt == 0f
                && damage.m_slash == 0f
                && damage.m_pierce == 0f
                && damage.m_chop == 0f
                && damage.m_pickaxe == 0f
                && damage.m_fire == 0f
                && damage.m_frost == 0f
                && damage.m_lightning == 0f
                && damage.m_poison == 0f
                && damage.m_spirit == 0f;
        }

        /// <summary>
        /// The empty body means this class adds nothing to the damage modifiers it receives.
        /// </summary>
        public override void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
        {
        }

        /// <summary>
        /// Builds the tooltip in this order: the localized m_tooltip text followed by a blank line,
        /// an orange header and a description, the optional adrenaline and power lines, and then
        /// the optional per-stat list.
        /// </summary>
        public override string GetTooltipString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);

            if (!string.IsNullOrEmpty(m_tooltip))
            {
                sb.Append(Localize(m_tooltip));
                sb.Append("\n\n");
            }

            sb.Append("<color=orange>");
            sb.Append(Localize("$tag_battleflow_scaling_header"));
            sb.Append("</color>\n");
            sb.Append(Localize("$tag_battleflow_scaling_description"));
            sb.Append("\n");

            if (m_balShowCurrentBonus)
            {
                // Adrenaline is shown against the player's own maximum, while the power percentage
                // comes from the configured band. So 75/100 with a band of 50 to 100 shows 50%.
                float currentAdrenaline = GetCurrentAdrenaline();
                float maxAdrenaline = GetMaxAdrenaline();
                float currentPowerPercent = GetScale() * 100f;

                sb.Append(Localize("$tag_battleflow_current_adrenaline"));
                sb.Append(": <color=orange>");
                sb.Append(FormatNumber(currentAdrenaline));
                sb.Append("/");
                sb.Append(FormatNumber(maxAdrenaline));
                sb.Append("</color>\n");

                sb.Append(Localize("$tag_battleflow_current_power"));
                sb.Append(": <color=orange>");
                sb.Append(FormatNumber(currentPowerPercent));
                sb.Append("%</color>\n");
            }

            if (m_balShowScalingStats)
            {
                sb.Append("\n");
                AppendScalingStats(sb);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each call adds a line only when its bonus differs from neutral. Armor and block stamina
        /// can each produce two lines, one flat and one percent. Fractional modifiers are
        /// multiplied by 100 for display, so 0.15 shows as +15%.
        /// </summary>
        private void AppendScalingStats(System.Text.StringBuilder sb)
        {
            AppendPercentCurrentRangeIfNotDefault(sb, "Health regen", m_healthRegenMultiplier, 1f);
            AppendPercentCurrentRangeIfNotDefault(sb, "Stamina regen", m_staminaRegenMultiplier, 1f);
            AppendPercentCurrentRangeIfNotDefault(sb, "Eitr regen", m_eitrRegenMultiplier, 1f);

            AppendFlatCurrentRangeIfNotZero(sb, "Armor", m_addArmor);
            AppendPercentCurrentRangeIfNotZero(sb, "Armor", m_armorMultiplier * 100f);

            AppendPercentCurrentRangeIfNotZero(sb, "Movement speed", m_speedModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Swim speed", m_swimSpeedModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Run stamina drain", m_runStaminaDrainModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Jump stamina use", m_jumpStaminaUseModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Attack stamina use", m_attackStaminaUseModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Block stamina use", m_blockStaminaUseModifier * 100f);
            AppendFlatCurrentRangeIfNotZero(sb, "Block stamina use", m_blockStaminaUseFlatValue);
            AppendPercentCurrentRangeIfNotZero(sb, "Dodge stamina use", m_dodgeStaminaUseModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Swim stamina use", m_swimStaminaUseModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Home item stamina use", m_homeItemStaminaUseModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Sneak stamina use", m_sneakStaminaUseModifier * 100f);

            AppendPercentCurrentRangeIfNotZero(sb, "Timed block bonus", m_timedBlockBonus * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Adrenaline gain", m_adrenalineModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Stagger", m_staggerModifier * 100f);

            AppendFlatCurrentRangeIfNotZero(sb, "Carry weight", m_addMaxCarryWeight);
            AppendPercentCurrentRangeIfNotZero(sb, "Fall damage", m_fallDamageModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Noise", m_noiseModifier * 100f);
            AppendPercentCurrentRangeIfNotZero(sb, "Stealth", m_stealthModifier * 100f);

            // Skill lines are built as a prefix plus the enum name, and LocalizedLabel later
            // splits them back into a localized prefix and the raw name.
            if (m_skillLevel != Skills.SkillType.None)
                AppendFlatCurrentRangeIfNotZero(sb, "Skill " + m_skillLevel.ToString(), m_skillLevelModifier);

            if (m_skillLevel2 != Skills.SkillType.None)
                AppendFlatCurrentRangeIfNotZero(sb, "Skill " + m_skillLevel2.ToString(), m_skillLevelModifier2);

            if (m_raiseSkill != Skills.SkillType.None)
                AppendPercentCurrentRangeIfNotZero(sb, "Skill gain " + m_raiseSkill.ToString(), m_raiseSkillModifier * 100f);

            // The attack multiplier is shown as its offset from 1, so 1.3 reads +30% and 0.8 reads
            // -20%.
            if (m_modifyAttackSkill != Skills.SkillType.None && m_damageModifier != 1f)
                AppendPercentCurrentRangeIfNotZero(sb, "Damage " + m_modifyAttackSkill.ToString(), (m_damageModifier - 1f) * 100f);

            AppendDamageTypeRange(sb, "Blunt damage", m_percentigeDamageModifiers.m_blunt);
            AppendDamageTypeRange(sb, "Slash damage", m_percentigeDamageModifiers.m_slash);
            AppendDamageTypeRange(sb, "Pierce damage", m_percentigeDamageModifiers.m_pierce);
            AppendDamageTypeRange(sb, "Chop damage", m_percentigeDamageModifiers.m_chop);
            AppendDamageTypeRange(sb, "Pickaxe damage", m_percentigeDamageModifiers.m_pickaxe);
            AppendDamageTypeRange(sb, "Fire damage", m_percentigeDamageModifiers.m_fire);
            AppendDamageTypeRange(sb, "Frost damage", m_percentigeDamageModifiers.m_frost);
            AppendDamageTypeRange(sb, "Lightning damage", m_percentigeDamageModifiers.m_lightning);
            AppendDamageTypeRange(sb, "Poison damage", m_percentigeDamageModifiers.m_poison);
            AppendDamageTypeRange(sb, "Spirit damage", m_percentigeDamageModifiers.m_spirit);
        }

        /// <summary>
        /// Skips damage types that are zero and lists the others as percentages.
        /// </summary>
        private void AppendDamageTypeRange(System.Text.StringBuilder sb, string label, float value)
        {
            if (value == 0f)
                return;

            AppendPercentCurrentRangeIfNotZero(sb, label, value * 100f);
        }

        /// <summary>
        /// Shows a multiplier as its distance from the default in percent, so 1.5 against a default
        /// of 1 becomes +50%.
        /// </summary>
        private void AppendPercentCurrentRangeIfNotDefault(System.Text.StringBuilder sb, string label, float multiplier, float defaultValue)
        {
            if (multiplier == defaultValue)
                return;

            AppendPercentCurrentRangeIfNotZero(sb, label, (multiplier - defaultValue) * 100f);
        }

        /// <summary>
        /// Prints current over maximum, so max 20 at factor 0.25 shows "+5 / +20". The current
        /// value recomputes the factor, so it reflects adrenaline at the moment the tooltip is
        /// built.
        /// </summary>
        private void AppendFlatCurrentRangeIfNotZero(System.Text.StringBuilder sb, string label, float max)
        {
            if (max == 0f)
                return;

            float current = Round2(max * GetScale());

            sb.Append(LocalizedLabel(label));
            sb.Append(": <color=orange>");
            sb.Append(SignedNumber(current));
            sb.Append(" / ");
            sb.Append(SignedNumber(max));
            sb.Append("</color>\n");
        }

        /// <summary>
        /// Same layout as the flat version but with percent signs, so -20 at factor 0.5 shows "-10%
        /// / -20%".
        /// </summary>
        private void AppendPercentCurrentRangeIfNotZero(System.Text.StringBuilder sb, string label, float maxPercent)
        {
            if (maxPercent == 0f)
                return;

            float current = Round2(maxPercent * GetScale());

            sb.Append(LocalizedLabel(label));
            sb.Append(": <color=orange>");
            sb.Append(SignedPercent(current));
            sb.Append(" / ");
            sb.Append(SignedPercent(maxPercent));
            sb.Append("</color>\n");
        }
    }
}
