/*
 * Loads as a BepInEx IL2CPP plugin and applies this assembly's Harmony patches.
 */
using HarmonyLib;
using BepInEx;
using BepInEx.Unity.IL2CPP;

namespace FixEndScreen;

[BepInPlugin("Normerel.FixEndScreen", "FixEndScreen", "1.0.0")]
public class EntryPoint : BasePlugin
{
    Harmony? m_Harmony = null;

    public override void Load()
    {
        m_Harmony = new Harmony("FixEndScreen");
        // Finds and applies each [HarmonyPatch] class in this assembly.
        m_Harmony.PatchAll();
    }
}
