// Stand-in for BepInEx 5, the host that loads the plugins: not rebuilt here. It holds only the members
// that the plugins and the example call.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.Name = Name;
            this.Version = Version;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        }
    }

    public static class Paths
    {
        // The game's BepInEx/plugins folder, beside the game's own files.
        public static string PluginPath { get; } = Path.Combine(AppContext.BaseDirectory, "BepInEx", "plugins");
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string SourceName;

        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Log("Info", data);
        }

        public void LogWarning(object data)
        {
            Log("Warning", data);
        }

        public void LogError(object data)
        {
            Log("Error", data);
        }

        private void Log(string level, object data)
        {
            Console.WriteLine("[" + level.PadRight(7) + ":" + SourceName + "] " + data);
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        private static readonly ManualLogSource Log = new ManualLogSource("BepInEx");

        // Loads every DLL in the plugins folder and adds each plugin class to one manager
        // GameObject, so that its Awake runs; one plugin's failure does not stop the others.
        public static void Start()
        {
            var manager = new GameObject("BepInEx_Manager");
            foreach (string file in Directory.GetFiles(Paths.PluginPath, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
            {
                foreach (Type type in Assembly.LoadFrom(file).GetTypes())
                {
                    var plugin = type.GetCustomAttribute<BepInPlugin>();
                    if (plugin == null || !typeof(BaseUnityPlugin).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    Log.LogInfo("Loading [" + plugin.Name + " " + plugin.Version + "]");
                    try
                    {
                        manager.AddComponent(type);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Log.LogError("Error loading [" + plugin.Name + "]: " + ex.InnerException);
                    }
                }
            }
        }
    }
}
