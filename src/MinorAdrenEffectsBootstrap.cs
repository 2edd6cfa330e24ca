/*
 * Registers nine weapon-family adrenaline status effects in ObjectDB as plain SE_Stats, each using
 * the icon of a representative weapon. Install returns early once all nine are present; otherwise
 * it adds the missing ones and clears AdrenalineRuntime's cache. An effect whose weapon icon
 * cannot be found is not registered, so Install retries it on every later call until the icon
 * resolves. MinorAdrenManager calls Install and the public HasSE before it applies any of these
 * effects.
 */
using UnityEngine;

namespace TelsaTo
{
    public static class MinorAdrenEffectsBootstrap
    {
        /// <summary>
        /// True only after a pass found all nine effects; it is rechecked with HasAll on each call.
        /// </summary>
        private static bool _installed;

        public static void Install()
        {
            ObjectDB odb = ObjectDB.instance;
            // Requires loaded items because every icon is taken from an item prefab; with an empty
            // item list every registration would be skipped.
            if (!IsObjectDBReady(odb))
            {
                BattleFlowDebug.Log("MinorAdrenEffects bootstrap skipped, ObjectDB not ready");
                return;
            }

            if (_installed && HasAll(odb))
            {
                return;
            }

            EnsureAll(odb);
            // Stays false if any icon was missing, so the next call tries again.
            _installed = HasAll(odb);
            AdrenalineRuntime.ClearCache();

            if (_installed)
            {
                BattleFlowDebug.Log("Minor adrenaline effects registered");
            }
            else
            {
                BattleFlowDebug.Warning("Not all minor adrenaline effects were registered");
            }
        }

        private static bool IsObjectDBReady(ObjectDB odb)
        {
            return odb != null && odb.m_StatusEffects != null && odb.m_items != null && odb.m_items.Count > 0;
        }

        private static bool HasAll(ObjectDB odb)
        {
            return HasSE(odb, "SE_MinorAdren_Sword") &&
                   HasSE(odb, "SE_MinorAdren_Axe") &&
                   HasSE(odb, "SE_MinorAdren_Mace") &&
                   HasSE(odb, "SE_MinorAdren_Knife") &&
                   HasSE(odb, "SE_MinorAdren_Spear") &&
                   HasSE(odb, "SE_MinorAdren_Polearm") &&
                   HasSE(odb, "SE_MinorAdren_Bow") &&
                   HasSE(odb, "SE_MinorAdren_Crossbow") &&
                   HasSE(odb, "SE_MinorAdren_Staff");
        }

        public static bool HasSE(string name)
        {
            // The null-safe entry for other classes; the private overload assumes a non-null
            // ObjectDB.
            return ObjectDB.instance != null && HasSE(ObjectDB.instance, name);
        }

        private static bool HasSE(ObjectDB odb, string name)
        {
            int hash = BrivovelHashCompat.StableHash(name);
            // Tries the hash lookup first, then scans by object name, so an entry appended to the
            // list is found even when the hash lookup misses it.
            if (odb.GetStatusEffect(hash) != null) return true;
            if (odb.m_StatusEffects == null) return false;

            for (int i = 0; i < odb.m_StatusEffects.Count; i++)
            {
                StatusEffect se = odb.m_StatusEffects[i];
                if (se != null && se.name == name) return true;
            }
            return false;
        }

        private static Sprite WeaponIcon(ObjectDB odb, string prefabName)
        {
            Sprite icon = BattleFlowIconHelper.GetIcon(odb, prefabName);
            if (icon == null)
            {
                // Only warns here; EnsureSE is what skips the effect when the icon is null.
                BattleFlowDebug.Warning("[MinorAdrenEffects] Missing weapon icon prefab/icon: " + prefabName);
            }
            return icon;
        }

        /// <summary>
        /// Each call below skips an effect that is already present, so a rerun fills only the gaps;
        /// every effect lasts 10 seconds.
        /// </summary>
        private static void EnsureAll(ObjectDB odb)
        {
            // Damage and stamina regen are multipliers where 1.10 means +10%; the other values are
            // offsets added to the stat, e.g. -0.20 lowers attack stamina use by a fifth.
            EnsureSE(odb, "SE_MinorAdren_Sword", WeaponIcon(odb, "SwordBronze"),
                10f, "Adrenaline surge (1H Sword): +10% damage, -20% attack stamina",
                damage: 1.10f, attackStamina: -0.20f);

            EnsureSE(odb, "SE_MinorAdren_Axe", WeaponIcon(odb, "AxeIron"),
                10f, "Adrenaline surge (1H Axe): +10% damage, +30% stagger",
                damage: 1.10f, stagger: 0.20f);

            // A damage of 1.0 equals the default and is left unset by EnsureSE, so this effect
            // changes only stagger and block stamina.
            EnsureSE(odb, "SE_MinorAdren_Mace", WeaponIcon(odb, "MaceIron"),
                10f, "Adrenaline surge (Mace): +20% stagger, -20% block stamina",
                damage: 1.0f, blockStamina: -0.20f, stagger: 0.10f);

            EnsureSE(odb, "SE_MinorAdren_Knife", WeaponIcon(odb, "KnifeCopper"),
                10f, "Adrenaline surge (Knife): +15% move speed, +15% damage",
                damage: 1.15f, speed: 0.15f);

            EnsureSE(odb, "SE_MinorAdren_Spear", WeaponIcon(odb, "SpearBronze"),
                10f, "Adrenaline surge (Spear): +15% move speed, -15% attack stamina",
                attackStamina: -0.15f, speed: 0.15f);

            EnsureSE(odb, "SE_MinorAdren_Polearm", WeaponIcon(odb, "AtgeirBronze"),
                10f, "Adrenaline surge (Atgeir): +15% damage, +15% parry bonus",
                damage: 1.15f, parryBonus: 0.15f);

            EnsureSE(odb, "SE_MinorAdren_Bow", WeaponIcon(odb, "Bow"),
                10f, "Adrenaline surge (Bow): -15% draw stamina, +15% move speed",
                attackStamina: -0.15f, speed: 0.15f);

            EnsureSE(odb, "SE_MinorAdren_Crossbow", WeaponIcon(odb, "CrossbowArbalest"),
                10f, "Adrenaline surge (Crossbow): +5% damage, +25% stagger",
                damage: 1.05f, stagger: 0.25f);

            EnsureSE(odb, "SE_MinorAdren_Staff", WeaponIcon(odb, "StaffFireball"),
                10f, "Adrenaline surge (Staff): +15% damage, +15% stamina regen",
                damage: 1.15f, staminaRegen: 1.15f);
        }

        /// <summary>
        /// Creates and appends one SE_Stats unless it already exists or has no icon. The defaults
        /// are neutral values, 1 for damage and stamina regen and 0 for the rest, and only
        /// arguments that differ from them are written, so untouched fields keep the SE_Stats
        /// defaults.
        /// </summary>
        private static void EnsureSE(
            ObjectDB odb,
            string name,
            Sprite icon,
            float ttl,
            string tooltip,
            float damage = 1f,
            float attackStamina = 0f,
            float blockStamina = 0f,
            float speed = 0f,
            float stagger = 0f,
            float parryBonus = 0f,
            float staminaRegen = 1f)
        {
            if (HasSE(odb, name)) return;
            if (icon == null)
            {
                BattleFlowDebug.Warning("[MinorAdrenEffects] Status effect " + name + " missing weapon icon, skipping registration");
                return;
            }

            SE_Stats se = ScriptableObject.CreateInstance<SE_Stats>();
            se.name = name;
            // The display name and tooltip are localization tokens built from the effect name,
            // e.g. SE_MinorAdren_Bow gives $tag_SE_MinorAdren_Bow_name_bal.
            se.m_name = "$tag_" + name + "_name_bal";
            se.m_tooltip = "$tag_" + name + "_tooltip_bal";
            se.m_icon = icon;
            se.m_ttl = ttl;
            se.m_flashIcon = true;

            if (damage != 1f) se.m_damageModifier = damage;
            if (attackStamina != 0f) se.m_attackStaminaUseModifier = attackStamina;
            if (blockStamina != 0f) se.m_blockStaminaUseModifier = blockStamina;
            if (speed != 0f) se.m_speedModifier = speed;
            if (stagger != 0f) se.m_staggerModifier = stagger;
            // The parry bonus is stored in the timed-block bonus field.
            if (parryBonus != 0f) se.m_timedBlockBonus = parryBonus;
            if (staminaRegen != 1f) se.m_staminaRegenMultiplier = staminaRegen;

            // Appended directly to the live list, which is what the name scan in HasSE relies on.
            odb.m_StatusEffects.Add(se);
            Debug.Log("TelsaTo: Registered " + name + " using weapon icon");
        }
    }
}
