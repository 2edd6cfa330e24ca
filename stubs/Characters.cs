// Stand-in for the game's characters (Character, Humanoid, Player, Attack) and their network view.
// The game can't be had here: these hold the members that TelsaTo reads, writes and patches, with
// plain working bodies. Methods that a patch targets are never inlined, or the patch never runs.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public ZNetView m_nview = new ZNetView();
    public SEMan m_seman;

    public Character()
    {
        m_seman = new SEMan(this);
    }

    public SEMan GetSEMan()
    {
        return m_seman;
    }

    /// <summary>
    /// The stand-in world has no water.
    /// </summary>
    public bool IsSwimming()
    {
        return false;
    }

    /// <summary>
    /// The game applies the hit to this character here; the stand-in only receives it, so the
    /// caller reads the hit's damage afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPC_Damage(long sender, HitData hit)
    {
    }
}

public class Humanoid : Character
{
    public Attack m_currentAttack;
    public ItemDrop.ItemData m_rightItem;

    public ItemDrop.ItemData GetCurrentWeapon()
    {
        return m_rightItem;
    }

    /// <summary>
    /// Starts an attack with the current weapon; answers false when nothing is held.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool StartAttack(Character target, bool secondaryAttack)
    {
        ItemDrop.ItemData weapon = GetCurrentWeapon();
        if (weapon == null) return false;
        m_currentAttack = new Attack { m_weapon = weapon };
        return true;
    }
}

public class Player : Humanoid
{
    public class StatusEffectLevel
    {
        public float m_rate;
        public StatusEffect m_se;
    }

    public static Player m_localPlayer;

    public float m_adrenaline;
    public float m_adrenalineDegenTimer;
    public AnimationCurve m_adrenalineDegenDelay = new AnimationCurve(new Keyframe(0f, 1f));
    public AnimationCurve m_adrenalineGainMultiplier = new AnimationCurve(new Keyframe(0f, 1f));
    public List<StatusEffectLevel> m_adrenalineEffects = new List<StatusEffectLevel>();
    public Skills m_skills = new Skills();

    public float GetAdrenaline()
    {
        return m_adrenaline;
    }

    /// <summary>
    /// The game sums the adrenaline that the worn gear grants; the stand-in's player wears none.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetMaxAdrenaline()
    {
        return 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddAdrenaline(float v)
    {
        m_adrenaline = Mathf.Clamp(m_adrenaline + v, 0f, GetMaxAdrenaline());
    }
}

public class Attack
{
    public ItemDrop.ItemData m_weapon;
}

/// <summary>
/// The object's network view; the host says whether it is valid and whether this peer owns it.
/// </summary>
public class ZNetView
{
    public bool m_valid = true;
    public bool m_owner = true;

    public bool IsValid()
    {
        return m_valid;
    }

    public bool IsOwner()
    {
        return m_owner;
    }
}
