/*
 * Finds a sprite for status effects by borrowing the first icon of an item prefab, trying
 * candidate prefab names in order.
 */
using UnityEngine;

namespace TelsaTo
{
    public static class BattleFlowIconHelper
    {
        public static Sprite GetIcon(ObjectDB odb, params string[] prefabNames)
        {
            if (odb == null || prefabNames == null) return null;
            for (int i = 0; i < prefabNames.Length; i++)
            {
                // The first candidate that yields an icon wins; null or empty names, missing
                // prefabs and items without icons are skipped.
                Sprite icon = GetIconUnsafe(odb, prefabNames[i]);
                if (icon != null) return icon;
            }
            return null;
        }

        private static Sprite GetIconUnsafe(ObjectDB odb, string prefabName)
        {
            if (string.IsNullOrEmpty(prefabName)) return null;
            GameObject prefab = odb.GetItemPrefab(BrivovelHashCompat.StableHash(prefabName));
            // Falls back from the stable-hash lookup to a lookup by plain name.
            if (prefab == null) prefab = odb.GetItemPrefab(prefabName);
            if (prefab == null) return null;

            ItemDrop itemDrop = prefab.GetComponent<ItemDrop>();
            if (itemDrop == null || itemDrop.m_itemData.m_shared == null || itemDrop.m_itemData.m_shared.m_icons == null || itemDrop.m_itemData.m_shared.m_icons.Length == 0)
            {
                return null;
            }
            return itemDrop.m_itemData.m_shared.m_icons[0];
        }

        public static Sprite GetFallbackIcon(ObjectDB odb)
        {
            // An ordered preference list; the result is null only if none of these items has an
            // icon.
            return GetIcon(odb, "TrophyEikthyr", "TrophyDeer", "Amber", "AmberPearl", "SwordBronze", "Wood");
        }
    }
}
