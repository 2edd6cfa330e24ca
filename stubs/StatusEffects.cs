// Stand-in for the game's status effects (StatusEffect, SE_Stats) and a character's status effect
// manager (SEMan). The game can't be had here: these hold the fields that TelsaTo copies and
// sets, the hooks it overrides (neutral here), and the manager's plain working add, find,
// remove and tick.
using System.Collections.Generic;
using UnityEngine;

public class EffectList
{
}

public class StatusEffect : ScriptableObject
{
    public enum StatusAttribute
    {
        None
    }

    public string m_name = "";
    public string m_category = "";
    public Sprite m_icon;
    public bool m_flashIcon;
    public bool m_cooldownIcon;
    public string m_tooltip = "";
    public StatusAttribute m_attributes;
    public EffectList m_startEffects = new EffectList();
    public EffectList m_stopEffects = new EffectList();
    public string m_activationAnimation = "";
    public float m_ttl;
    public float m_cooldown;
    public string m_startMessage = "";
    public string m_stopMessage = "";
    public string m_repeatMessage = "";
    public float m_repeatInterval;

    public Character m_character;
    public float m_time;

    public int NameHash()
    {
        return name.GetStableHashCode();
    }

    public StatusEffect Clone()
    {
        return (StatusEffect)MemberwiseClone();
    }

    public void Setup(Character character)
    {
        m_character = character;
        m_time = 0f;
    }

    public void ResetTime()
    {
        m_time = 0f;
    }

    /// <summary>
    /// An effect with a ttl is done once it has run that long; one without runs until removed.
    /// </summary>
    public bool IsDone()
    {
        return m_ttl > 0f && m_time >= m_ttl;
    }

    public virtual void UpdateStatusEffect(float dt)
    {
        m_time += dt;
    }

    public virtual void Stop()
    {
    }

    public virtual string GetTooltipString()
    {
        return m_tooltip;
    }

    public virtual void ModifyHealthRegen(ref float regenMultiplier) { }
    public virtual void ModifyStaminaRegen(ref float staminaRegen) { }
    public virtual void ModifyEitrRegen(ref float eitrRegen) { }
    public virtual void ModifyArmorMods(ref float armor) { }
    public virtual void ModifySpeed(float baseSpeed, ref float speed, Character character, Vector3 dir) { }
    public virtual void ModifyRunStaminaDrain(float baseDrain, ref float drain, Vector3 dir) { }
    public virtual void ModifyJumpStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
    public virtual void ModifyAttackStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
    public virtual void ModifyBlockStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
    public virtual void ModifyDodgeStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
    public virtual void ModifySwimStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
    public virtual void ModifyHomeItemStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
    public virtual void ModifySneakStaminaUsage(float baseStaminaUse, ref float staminaUse) { }
    public virtual void ModifyTimedBlockBonus(ref float timedBlockBonus) { }
    public virtual void ModifyAdrenaline(float baseValue, ref float use) { }
    public virtual void ModifyStagger(float baseValue, ref float use) { }
    public virtual void ModifyRaiseSkill(Skills.SkillType skill, ref float value) { }
    public virtual void ModifySkillLevel(Skills.SkillType skill, ref float value) { }
    public virtual void ModifyJump(Vector3 baseJump, ref Vector3 jump) { }
    public virtual void ModifyFallDamage(float baseDamage, ref float damage) { }
    public virtual void ModifyMaxCarryWeight(float baseLimit, ref float limit) { }
    public virtual void ModifyNoise(float baseNoise, ref float noise) { }
    public virtual void ModifyStealth(float baseStealth, ref float stealth) { }
    public virtual void ModifyAttack(Skills.SkillType skill, ref HitData hitData) { }
    public virtual void ModifyDamageMods(ref HitData.DamageModifiers modifiers) { }
}

/// <summary>
/// The stat effect's fields at their neutral values: multipliers 1, skills None, the rest 0.
/// </summary>
public class SE_Stats : StatusEffect
{
    public float m_healthUpFront;
    public float m_staminaUpFront;
    public float m_eitrUpFront;
    public float m_adrenalineUpFront;

    public float m_healthRegenMultiplier = 1f;
    public float m_staminaRegenMultiplier = 1f;
    public float m_eitrRegenMultiplier = 1f;

    public float m_addArmor;
    public float m_armorMultiplier;

    public Skills.SkillType m_raiseSkill = Skills.SkillType.None;
    public float m_raiseSkillModifier;
    public Skills.SkillType m_skillLevel = Skills.SkillType.None;
    public float m_skillLevelModifier;
    public Skills.SkillType m_skillLevel2 = Skills.SkillType.None;
    public float m_skillLevelModifier2;

    public List<HitData.DamageModPair> m_mods = new List<HitData.DamageModPair>();

    public Skills.SkillType m_modifyAttackSkill = Skills.SkillType.None;
    public float m_damageModifier = 1f;
    public HitData.DamageTypes m_percentigeDamageModifiers;

    public float m_noiseModifier;
    public float m_stealthModifier;
    public float m_addMaxCarryWeight;

    public float m_speedModifier;
    public float m_swimSpeedModifier;
    public Vector3 m_jumpModifier;
    public float m_maxMaxFallSpeed;
    public float m_fallDamageModifier;

    public float m_runStaminaDrainModifier;
    public float m_jumpStaminaUseModifier;
    public float m_attackStaminaUseModifier;
    public float m_blockStaminaUseModifier;
    public float m_blockStaminaUseFlatValue;
    public float m_dodgeStaminaUseModifier;
    public float m_swimStaminaUseModifier;
    public float m_homeItemStaminaUseModifier;
    public float m_sneakStaminaUseModifier;
    public float m_runStaminaUseModifier;

    public float m_timedBlockBonus;
    public float m_adrenalineModifier;
    public float m_staggerModifier;
}

/// <summary>
/// A character's active status effects, each a copy of ObjectDB's effect set up for the character.
/// </summary>
public class SEMan
{
    public readonly List<StatusEffect> m_statusEffects = new List<StatusEffect>();
    private readonly Character m_character;

    public SEMan(Character character)
    {
        m_character = character;
    }

    /// <summary>
    /// Adds ObjectDB's effect of that name hash; an effect already active is kept, its time reset
    /// on request. Answers null when ObjectDB has no such effect.
    /// </summary>
    public StatusEffect AddStatusEffect(int nameHash, bool resetTime = false, int itemLevel = 0, float skillLevel = 0f, int variant = -1)
    {
        StatusEffect active = GetStatusEffect(nameHash);
        if (active != null)
        {
            if (resetTime) active.ResetTime();
            return active;
        }

        StatusEffect prototype = ObjectDB.instance != null ? ObjectDB.instance.GetStatusEffect(nameHash) : null;
        if (prototype == null) return null;

        StatusEffect effect = prototype.Clone();
        effect.Setup(m_character);
        m_statusEffects.Add(effect);
        return effect;
    }

    public StatusEffect GetStatusEffect(int nameHash)
    {
        foreach (StatusEffect effect in m_statusEffects)
        {
            if (effect.NameHash() == nameHash) return effect;
        }
        return null;
    }

    public bool RemoveStatusEffect(int nameHash)
    {
        StatusEffect effect = GetStatusEffect(nameHash);
        if (effect == null) return false;
        m_statusEffects.Remove(effect);
        effect.Stop();
        return true;
    }

    /// <summary>
    /// Ticks every active effect and stops those whose time has run out. Effects added or removed
    /// while ticking are left for the next tick.
    /// </summary>
    public void Update(float dt)
    {
        foreach (StatusEffect effect in m_statusEffects.ToArray())
        {
            if (!m_statusEffects.Contains(effect)) continue;
            effect.UpdateStatusEffect(dt);
            if (effect.IsDone())
            {
                m_statusEffects.Remove(effect);
                effect.Stop();
            }
        }
    }

    public void ModifyAdrenaline(float baseValue, ref float use)
    {
        foreach (StatusEffect effect in m_statusEffects)
        {
            effect.ModifyAdrenaline(baseValue, ref use);
        }
    }
}
