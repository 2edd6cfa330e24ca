// The host's part, on the stand-ins of stubs/: what BepInEx does to load the plug-in and what the
// game does to build its ObjectDB and player. The example and the tests both start TelsaTo here.
using System;
using System.IO;
using System.Reflection;
using BepInEx;
using UnityEngine;
using TelsaTo;

public static class Host
{
    /// <summary>
    /// The repo's config/ folder, found upward from the program's own folder.
    /// </summary>
    public static string RepoConfigPath()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "config", "TelsaTo-translation")))
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        return Path.Combine(dir, "config");
    }

    /// <summary>
    /// The game's start as the example and the tests run it: the repo's config, the plug-in
    /// loaded, English, a loaded and awake ObjectDB, and a hud.
    /// </summary>
    public static Launch Start()
    {
        Paths.ConfigPath = RepoConfigPath();
        Launch plugin = LoadPlugin();
        Localization.instance.SetupLanguage("English");
        BuildObjectDB().Awake();
        Hud.instance = new GameObject("Hud").AddComponent<Hud>();
        return plugin;
    }

    /// <summary>
    /// As BepInEx does: creates the plug-in's class on its manager object, and Unity sends Awake.
    /// </summary>
    public static Launch LoadPlugin()
    {
        Launch plugin = new GameObject("BepInEx_Manager").AddComponent<Launch>();
        Send(plugin, "Awake");
        return plugin;
    }

    /// <summary>
    /// Unity's messages reach private methods too.
    /// </summary>
    public static void Send(object target, string message)
    {
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }

    /// <summary>
    /// A loaded ObjectDB, not yet awake: Amber, one recipe, the weapons and trophy whose icons
    /// TelsaTo looks up, and the registry's trinkets with the full-adrenaline status they ship with.
    /// </summary>
    public static ObjectDB BuildObjectDB()
    {
        ObjectDB odb = new GameObject("_GameMain").AddComponent<ObjectDB>();
        odb.m_recipes.Add(ScriptableObject.CreateInstance<Recipe>());
        odb.m_items.Add(Item("Amber", ItemDrop.ItemData.ItemType.None, Skills.SkillType.None));
        odb.m_items.Add(Item("TrophyEikthyr", ItemDrop.ItemData.ItemType.None, Skills.SkillType.None));
        odb.m_items.Add(Item("SwordBronze", ItemDrop.ItemData.ItemType.OneHandedWeapon, Skills.SkillType.Swords));
        odb.m_items.Add(Item("AxeIron", ItemDrop.ItemData.ItemType.OneHandedWeapon, Skills.SkillType.Axes));
        odb.m_items.Add(Item("MaceIron", ItemDrop.ItemData.ItemType.OneHandedWeapon, Skills.SkillType.Clubs));
        odb.m_items.Add(Item("KnifeCopper", ItemDrop.ItemData.ItemType.OneHandedWeapon, Skills.SkillType.Knives));
        odb.m_items.Add(Item("SpearBronze", ItemDrop.ItemData.ItemType.OneHandedWeapon, Skills.SkillType.Spears));
        odb.m_items.Add(Item("AtgeirBronze", ItemDrop.ItemData.ItemType.TwoHandedWeapon, Skills.SkillType.Polearms));
        odb.m_items.Add(Item("Bow", ItemDrop.ItemData.ItemType.TwoHandedWeapon, Skills.SkillType.Bows));
        odb.m_items.Add(Item("CrossbowArbalest", ItemDrop.ItemData.ItemType.TwoHandedWeapon, Skills.SkillType.Crossbows));
        odb.m_items.Add(Item("StaffFireball", ItemDrop.ItemData.ItemType.TwoHandedWeapon, Skills.SkillType.ElementalMagic));
        foreach (TrinketStatusDefinition def in TrinketStatusRegistry.GetDefinitions())
        {
            GameObject trinket = Item(def.ItemPrefab, ItemDrop.ItemData.ItemType.None, Skills.SkillType.None);
            SE_Stats fullAdrenaline = ScriptableObject.CreateInstance<SE_Stats>();
            fullAdrenaline.name = "SE_" + def.ItemPrefab;
            trinket.GetComponent<ItemDrop>().m_itemData.m_shared.m_fullAdrenalineSE = fullAdrenaline;
            odb.m_items.Add(trinket);
        }
        return odb;
    }

    private static GameObject Item(string name, ItemDrop.ItemData.ItemType type, Skills.SkillType skill)
    {
        GameObject prefab = new GameObject(name);
        ItemDrop.ItemData.SharedData shared = prefab.AddComponent<ItemDrop>().m_itemData.m_shared;
        shared.m_itemType = type;
        shared.m_skillType = skill;
        shared.m_icons = new[] { new Sprite() };
        return prefab;
    }

    public static ItemDrop.ItemData ItemData(string prefabName)
    {
        return ObjectDB.instance.GetItemPrefab(prefabName).GetComponent<ItemDrop>().m_itemData;
    }

    public static Player MakeLocalPlayer()
    {
        Player player = new GameObject("Player").AddComponent<Player>();
        Player.m_localPlayer = player;
        return player;
    }
}
