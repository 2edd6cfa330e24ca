// Stand-in for the game's hit data and skills (HitData, Skills). The game can't be had here: a hit
// carries its damage types and attacker, and a character's skills hold a level per skill type.
using System.Collections.Generic;

public class HitData
{
    public struct DamageTypes
    {
        public float m_blunt;
        public float m_slash;
        public float m_pierce;
        public float m_chop;
        public float m_pickaxe;
        public float m_fire;
        public float m_frost;
        public float m_lightning;
        public float m_poison;
        public float m_spirit;

        /// <summary>
        /// Scales every damage type by the same factor.
        /// </summary>
        public void Modify(float multiplier)
        {
            m_blunt *= multiplier;
            m_slash *= multiplier;
            m_pierce *= multiplier;
            m_chop *= multiplier;
            m_pickaxe *= multiplier;
            m_fire *= multiplier;
            m_frost *= multiplier;
            m_lightning *= multiplier;
            m_poison *= multiplier;
            m_spirit *= multiplier;
        }

        /// <summary>
        /// Scales each damage type by 1 plus that type's fraction in the given set.
        /// </summary>
        public void Modify(DamageTypes fractions)
        {
            m_blunt *= 1f + fractions.m_blunt;
            m_slash *= 1f + fractions.m_slash;
            m_pierce *= 1f + fractions.m_pierce;
            m_chop *= 1f + fractions.m_chop;
            m_pickaxe *= 1f + fractions.m_pickaxe;
            m_fire *= 1f + fractions.m_fire;
            m_frost *= 1f + fractions.m_frost;
            m_lightning *= 1f + fractions.m_lightning;
            m_poison *= 1f + fractions.m_poison;
            m_spirit *= 1f + fractions.m_spirit;
        }
    }

    public struct DamageModPair
    {
    }

    public struct DamageModifiers
    {
    }

    public DamageTypes m_damage;
    private Character m_attacker;

    public void SetAttacker(Character attacker)
    {
        m_attacker = attacker;
    }

    public Character GetAttacker()
    {
        return m_attacker;
    }
}

public class Skills
{
    public enum SkillType
    {
        None,
        Swords,
        Knives,
        Clubs,
        Polearms,
        Spears,
        Axes,
        Bows,
        Crossbows,
        ElementalMagic,
        BloodMagic,
        Unarmed,
        All
    }

    public class Skill
    {
        public float m_level;
    }

    private readonly Dictionary<SkillType, Skill> m_skillData = new Dictionary<SkillType, Skill>();

    /// <summary>
    /// A skill not yet learned starts at level 0.
    /// </summary>
    public Skill GetSkill(SkillType skillType)
    {
        if (!m_skillData.TryGetValue(skillType, out Skill skill))
        {
            skill = new Skill();
            m_skillData[skillType] = skill;
        }
        return skill;
    }
}
