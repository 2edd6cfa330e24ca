/*
 * Builds, caches and hands out the list of trinket status definitions that TrinketStatusService
 * applies to item prefabs. The list is filled lazily on the first GetDefinitions call:
 * GetVanillaReworks' entries are registered first, then GetCustomTrinkets' entries. Each entry
 * goes through Register, which drops incomplete entries and overwrites build mode, slot,
 * adrenaline range and clear flags with one fixed set of values. The list and the built flag are
 * shared static state, and Rebuild clears both and refills them.
 */
using System.Collections.Generic;

namespace TelsaTo
{
    public static class TrinketStatusRegistry
    {
        /// <summary>
        /// Order here is registration order, which is also the order the service applies
        /// definitions in; GetDefinitions hands out this same instance.
        /// </summary>
        private static readonly List<TrinketStatusDefinition> _definitions = new List<TrinketStatusDefinition>();
        /// <summary>
        /// Lets EnsureBuilt return early once filled; only Rebuild sets it back to false.
        /// </summary>
        private static bool _built;

        /// <summary>
        /// Callers receive the live list, not a copy, so changes they make to it last until the
        /// next Rebuild.
        /// </summary>
        public static List<TrinketStatusDefinition> GetDefinitions()
        {
            EnsureBuilt();
            return _definitions;
        }

        /// <summary>
        /// The flag is reset first so EnsureBuilt refills instead of returning early; BuildNew
        /// makes new definition objects, so edits made to earlier instances do not carry over.
        /// </summary>
        public static void Rebuild()
        {
            _built = false;
            _definitions.Clear();
            EnsureBuilt();
        }

        private static void EnsureBuilt()
        {
            if (_built)
                return;

            // Clearing before registering stops a retried build from appending to entries left by
            // an earlier attempt that threw before the flag was set.
            _definitions.Clear();
            RegisterDefinitions(GetVanillaReworks());
            RegisterDefinitions(GetCustomTrinkets());
            // Set only after both groups are registered.
            _built = true;
        }

        private static void RegisterDefinitions(IEnumerable<TrinketStatusDefinition> definitions)
        {
            foreach (var definition in definitions)
                Register(definition);
        }

        private static void Register(TrinketStatusDefinition definition)
        {
            // Null entries and entries with an empty prefab or status name are skipped silently;
            // there is no duplicate check, so two entries with the same status name are both kept.
            if (definition == null ||
                string.IsNullOrEmpty(definition.ItemPrefab) ||
                string.IsNullOrEmpty(definition.NewStatusName))
                return;

            ForceTrinketDefaults(definition);
            _definitions.Add(definition);
        }

        /// <summary>
        /// These values are overwritten, not defaulted: build mode, slot, the 0–100 adrenaline
        /// range and all four clear flags replace whatever the caller set. Only DisplayName and
        /// Tooltip keep a non-empty caller value.
        /// </summary>
        private static void ForceTrinketDefaults(TrinketStatusDefinition definition)
        {
            definition.BuildMode = TrinketStatusBuildMode.BuildFromDefinition;
            definition.Slot = TrinketEffectSlot.EquipStatusEffect;
            definition.MinAdrenaline = 0f;
            definition.MaxAdrenaline = 100f;

            definition.ClearItemAdrenalineFields = true;
            definition.ClearFullAdrenalineStatus = true;
            definition.ClearCopiedResistances = true;
            definition.ClearCopiedUpFrontValues = true;

            if (string.IsNullOrEmpty(definition.DisplayName))
                definition.DisplayName = "$tag_" + definition.NewStatusName + "_name_bal";

            if (string.IsNullOrEmpty(definition.Tooltip))
                definition.Tooltip = "$tag_" + definition.NewStatusName + "_tooltip_bal";
        }

        /// <summary>
        /// Name and tooltip keys are filled here already, so the fallbacks in ForceTrinketDefaults
        /// leave them unchanged for every entry built this way.
        /// </summary>
        private static TrinketStatusDefinition BuildNew(string itemPrefab, string newStatusName)
        {
            var definition = new TrinketStatusDefinition
            {
                ItemPrefab = itemPrefab,
                NewStatusName = newStatusName,
                DisplayName = "$tag_" + newStatusName + "_name_bal",
                Tooltip = "$tag_" + newStatusName + "_tooltip_bal",
                BuildMode = TrinketStatusBuildMode.BuildFromDefinition
            };

            ForceTrinketDefaults(definition);
            return definition;
        }

        /// <summary>
        /// Every channel not named is 0, so Damage(pierce: 0.05f) sets only pierce to 0.05. Used
        /// for the percentage damage modifiers that the service copies into the status.
        /// </summary>
        private static HitData.DamageTypes Damage(
            float blunt = 0f,
            float slash = 0f,
            float pierce = 0f,
            float chop = 0f,
            float pickaxe = 0f,
            float fire = 0f,
            float frost = 0f,
            float lightning = 0f,
            float poison = 0f,
            float spirit = 0f)
        {
            return new HitData.DamageTypes
            {
                m_blunt = blunt,
                m_slash = slash,
                m_pierce = pierce,
                m_chop = chop,
                m_pickaxe = pickaxe,
                m_fire = fire,
                m_frost = frost,
                m_lightning = lightning,
                m_poison = poison,
                m_spirit = spirit
            };
        }

        /// <summary>
        /// Each trinket starts from BuildNew and then sets only the stats it changes; the service
        /// copies these numbers into the status unchanged, so 1.10f on a regen multiplier stays
        /// 1.10 on the status.
        /// </summary>
        private static IEnumerable<TrinketStatusDefinition> GetVanillaReworks()
        {
            // --- Bronze ---
            var bronzeHealth = BuildNew("TrinketBronzeHealth", "SE_TrinketBronzeHealth_SCALING");
            bronzeHealth.HealthRegenMultiplier = 1.10f;

            var bronzeStamina = BuildNew("TrinketBronzeStamina", "SE_TrinketBronzeStamina_SCALING");
            bronzeStamina.StaminaRegenMultiplier = 1.10f;

            // --- Iron ---
            var ironHealth = BuildNew("TrinketIronHealth", "SE_TrinketIronHealth_SCALING");
            ironHealth.AddArmor = 10f;
            ironHealth.HealthRegenMultiplier = 1.05f;

            var ironStamina = BuildNew("TrinketIronStamina", "SE_TrinketIronStamina_SCALING");
            ironStamina.SpeedModifier = 0.05f;
            ironStamina.RunStaminaDrainModifier = -0.10f;

            // --- Chitin ---
            var chitin = BuildNew("TrinketChitinSwim", "SE_TrinketChitinSwim_SCALING");
            chitin.SwimSpeedModifier = 0.50f;
            chitin.SwimStaminaUseModifier = -0.50f;

            // --- Silver ---
            var silver = BuildNew("TrinketSilverDamage", "SE_TrinketSilverDamage_SCALING");
            // Two independent skill slots, each paired with its own modifier; here Bows and Spears
            // each get 10.
            silver.SkillLevel = Skills.SkillType.Bows;
            silver.SkillLevelModifier = 10f;
            silver.SkillLevel2 = Skills.SkillType.Spears;
            silver.SkillLevelModifier2 = 10f;
            silver.PercentageDamageModifiers = Damage(pierce: 0.05f);

            var silverResist = BuildNew("TrinketSilverResist", "SE_TrinketSilverResist_SCALING");
            silverResist.AddArmor = 10f;
            silverResist.BlockStaminaUseModifier = -0.05f;
            silverResist.TimedBlockBonus = 0.05f;

            // --- Black ---
            var blackDamage = BuildNew("TrinketBlackDamageHealth", "SE_TrinketBlackDamageHealth_SCALING");
            blackDamage.SkillLevel = Skills.SkillType.Clubs;
            blackDamage.SkillLevelModifier = 10f;
            blackDamage.PercentageDamageModifiers = Damage(blunt: 0.05f);
            blackDamage.HealthRegenMultiplier = 1.05f;

            var blackStamina = BuildNew("TrinketBlackStamina", "SE_TrinketBlackStamina_SCALING");
            blackStamina.BlockStaminaUseModifier = -0.15f;
            blackStamina.DodgeStaminaUseModifier = -0.15f;
            blackStamina.TimedBlockBonus = 0.15f;

            // --- Carapace ---
            var carapace = BuildNew("TrinketCarapaceEitr", "SE_TrinketCarapaceEitr_SCALING");
            carapace.EitrRegenMultiplier = 1.10f;
            carapace.HealthRegenMultiplier = 1.10f;

            // --- Scale ---
            var scale = BuildNew("TrinketScaleStaminaDamage", "SE_TrinketScaleStaminaDamage_SCALING");
            scale.StaminaRegenMultiplier = 1.10f;
            scale.AttackStaminaUseModifier = -0.10f;
            scale.PercentageDamageModifiers = Damage(slash: 0.05f);

            // --- Flametal ---
            var flametalEitr = BuildNew("TrinketFlametalEitr", "SE_TrinketFlametalEitr_SCALING");
            flametalEitr.EitrRegenMultiplier = 1.10f;
            flametalEitr.SkillLevel = Skills.SkillType.ElementalMagic;
            flametalEitr.SkillLevelModifier = 10f;
            flametalEitr.SkillLevel2 = Skills.SkillType.BloodMagic;
            flametalEitr.SkillLevelModifier2 = 10f;

            var flametal = BuildNew("TrinketFlametalStaminaHealth", "SE_TrinketFlametalStaminaHealth_SCALING");
            flametal.HealthRegenMultiplier = 1.10f;
            flametal.StaminaRegenMultiplier = 1.10f;
            flametal.AddArmor = 10f;

            // Thirteen entries; a trinket built above but not listed here is never registered.
            return new[]
            {
                bronzeHealth, bronzeStamina, ironHealth, ironStamina, chitin,
                silver, silverResist, blackDamage, blackStamina, carapace,
                scale, flametalEitr, flametal
            };
        }

        /// <summary>
        /// Registered after the reworks. The service skips it with a warning if ObjectDB has no
        /// prefab under this name or its hash.
        /// </summary>
        private static IEnumerable<TrinketStatusDefinition> GetCustomTrinkets()
        {
            var emerald = BuildNew("TrinketEmeraldCore_bal", "SE_TrinketEmeraldCore_bal_SCALING");
            emerald.HealthRegenMultiplier = 1.04f;
            emerald.EitrRegenMultiplier = 1.10f;
            emerald.AddArmor = 4f;
            emerald.SpeedModifier = 0.02f;
            emerald.DodgeStaminaUseModifier = -0.04f;
            emerald.RunStaminaDrainModifier = -0.04f;
            emerald.AttackStaminaUseModifier = -0.04f;

            // A single-element array, so this group adds one definition.
            return new[] { emerald };
        }
    }
}
