/*
 * Plain settings object describing one trinket status effect. It records which item and source
 * status are involved, the new status name, display name and tooltip, how and into which slot it
 * is built, and the adrenaline band over which it scales. It also holds flags for clearing item
 * and copied values, and one field per stat bonus. It contains no logic, and every field has an
 * initializer, so a new definition starts with empty strings, no skills and neutral bonus values.
 */
namespace TelsaTo
{
    public sealed class TrinketStatusDefinition
    {
        // -------------------------------------------------
        // Input
        // -------------------------------------------------

        public string ItemPrefab = "";

        /// <summary>
        /// The name and text fields default to empty strings, not null.
        /// </summary>
        public string SourceStatusName = "";

        public string NewStatusName = "";

        public string DisplayName = "";

        public string Tooltip = "";

        // -------------------------------------------------
        // Build Mode
        // -------------------------------------------------

        public TrinketStatusBuildMode BuildMode =
            TrinketStatusBuildMode.BuildFromDefinition;

        // -------------------------------------------------
        // EquipStatusEffect / OnTrinketStatusEffect
        // -------------------------------------------------

        public TrinketEffectSlot Slot =
            TrinketEffectSlot.EquipStatusEffect;

        // -------------------------------------------------
        // Adrenaline Activity
        // -------------------------------------------------

        /*
            MinAdrenaline:

            Until this attribute is reached,

            the SE behaves passively.

            Example:

            MinAdrenaline = 50

            Below 50:
                no power

            Above 50:
                progressively enabled
        */

        public float MinAdrenaline = 0f;

        /*
            MaxAdrenaline:

            Scales up until this attribute is reached.

            At this value,

            the SE works perfectly.
        */

        public float MaxAdrenaline = 100f;

        // -------------------------------------------------
        // Clearing item and copied fields
        // -------------------------------------------------

        public bool ClearItemAdrenalineFields = true;
        /// <summary>
        /// These four clearing switches are independent of each other and all start enabled.
        /// </summary>
        public bool ClearFullAdrenalineStatus = true;
        public bool ClearCopiedResistances = true;
        public bool ClearCopiedUpFrontValues = true;

        // -------------------------------------------------
        // RegenModify
        // -------------------------------------------------

        public float HealthRegenMultiplier = 1f;

        public float StaminaRegenMultiplier = 1f;

        public float EitrRegenMultiplier = 1f;

        // -------------------------------------------------
        // Armor
        // -------------------------------------------------

        public float AddArmor = 0f;

        /// <summary>
        /// Unlike the regen multipliers, armor uses a fraction added to 1, so 0 means unchanged and
        /// 0.2 means 20 percent more. SE_Stats_Scaling_Bal applies its armor multiplier the same
        /// way.
        /// </summary>
        public float ArmorMultiplier = 0f;

        // -------------------------------------------------
        // Movement
        // -------------------------------------------------

        public float SpeedModifier = 0f;

        public float SwimSpeedModifier = 0f;

        public float SwimStaminaUseModifier = 0f;
        public float DodgeStaminaUseModifier = 0f;

        public float RunStaminaDrainModifier = 0f;

        public float JumpStaminaUseModifier = 0f;
        public float AttackStaminaUseModifier = 0f;

        public float BlockStaminaUseModifier = 0f;

        /// <summary>
        /// A flat stamina amount, unlike the fractional modifiers around it. In
        /// SE_Stats_Scaling_Bal the flat block value is added directly rather than as a share of
        /// the base cost.
        /// </summary>
        public float BlockStaminaUseFlatValue = 0f;

        public float HomeItemStaminaUseModifier = 0f;

        public float SneakStaminaUseModifier = 0f;

        public float RunStaminaUseModifier = 0f;

        // -------------------------------------------------
        // Combat
        // -------------------------------------------------

        public float TimedBlockBonus = 0f;

        public float AdrenalineModifier = 0f;

        public float StaggerModifier = 0f;

        // -------------------------------------------------
        // Load / Fall
        // -------------------------------------------------

        public float AddMaxCarryWeight = 0f;

        public float FallDamageModifier = 0f;

        // -------------------------------------------------
        // Jump
        // -------------------------------------------------

        public UnityEngine.Vector3 JumpModifier =
            UnityEngine.Vector3.zero;

        // -------------------------------------------------
        // Skills
        // -------------------------------------------------

        public Skills.SkillType RaiseSkill =
            Skills.SkillType.None;

        public float RaiseSkillModifier = 0f;

        public Skills.SkillType SkillLevel =
            Skills.SkillType.None;

        public float SkillLevelModifier = 0f;

        /// <summary>
        /// A second skill slot, so two different skills can each get a level bonus. If both slots
        /// name the same skill, SE_Stats_Scaling_Bal adds both amounts.
        /// </summary>
        public Skills.SkillType SkillLevel2 =
            Skills.SkillType.None;

        public float SkillLevelModifier2 = 0f;

        // -------------------------------------------------
        // Attack
        // -------------------------------------------------

        public Skills.SkillType ModifyAttackSkill =
            Skills.SkillType.None;

        /// <summary>
        /// A multiplier where 1 is neutral. A value of 1.3 means 30 percent more damage at full
        /// scale, listed as +30% in SE_Stats_Scaling_Bal's tooltip.
        /// </summary>
        public float DamageModifier = 1f;

        /// <summary>
        /// Starts with every damage type at zero, which SE_Stats_Scaling_Bal treats as no extra
        /// damage.
        /// </summary>
        public HitData.DamageTypes PercentageDamageModifiers =
            new HitData.DamageTypes();
    }
}
