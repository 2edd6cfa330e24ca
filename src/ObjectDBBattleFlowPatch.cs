/*
 * Runs the mod's database setup routines once the game's ObjectDB is populated. Postfixes on Awake
 * and CopyOtherDB both check that the instance is the live singleton and that its items, recipes,
 * status effects and the Amber prefab are present. Both then run the same setup. Each path records
 * the instance ID it handled in its own field, so one instance is set up at most once through each
 * path.
 */
using HarmonyLib;
using UnityEngine;

namespace TelsaTo
{
    [HarmonyPatch]
    internal static class ObjectDBBattleFlowPatch
    {
        // Guard against doubled setup when Valheim pipeline triggers both methods
        private static int _awakeObjectDbInstanceId;
        private static int _copyObjectDbInstanceId;

        private static bool IsObjectDBValid(ObjectDB odb)
        {
            if (odb == null || odb != ObjectDB.instance) return false;
            if (odb.m_items == null || odb.m_items.Count == 0) return false;
            if (odb.m_recipes == null || odb.m_recipes.Count == 0) return false;
            if (odb.m_StatusEffects == null) return false;

            // The stable hash is tried first and the plain name second; if Amber is found neither
            // way, the database counts as not ready and this call skips setup.
            var amber = odb.GetItemPrefab(BrivovelHashCompat.StableHash("Amber"));
            if (amber == null)
                amber = odb.GetItemPrefab("Amber");
            return amber != null;
        }

        /// <summary>
        /// fullInit only appears in the log lines; both paths run the same three calls in this
        /// order.
        /// </summary>
        private static void InitializeObjectDB(bool fullInit)
        {
            Debug.Log("[TELSATO] ObjectDB setup started. fullInit=" + fullInit);

            MinorAdrenEffectsBootstrap.Install();
            AdrenalineOverchargeEffectsBootstrap.Install();
            TrinketStatusService.Initialize();

            Debug.Log("[TELSATO] ObjectDB setup complete. fullInit=" + fullInit);
        }

        [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
        public static class ObjectDB_Awake_Patch
        {
            public static void Postfix(ObjectDB __instance)
            {
                if (!IsObjectDBValid(__instance))
                    return;

                int currentId = __instance.GetInstanceID();
                if (_awakeObjectDbInstanceId == currentId)
                {
                    Debug.Log("[TELSATO] ObjectDB Awake already processed - skipping duplicate setup.");
                    return;
                }

                InitializeObjectDB(fullInit: true);
                // The ID is recorded only after setup finishes, so an exception during setup
                // leaves the instance eligible for another attempt.
                _awakeObjectDbInstanceId = currentId;
            }
        }

        [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
        public static class ObjectDB_CopyOtherDB_Patch
        {
            public static void Postfix(ObjectDB __instance)
            {
                if (!IsObjectDBValid(__instance))
                    return;

                int currentId = __instance.GetInstanceID();
                if (_copyObjectDbInstanceId == currentId)
                {
                    Debug.Log("[TELSATO] CopyOtherDB already processed - skipping duplicate setup.");
                    return;
                }

                InitializeObjectDB(fullInit: false);
                _copyObjectDbInstanceId = currentId;
            }
        }
    }
}
