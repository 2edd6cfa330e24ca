/*
 * Turns each registry definition into a new status-effect asset, registers it in ObjectDB's status
 * list and installs it as the equip status of the matching item prefab. Initialize walks the
 * definitions in order. ApplyDefinition finds the prefab by name and then by stable hash,
 * CreateStatus builds the status from the definition's stats or from a copied SE_Stats, and
 * ApplyCommonDefinition then stamps naming, icon, scaling range and passive timing. The status
 * then replaces any same-named ObjectDB entry and becomes the item's equip status. The id of the
 * last processed ObjectDB makes repeat calls on it no-ops; Reset forgets that id and rebuilds the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace TelsaTo
{
    public static class TrinketStatusService
    {
        /// <summary>
        /// 0 is both the initial value and the value Reset restores, so any ObjectDB with a
        /// different instance id gets a full pass.
        /// </summary>
        private static int _initializedObjectDbInstanceId;

        public static void Initialize()
        {
            // Nothing is recorded here, so a later call once ObjectDB exists still runs.
            if (ObjectDB.instance == null)
            {
                Debug.LogWarning("TelsaTo: TrinketStatusService skipped - ObjectDB is null");
                return;
            }

            int objectDbInstanceId = ObjectDB.instance.GetInstanceID();
            // Each pass creates new status instances, so skipping on the same ObjectDB avoids
            // replacing the ones already installed.
            if (_initializedObjectDbInstanceId == objectDbInstanceId)
                return;

            var definitions = TrinketStatusRegistry.GetDefinitions();
            int applied = 0;

            // Failures are counted rather than fatal, so one missing prefab does not stop the
            // rest; with one of 14 missing, the log reads "Applied statuses: 13/14".
            for (int i = 0; i < definitions.Count; i++)
            {
                if (ApplyDefinition(definitions[i]))
                    applied++;
            }

            // Recorded even when some definitions failed, so those are not retried against this
            // ObjectDB until Reset.
            _initializedObjectDbInstanceId = objectDbInstanceId;
            Debug.Log("TelsaTo: TrinketStatusService initialized. Applied statuses: " + applied + "/" + definitions.Count);
        }

        public static void Reset()
        {
            _initializedObjectDbInstanceId = 0;
            // Rebuild creates fresh definitions, so the next Initialize applies them even to the
            // same ObjectDB.
            TrinketStatusRegistry.Rebuild();
        }

        /// <summary>
        /// Returns true only after the status is both in ObjectDB's list and set on the item. Each
        /// earlier failure logs the prefab name and returns false without changing the item.
        /// </summary>
        private static bool ApplyDefinition(TrinketStatusDefinition def)
        {
            if (def == null)
                return false;

            GameObject prefab = ObjectDB.instance.GetItemPrefab(def.ItemPrefab);
            if (prefab == null)
                prefab = ObjectDB.instance.GetItemPrefab(BrivovelHashCompat.StableHash(def.ItemPrefab));

            if (prefab == null)
            {
                Debug.LogWarning("TelsaTo: Trinket item prefab not found - " + def.ItemPrefab);
                return false;
            }

            ItemDrop itemDrop = prefab.GetComponent<ItemDrop>();
            if (itemDrop == null || itemDrop.m_itemData.m_shared == null)
            {
                Debug.LogWarning("TelsaTo: ItemDrop/shared missing on trinket - " + def.ItemPrefab);
                return false;
            }

            // Null is possible only in copy mode, when no source SE_Stats can be found.
            SE_Stats_Scaling_Bal status = CreateStatus(def, itemDrop);
            if (status == null)
            {
                Debug.LogWarning("TelsaTo: Failed to create status for " + def.ItemPrefab);
                return false;
            }

            RegisterStatusEffect(status);
            AssignStatusToItem(def, itemDrop, status);

            Debug.Log("TelsaTo: Applied " + status.name + " to " + def.ItemPrefab);
            return true;
        }

        private static SE_Stats_Scaling_Bal CreateStatus(TrinketStatusDefinition def, ItemDrop itemDrop)
        {
            // A new asset is created on every call, even when the copy path then gives up and
            // returns null.
            SE_Stats_Scaling_Bal status = ScriptableObject.CreateInstance<SE_Stats_Scaling_Bal>();

            // Both paths end in ApplyCommonDefinition, so its name, text, icon, scaling and timing
            // values win over anything either path set.
            if (def.BuildMode == TrinketStatusBuildMode.CopyExistingSanitized)
            {
                SE_Stats source = FindSourceStatus(def, itemDrop);
                if (source == null)
                {
                    Debug.LogWarning("TelsaTo: Source SE_Stats not found for " +
                                     def.ItemPrefab + " / " + def.SourceStatusName);
                    return null;
                }

                CopySEStats(source, status, def);
            }
            else
            {
                BuildSEStatsFromDefinition(def, status, itemDrop);
            }

            ApplyCommonDefinition(def, status, itemDrop);
            return status;
        }

        /// <summary>
        /// Search order: the item's current equip status, then its full-adrenaline status, then
        /// ObjectDB's list matched by asset name or m_name. The first list match ends the search,
        /// so a match that is not SE_Stats yields null.
        /// </summary>
        private static SE_Stats FindSourceStatus(TrinketStatusDefinition def, ItemDrop itemDrop)
        {
            StatusEffect current = itemDrop.m_itemData.m_shared.m_equipStatusEffect;
            if (current is SE_Stats currentStats)
                return currentStats;

            StatusEffect adrenaline = itemDrop.m_itemData.m_shared.m_fullAdrenalineSE;
            if (adrenaline is SE_Stats adrenalineStats)
                return adrenalineStats;

            // Fallback: search ObjectDB by asset name.
            if (ObjectDB.instance.m_StatusEffects == null)
                return null;

            for (int i = 0; i < ObjectDB.instance.m_StatusEffects.Count; i++)
            {
                StatusEffect se = ObjectDB.instance.m_StatusEffects[i];
                if (se == null)
                    continue;

                if (se.name == def.SourceStatusName || se.m_name == def.SourceStatusName)
                    return se as SE_Stats;
            }

            return null;
        }

        private static void AssignStatusToItem(TrinketStatusDefinition def, ItemDrop itemDrop, StatusEffect status)
        {
            ItemDrop.ItemData.SharedData shared = itemDrop.m_itemData.m_shared;

            // Runs before the equip status is set; the reflection sweep only touches field names
            // containing "adrenaline", so m_equipStatusEffect is not reset by it.
            if (def.ClearItemAdrenalineFields)
                ClearSharedAdrenalineFields(shared);

            if (def.ClearFullAdrenalineStatus)
                shared.m_fullAdrenalineSE = null;

            shared.m_equipStatusEffect = status;
        }

        /// <summary>
        /// Every instance field of SharedData whose lowercased name contains "adrenaline" is reset
        /// according to its exact type. A float becomes 0f, an int 0, a bool false and a
        /// StatusEffect null. Fields of other types are left as they are.
        /// </summary>
        private static void ClearSharedAdrenalineFields(ItemDrop.ItemData.SharedData shared)
        {
            if (shared == null)
                return;

            // Known field is StatusEffect reference.
            shared.m_fullAdrenalineSE = null;

            FieldInfo[] fields = typeof(ItemDrop.ItemData.SharedData)
                .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                string name = field.Name.ToLowerInvariant();

                if (!name.Contains("adrenaline"))
                    continue;

                // The exact type comparison means a field typed as a StatusEffect subclass does
                // not match and keeps its value.
                if (field.FieldType == typeof(StatusEffect))
                {
                    field.SetValue(shared, null);
                }
                else if (field.FieldType == typeof(float))
                {
                    field.SetValue(shared, 0f);
                }
                else if (field.FieldType == typeof(int))
                {
                    field.SetValue(shared, 0);
                }
                else if (field.FieldType == typeof(bool))
                {
                    field.SetValue(shared, false);
                }
            }
        }

        private static void ApplyCommonDefinition(TrinketStatusDefinition def, SE_Stats_Scaling_Bal status, ItemDrop itemDrop)
        {
            // This asset name is the key RegisterStatusEffect matches on when replacing an
            // existing entry.
            status.name = def.NewStatusName;
            status.m_name = string.IsNullOrEmpty(def.DisplayName) ? "$tag_" + def.NewStatusName + "_name_bal" : def.DisplayName;
            status.m_tooltip = string.IsNullOrEmpty(def.Tooltip) ? "$tag_" + def.NewStatusName + "_tooltip_bal" : def.Tooltip;

            // Inherit icon if present
            if (itemDrop.m_itemData.m_shared.m_icons != null && itemDrop.m_itemData.m_shared.m_icons.Length > 0)
                status.m_icon = itemDrop.m_itemData.m_shared.m_icons[0];

            // Scaling settings
            status.m_balMode = TrinketScalingMode.PassiveScaling;
            status.m_balMinAdrenaline = def.MinAdrenaline;
            status.m_balMaxAdrenaline = def.MaxAdrenaline;

            // Keep this passive and equip-like, avoid timed self-status / start/stop spam
            status.m_ttl = 0f;
            status.m_cooldown = 0f;
            status.m_startMessage = "";
            status.m_stopMessage = "";
            status.m_repeatMessage = "";
            status.m_repeatInterval = 0f;
        }

        /// <summary>
        /// The name, tooltip and icon set here are set again later by ApplyCommonDefinition; the
        /// lasting effect of this method comes from ApplyDefinitionStats.
        /// </summary>
        private static void BuildSEStatsFromDefinition(
            TrinketStatusDefinition def,
            SE_Stats_Scaling_Bal status,
            ItemDrop itemDrop)
        {
            status.m_name = string.IsNullOrEmpty(def.DisplayName) ? "$tag_" + def.NewStatusName + "_name_bal" : def.DisplayName;
            status.m_tooltip = string.IsNullOrEmpty(def.Tooltip) ? "$tag_" + def.NewStatusName + "_tooltip_bal" : def.Tooltip;

            if (itemDrop.m_itemData.m_shared.m_icons != null && itemDrop.m_itemData.m_shared.m_icons.Length > 0)
                status.m_icon = itemDrop.m_itemData.m_shared.m_icons[0];

            ApplyDefinitionStats(def, status);
        }

        /// <summary>
        /// Stats are copied one-for-one with no scaling or clamping, so bronze's
        /// HealthRegenMultiplier 1.10 becomes m_healthRegenMultiplier 1.10. Stats a definition
        /// never sets take whatever value the definition holds for them.
        /// </summary>
        private static void ApplyDefinitionStats(TrinketStatusDefinition def, SE_Stats_Scaling_Bal status)
        {
            status.m_healthRegenMultiplier = def.HealthRegenMultiplier;
            status.m_staminaRegenMultiplier = def.StaminaRegenMultiplier;
            status.m_eitrRegenMultiplier = def.EitrRegenMultiplier;

            // No gain/loss on equip
            status.m_healthUpFront = 0f;
            status.m_staminaUpFront = 0f;
            status.m_eitrUpFront = 0f;
            status.m_adrenalineUpFront = 0f;

            status.m_addArmor = def.AddArmor;
            status.m_armorMultiplier = def.ArmorMultiplier;

            status.m_speedModifier = def.SpeedModifier;
            status.m_swimSpeedModifier = def.SwimSpeedModifier;
            status.m_swimStaminaUseModifier = def.SwimStaminaUseModifier;

            status.m_dodgeStaminaUseModifier = def.DodgeStaminaUseModifier;
            status.m_runStaminaDrainModifier = def.RunStaminaDrainModifier;
            status.m_jumpStaminaUseModifier = def.JumpStaminaUseModifier;
            status.m_attackStaminaUseModifier = def.AttackStaminaUseModifier;
            status.m_blockStaminaUseModifier = def.BlockStaminaUseModifier;
            status.m_blockStaminaUseFlatValue = def.BlockStaminaUseFlatValue;
            status.m_homeItemStaminaUseModifier = def.HomeItemStaminaUseModifier;
            status.m_sneakStaminaUseModifier = def.SneakStaminaUseModifier;
            status.m_runStaminaUseModifier = def.RunStaminaUseModifier;
            status.m_timedBlockBonus = def.TimedBlockBonus;
            status.m_adrenalineModifier = def.AdrenalineModifier;
            status.m_staggerModifier = def.StaggerModifier;

            status.m_addMaxCarryWeight = def.AddMaxCarryWeight;
            status.m_fallDamageModifier = def.FallDamageModifier;
            status.m_jumpModifier = def.JumpModifier;

            status.m_raiseSkill = def.RaiseSkill;
            status.m_raiseSkillModifier = def.RaiseSkillModifier;
            status.m_skillLevel = def.SkillLevel;
            status.m_skillLevelModifier = def.SkillLevelModifier;
            status.m_skillLevel2 = def.SkillLevel2;
            status.m_skillLevelModifier2 = def.SkillLevelModifier2;
            status.m_modifyAttackSkill = def.ModifyAttackSkill;

            status.m_damageModifier = def.DamageModifier;
            status.m_percentigeDamageModifiers = def.PercentageDamageModifiers;

            // Prevent any source pollution
            status.m_mods = new List<HitData.DamageModPair>();
        }

        /// <summary>
        /// Matches on asset name and replaces the entry in place, keeping its list position;
        /// otherwise it appends. After Reset and a second Initialize, the
        /// SE_TrinketBronzeHealth_SCALING entry is replaced rather than added a second time.
        /// </summary>
        private static void RegisterStatusEffect(StatusEffect status)
        {
            if (status == null)
                return;

            if (ObjectDB.instance.m_StatusEffects == null)
                ObjectDB.instance.m_StatusEffects = new List<StatusEffect>();

            for (int i = 0; i < ObjectDB.instance.m_StatusEffects.Count; i++)
            {
                StatusEffect existing = ObjectDB.instance.m_StatusEffects[i];
                if (existing != null && existing.name == status.name)
                {
                    ObjectDB.instance.m_StatusEffects[i] = status;
                    return;
                }
            }

            ObjectDB.instance.m_StatusEffects.Add(status);
        }

        /// <summary>
        /// Copies the base StatusEffect fields for identity, icons, tooltip, attributes, start/stop
        /// effects and activation animation by plain assignment.
        /// </summary>
        private static void CopyStatusEffect(StatusEffect src, StatusEffect dst)
        {
            dst.m_name = src.m_name;
            dst.m_category = src.m_category;
            dst.m_icon = src.m_icon;
            dst.m_flashIcon = src.m_flashIcon;
            dst.m_cooldownIcon = src.m_cooldownIcon;
            dst.m_tooltip = src.m_tooltip;
            dst.m_attributes = src.m_attributes;
            dst.m_startEffects = src.m_startEffects;
            dst.m_stopEffects = src.m_stopEffects;
            dst.m_activationAnimation = src.m_activationAnimation;
        }

        /// <summary>
        /// Used only when BuildMode is CopyExistingSanitized. Unlike the build path, it also
        /// carries over noise, stealth and max fall speed. Up-front values and resistances are
        /// copied only if their clear flags allow it.
        /// </summary>
        private static void CopySEStats(SE_Stats src, SE_Stats_Scaling_Bal dst, TrinketStatusDefinition def)
        {
            // Copy only base identity / presentation fields
            CopyStatusEffect(src, dst);

            dst.m_runStaminaDrainModifier = src.m_runStaminaDrainModifier;
            dst.m_jumpStaminaUseModifier = src.m_jumpStaminaUseModifier;
            dst.m_attackStaminaUseModifier = src.m_attackStaminaUseModifier;
            dst.m_blockStaminaUseModifier = src.m_blockStaminaUseModifier;
            dst.m_blockStaminaUseFlatValue = src.m_blockStaminaUseFlatValue;
            dst.m_dodgeStaminaUseModifier = src.m_dodgeStaminaUseModifier;
            dst.m_swimStaminaUseModifier = src.m_swimStaminaUseModifier;
            dst.m_homeItemStaminaUseModifier = src.m_homeItemStaminaUseModifier;
            dst.m_sneakStaminaUseModifier = src.m_sneakStaminaUseModifier;
            dst.m_runStaminaUseModifier = src.m_runStaminaUseModifier;
            dst.m_adrenalineModifier = src.m_adrenalineModifier;
            dst.m_staggerModifier = src.m_staggerModifier;
            dst.m_timedBlockBonus = src.m_timedBlockBonus;

            dst.m_healthRegenMultiplier = src.m_healthRegenMultiplier;
            dst.m_staminaRegenMultiplier = src.m_staminaRegenMultiplier;
            dst.m_eitrRegenMultiplier = src.m_eitrRegenMultiplier;

            dst.m_addArmor = src.m_addArmor;
            dst.m_armorMultiplier = src.m_armorMultiplier;

            dst.m_raiseSkill = src.m_raiseSkill;
            dst.m_raiseSkillModifier = src.m_raiseSkillModifier;
            dst.m_skillLevel = src.m_skillLevel;
            dst.m_skillLevelModifier = src.m_skillLevelModifier;
            dst.m_skillLevel2 = src.m_skillLevel2;
            dst.m_skillLevelModifier2 = src.m_skillLevelModifier2;
            dst.m_modifyAttackSkill = src.m_modifyAttackSkill;

            dst.m_damageModifier = src.m_damageModifier;
            dst.m_percentigeDamageModifiers = src.m_percentigeDamageModifiers;

            dst.m_noiseModifier = src.m_noiseModifier;
            dst.m_stealthModifier = src.m_stealthModifier;

            dst.m_addMaxCarryWeight = src.m_addMaxCarryWeight;
            dst.m_speedModifier = src.m_speedModifier;
            dst.m_swimSpeedModifier = src.m_swimSpeedModifier;
            dst.m_jumpModifier = src.m_jumpModifier;
            dst.m_maxMaxFallSpeed = src.m_maxMaxFallSpeed;
            dst.m_fallDamageModifier = src.m_fallDamageModifier;

            // When this flag is set, equipping grants no immediate health, stamina, eitr or
            // adrenaline.
            if (def.ClearCopiedUpFrontValues)
            {
                dst.m_healthUpFront = 0f;
                dst.m_staminaUpFront = 0f;
                dst.m_eitrUpFront = 0f;
                dst.m_adrenalineUpFront = 0f;
            }
            else
            {
                dst.m_healthUpFront = src.m_healthUpFront;
                dst.m_staminaUpFront = src.m_staminaUpFront;
                dst.m_eitrUpFront = src.m_eitrUpFront;
                dst.m_adrenalineUpFront = src.m_adrenalineUpFront;
            }

            // When resistances are kept, they go into a new list, so adding or removing entries on
            // one status leaves the other's list alone.
            if (def.ClearCopiedResistances)
                dst.m_mods = new List<HitData.DamageModPair>();
            else
                dst.m_mods = src.m_mods != null
                    ? new List<HitData.DamageModPair>(src.m_mods)
                    : new List<HitData.DamageModPair>();
        }
    }

    /// <summary>
    /// Resolves the GetStableHashCode overloads once and hands out a hash for prefab lookups,
    /// falling back to a local hash if neither overload can be used.
    /// </summary>
    public static class BrivovelHashCompat
    {
        private static readonly MethodInfo _getStableHashCodeStringBool;
        private static readonly MethodInfo _getStableHashCodeString;

        /// <summary>
        /// GetMethod returns null when an overload is absent; any exception during lookup also
        /// leaves both null, which sends StableHash straight to the fallback.
        /// </summary>
        static BrivovelHashCompat()
        {
            try
            {
                Type stringExt = typeof(StringExtensionMethods);
                _getStableHashCodeStringBool = stringExt.GetMethod(
                    "GetStableHashCode",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static,
                    null,
                    new Type[] { typeof(string), typeof(bool) },
                    null);

                _getStableHashCodeString = stringExt.GetMethod(
                    "GetStableHashCode",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static,
                    null,
                    new Type[] { typeof(string) },
                    null);
            }
            catch
            {
                _getStableHashCodeStringBool = null;
                _getStableHashCodeString = null;
            }
        }

        /// <summary>
        /// A null input gives 0. The (string, bool) overload is tried first with false, then the
        /// (string) overload; an exception from either invoke drops through to the local hash.
        /// </summary>
        public static int StableHash(string value)
        {
            if (value == null)
                return 0;

            try
            {
                if (_getStableHashCodeStringBool != null)
                    return (int)_getStableHashCodeStringBool.Invoke(null, new object[] { value, false });

                if (_getStableHashCodeString != null)
                    return (int)_getStableHashCodeString.Invoke(null, new object[] { value });
            }
            catch
            {
                // Fallback below
            }

            return FallbackStableHash(value);
        }

        /// <summary>
        /// Two running hashes share one loop: hash1 takes the even-index characters and hash2 the
        /// odd ones, each step multiplying by 33 (shift by 5 plus self) and XORing in the
        /// character. The break stops an odd-length string before reading past its end, and
        /// unchecked lets overflow wrap. For "ab", one step gives hash1 177604 and hash2 177607
        /// before they are combined.
        /// </summary>
        private static int FallbackStableHash(string value)
        {
            unchecked
            {
                int hash1 = 5381;
                int hash2 = hash1;

                for (int i = 0; i < value.Length; i += 2)
                {
                    hash1 = ((hash1 << 5) + hash1) ^ value[i];
                    if (i == value.Length - 1)
                        break;
                    hash2 = ((hash2 << 5) + hash2) ^ value[i + 1];
                }

                return hash1 + (hash2 * 1566083941);
            }
        }
    }
}
