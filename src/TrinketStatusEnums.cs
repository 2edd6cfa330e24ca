namespace TelsaTo
{
    /// <summary>
    /// How TrinketStatusService makes a trinket's status: from the definition's own values, or as
    /// a sanitized copy of an existing SE_Stats.
    /// </summary>
    public enum TrinketStatusBuildMode
    {
        BuildFromDefinition,
        CopyExistingSanitized
    }

    /// <summary>
    /// The item slot that receives the trinket's status.
    /// </summary>
    public enum TrinketEffectSlot
    {
        EquipStatusEffect
    }

    /// <summary>
    /// How SE_Stats_Scaling_Bal grows with adrenaline.
    /// </summary>
    public enum TrinketScalingMode
    {
        PassiveScaling
    }
}
