// Stand-in for the game's item and object database (ItemDrop, ItemData, SharedData, ObjectDB,
// Recipe). The game can't be had here: ObjectDB holds the lists the host fills and looks items and
// status effects up by name and by stable hash; Awake and CopyOtherDB, which TelsaTo patches, are
// never inlined.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    public class ItemData
    {
        public enum ItemType
        {
            None,
            OneHandedWeapon,
            TwoHandedWeapon
        }

        public class SharedData
        {
            public ItemType m_itemType;
            public Skills.SkillType m_skillType = Skills.SkillType.None;
            public Sprite[] m_icons = new Sprite[0];
            public StatusEffect m_equipStatusEffect;
            public StatusEffect m_fullAdrenalineSE;
        }

        public SharedData m_shared = new SharedData();

        public bool IsTwoHanded()
        {
            return m_shared.m_itemType == ItemType.TwoHandedWeapon;
        }
    }

    public ItemData m_itemData = new ItemData();
}

public class Recipe : ScriptableObject
{
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<GameObject> m_items = new List<GameObject>();
    public List<Recipe> m_recipes = new List<Recipe>();
    public List<StatusEffect> m_StatusEffects = new List<StatusEffect>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Takes over the other database's items, recipes and status effects.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyOtherDB(ObjectDB other)
    {
        m_items = new List<GameObject>(other.m_items);
        m_recipes = new List<Recipe>(other.m_recipes);
        m_StatusEffects = new List<StatusEffect>(other.m_StatusEffects);
    }

    public GameObject GetItemPrefab(string name)
    {
        foreach (GameObject item in m_items)
        {
            if (item != null && item.name == name) return item;
        }
        return null;
    }

    public GameObject GetItemPrefab(int hash)
    {
        foreach (GameObject item in m_items)
        {
            if (item != null && item.name.GetStableHashCode() == hash) return item;
        }
        return null;
    }

    public StatusEffect GetStatusEffect(int nameHash)
    {
        foreach (StatusEffect effect in m_StatusEffects)
        {
            if (effect != null && effect.NameHash() == nameHash) return effect;
        }
        return null;
    }
}
