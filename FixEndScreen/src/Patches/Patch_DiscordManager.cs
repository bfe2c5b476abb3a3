/*
 * Stops DiscordManager.UpdateDiscordDetails from running its body.
 */
using HarmonyLib;

namespace FixEndScreen.Patches;

[HarmonyPatch]
internal class Patch_DiscordManager
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(DiscordManager), nameof(DiscordManager.UpdateDiscordDetails))]
    static bool Pre_UpdateDiscordDetails()
    {
        // A false prefix result makes Harmony skip the original method.
        return false;
    }
}
