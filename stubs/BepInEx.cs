// Stand-in for the BepInEx members that TelsaTo uses. BepInEx can't be had here: the host
// (example/) does the loader's part and sets Paths.ConfigPath itself.
using System;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public readonly string GUID;
        public readonly string Name;
        public readonly string Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public static class Paths
    {
        /// <summary>
        /// The BepInEx/config folder; set by the host.
        /// </summary>
        public static string ConfigPath { get; set; }
    }
}
