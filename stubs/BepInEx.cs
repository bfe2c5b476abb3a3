// Stand-in for BepInEx and its IL2CPP loader, which can't be had here.
using System;
using System.Reflection;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) => Name = name;

        public string Name { get; }
    }

    public class ManualLogSource
    {
        readonly string sourceName;

        public ManualLogSource(string sourceName) => this.sourceName = sourceName;

        public void LogInfo(object data) => Write("Info", data);

        public void LogWarning(object data) => Write("Warning", data);

        // Each line names its level and the plug-in, as the loader's console does.
        void Write(string level, object data) => Console.WriteLine($"[{level,-7}:{sourceName}] {data}");
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        protected BasePlugin() => Log = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);

        public ManualLogSource Log { get; }

        public abstract void Load();
    }
}

namespace BepInEx.Unity.IL2CPP.Utils
{
    // SupplyCrateSetup imports this namespace and uses nothing from it.
    public static class MonoBehaviourExtensions
    {
    }
}
