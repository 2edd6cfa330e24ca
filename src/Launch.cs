/*
 * Plugin entry point: Awake loads translations, then applies every Harmony patch in the assembly
 * under the plugin GUID, and OnDestroy removes those patches.
 */
using System;
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace TelsaTo
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public sealed class Launch : BaseUnityPlugin
    {
        public const string PluginGUID = "brivovel.beldevio.TelsaTo";
        public const string PluginName = "TelsaTo";
        public const string PluginVersion = "0.1.2";
        public static string projectName = "TelsaTo";
        public static JsonLoader jsonLoader = new JsonLoader();
        private Harmony _harmony;

        private void Awake()
        {
            // Translation errors are caught here so that a bad file never stops the patches below
            // from being applied.
            try
            {
                jsonLoader.loadJson();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("TelsaTo: translation loading failed; combat patches will still load. " + ex.GetType().Name + ": " + ex.Message);
            }
            _harmony = new Harmony(PluginGUID);
            _harmony.PatchAll();
            UnityEngine.Debug.Log("TelsaTo: loaded");
        }

        private void OnDestroy()
        {
            if (_harmony != null)
            {
                // Removes only the patches owned by this Harmony id, and setting the field to null
                // makes a second destroy do nothing.
                _harmony.UnpatchSelf();
                _harmony = null;
            }
        }
    }
}
