using System;
using System.IO;
using System.Text.Json;
using GameData;
using Gear;
using GTFO.API;
using LevelGeneration;
using Player;
using UnityEngine;
using Xunit;
using Crate = SupplyCrateSetup.SupplyCrateSetup;

namespace Tests;

// Each test resets the stand-ins' static state and loads anew; one class's tests never run at once.
// Only the last of the three prefabs is loaded.
public class PluginTests
{
    const string Prefab = "Assets/EternalPrefabs/2026_F.04/geo_64x64_service_gardens_dead_end_SF_F04.prefab";

    readonly LocalPlayerAgent player = new();
    readonly GameObject prefab = new("prefab");

    public PluginTests()
    {
        // Cleared before Load so that handlers added by earlier test instances don't fire again.
        // Load must then set the hook, since UseCrate invokes it without a null check.
        LG_Factory.OnFactoryBuildStart = null;
        // The dictionary is static, so each test points the path at its own prefab, replacing the
        // previous test's.
        AssetAPI.LoadedAssets[Prefab] = prefab;
        // Reset so that a gear test expecting no swap sees null rather than gear equipped by an
        // earlier test.
        PlayerBackpackManager.EquippedLocalGear = null;
        PlayerManager.LocalAgent = player;
        foreach (uint id in new uint[] { 101, 102, 127 })
            ItemDataBlock.Blocks[id] = new ItemDataBlock { inventorySlot = InventorySlot.ResourcePack };
        // The gear tests expect 300 when the standard weapon decides and 1500 when the special
        // weapon does.
        foreach (uint id in new uint[] { 300, 1500 })
            PlayerOfflineGearDataBlock.Blocks[id] = new PlayerOfflineGearDataBlock { GearJSON = GearJson($"offline gear {id}") };
        new SupplyCrateSetup.EntryPoint().Load();
    }

    static string GearJson(string name) => JsonSerializer.Serialize(new { PublicName = name });

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.AddComponent<Interact_Timed>();
        return child;
    }

    /// <summary>
    /// The object must exist under the prefab before the hook fires, or the build would not find
    /// it.
    /// </summary>
    void UseCrate(string name)
    {
        var crate = Child(prefab, name);
        LG_Factory.OnFactoryBuildStart();
        // Invoked without ?., so a crate the build did not set up throws a NullReferenceException
        // and fails the test.
        crate.GetComponent<Interact_Timed>().OnInteractionTriggered(player);
    }

    [Fact]
    public void EndScreenSkipsTheDiscordUpdate()
    {
        new FixEndScreen.EntryPoint().Load();
        DiscordManager.UpdateDiscordDetails();
        Assert.False(DiscordManager.DetailsUpdated);
    }

    [Fact]
    public void BuildStartGivesEachGiveObjectOneComponent()
    {
        var crate = Child(prefab, "GIVE_AMMO");
        var door = Child(prefab, "Door");
        // Inactive objects are taken, lower case is not, a second build adds nothing, and the missing
        // prefabs are skipped with a warning.
        var parent = Child(prefab, "parent");
        // Deactivated before the child is added, so finding the hidden object's component depends
        // on the build including inactive objects.
        parent.SetActive(false);
        var hidden = Child(parent, "GIVE_HIDDEN");
        var lower = Child(prefab, "give_ammo");
        var log = new StringWriter();
        Console.SetOut(log);
        LG_Factory.OnFactoryBuildStart();
        // The second build lets Assert.Single catch a component added twice.
        LG_Factory.OnFactoryBuildStart();
        Assert.Single(crate.GetComponentsInChildren<Crate>(true));
        Assert.Single(hidden.GetComponentsInChildren<Crate>(true));
        Assert.Null(door.GetComponent<Crate>());
        Assert.Null(lower.GetComponent<Crate>());
        // Only one of the three paths is in LoadedAssets, so the other two lookups get null and
        // must be skipped.
        Assert.Contains("Prefab not found", log.ToString());
    }

    [Theory]
    [InlineData("GIVE_AMMO", 101u, 120f)]
    [InlineData("GIVE_MEDI", 102u, 40f)]
    [InlineData("GIVE_TOOL", 127u, 40f)]
    // The first tag wins, and a name with no tag gives ammo.
    [InlineData("GIVE_GEAR_AMMO", 101u, 120f)]
    [InlineData("GIVE", 101u, 120f)]
    public void ResourceCrateFillsTheBackpack(string name, uint id, float amount)
    {
        UseCrate(name);
        var item = PlayerBackpackManager.GetItem(player.Owner, InventorySlot.ResourcePack).Instance.data;
        // Comparing a tuple checks the id and the amount in one assertion, and a failure shows
        // both.
        Assert.Equal((id, amount), (item.itemID_gearCRC, item.custom.ammo));
    }

    [Theory]
    [InlineData(InventorySlot.GearStandard, "Shelling S49", "offline gear 300")]
    // Any other slot picks by the special weapon; a weapon that no list holds swaps nothing.
    [InlineData(InventorySlot.GearMelee, "Shelling S49", "offline gear 1500")]
    [InlineData(InventorySlot.GearStandard, "Unlisted", null)]
    public void GearCrateSwapsByTheWieldedWeapon(InventorySlot wielded, string standard, string expected)
    {
        // With GearStandard, the standard weapon's name decides. With GearMelee, the special
        // weapon decides.
        player.Inventory.WieldedSlot = wielded;
        var slots = PlayerBackpackManager.GetBackpack(player.Owner).Slots;
        slots[InventorySlot.GearStandard] = new BackpackItem { GearIDRange = new GearIDRange(GearJson(standard)) };
        slots[InventorySlot.GearSpecial] = new BackpackItem { GearIDRange = new GearIDRange(GearJson("Mastaba R66")) };
        UseCrate("GIVE_GEAR");
        Assert.Equal(expected, PlayerBackpackManager.EquippedLocalGear?.PublicGearName);
        // The default uint of 0 means no sound was posted when nothing was swapped.
        Assert.Equal(expected == null ? 0 : AK.EVENTS.AMMOPACK_APPLY, player.Sound.LastPostedEvent);
    }
}
