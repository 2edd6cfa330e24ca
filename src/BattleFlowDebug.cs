/*
 * Prefixes the mod's log output; Log prints only while Enabled is set, which defaults to false,
 * whereas Warning always prints.
 */
using UnityEngine;

namespace TelsaTo
{
    public static class BattleFlowDebug
    {
        public static bool Enabled;

        public static void Log(string message)
        {
            if (Enabled) Debug.Log("TelsaTo: " + message);
        }

        public static void Warning(string message)
        {
            Debug.LogWarning("TelsaTo: " + message);
        }
    }
}
