/*
 * Turns selected level prefab objects into interactive supply crates. When the plugin loads, it
 * registers the SupplyCrateSetup behaviour with IL2CPP and hooks the level factory's build start.
 * On each build, it looks up three loaded prefabs and attaches that behaviour to every child whose
 * name contains "GIVE". The behaviour reads a crate kind from its object's name and listens to the
 * object's timed interaction. When triggered, it either spawns a resource pack that the player
 * picks up at once, or equips resource gear chosen from the name of the player's primary or
 * special weapon.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using BepInEx.Unity.IL2CPP.Utils;
using GameData;
using Gear;
using HarmonyLib;
using Il2CppInterop.Runtime.Injection;
using LevelGeneration;
using Player;
using SNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SupplyCrateSetup;

[BepInPlugin("bratevia.SupplyCrateSetup", "SupplyCrateSetup", "0.0.1")]
public class EntryPoint : BasePlugin
{
    public static EntryPoint e;
    public override void Load()
    {
        e = this;
        Harmony harmony = new Harmony("bratevia.SupplyCrateSetup");
        Log.LogInfo("Loading SupplyCrateSetup...");
        // This registration has to happen before any AddComponent<SupplyCrateSetup> call, because
        // IL2CPP cannot create an injected managed type it has not been told about.
        ClassInjector.RegisterTypeInIl2Cpp<SupplyCrateSetup>();
        // Runs OverrideInteraction at the start of every level build, so the prefabs are processed
        // again for each build.
        LG_Factory.OnFactoryBuildStart += (System.Action)OverrideInteraction;
        harmony.PatchAll();
        Log.LogInfo("SupplyCrateSetup loaded.");
    }

    private readonly string[] SupplyCratePrefabPaths =
    {
        "Assets/EternalPrefabs/2026_F.04/geo_64x64_mining_refinery_I_HA_06_AW_F04.prefab",
        "Assets/EternalPrefabs/2026_F.04/geo_64x64_service_gardens_I_01_F04.prefab",
        "Assets/EternalPrefabs/2026_F.04/geo_64x64_service_gardens_dead_end_SF_F04.prefab"
    };

    private void OverrideInteraction()
    {
        // Find all supply crates
        foreach (string path in SupplyCratePrefabPaths)
        {
            // Returns null when the asset is not loaded, and that case falls to the warning
            // branch.
            GameObject loaded = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(path);
            if (loaded != null)
            {
                Log.LogInfo($"[SupplyCrateSetup] Processing prefab: {path}");
                AddTargetComponent(loaded);
            }
            else
            {
                Log.LogWarning($"[SupplyCrateSetup] Prefab not found at: {path}");
            }
        }
    }

    private void AddTargetComponent(GameObject prefab)
    {
        // Passing true also visits inactive children, and the result includes the prefab root
        // itself.
        var transforms = prefab.GetComponentsInChildren<Transform>(true);
        foreach (var t in transforms)
        {
            // The match is a case-sensitive substring test on the object name.
            if (!t.name.Contains("GIVE")) continue;

            GameObject crate = t.gameObject;
            // Every factory build revisits the same prefab objects, so this check stops a second
            // component from being stacked on a crate.
            if (crate.GetComponent<SupplyCrateSetup>() == null)
            {
                crate.AddComponent<SupplyCrateSetup>();
                Log.LogInfo($"[AmmoCrateSetup] Attached to: {crate.name}");
            }
        }
    }
}

public class SupplyCrateSetup : MonoBehaviour
{
    enum CrateType { Ammo, Medi, Tool, Gear }

    Interact_Timed m_interact;
    CrateType type;

    void Awake()
    {
        // Expects an Interact_Timed on the same object and routes its trigger event to
        // OnInteractComplete.
        m_interact = GetComponent<Interact_Timed>();
        m_interact.OnInteractionTriggered += (System.Action<PlayerAgent>)OnInteractComplete;

        string name = gameObject.name;
        // The tags are tested in this order, so a name holding both "AMMO" and "TOOL" becomes
        // Ammo. A name with none of them leaves the enum at its default value, which is Ammo.
        if (name.Contains("AMMO")) type = CrateType.Ammo;
        else if (name.Contains("MEDI")) type = CrateType.Medi;
        else if (name.Contains("TOOL")) type = CrateType.Tool;
        else if (name.Contains("GEAR")) type = CrateType.Gear;
    }

    void OnInteractComplete(PlayerAgent player)
    {
        switch (type)
        {
            case CrateType.Ammo:
                // Each resource case passes an item data block id and the amount that becomes the
                // spawned pack's custom ammo value.
                GiveResource(player, 101u, 120f); // Standard Ammo
                break;
            case CrateType.Medi:
                GiveResource(player, 102u, 40f); // Health
                break;
            case CrateType.Tool:
                GiveResource(player, 127u, 40f); // Tool
                break;
            case CrateType.Gear:
                SwapGear(player);
                break;
        }
    }

    void GiveResource(PlayerAgent player, uint id, float ammo)
    {
        var dataBlock = GameData.ItemDataBlock.GetBlock(id);
        InventorySlot slot = dataBlock.inventorySlot;
        // The origin layer and the spawn's owner argument come from the local player, while the
        // origin course node and the spawn position come from the interacting player.
        LocalPlayerAgent local = PlayerManager.GetLocalPlayerAgent()?.TryCast<LocalPlayerAgent>();
        var pickupItem = new pItemData()
        {
            custom = new pItemData_Custom { ammo = ammo, byteId = 0, byteState = 0 },
            itemID_gearCRC = id,
            slot = slot,
            originLayer = local.CourseNode.LayerType
        };
        pickupItem.originCourseNode.Set(player.CourseNode);

        // The callback is converted to the IL2CPP delegate type. It sends the amount as custom
        // data before the pickup request, so the pack is updated before it is picked up. The item
        // spawns 0.06 units above the player in Pickup mode.
        ItemReplicationManager.SpawnItem(pickupItem, Il2CppInterop.Runtime.DelegateSupport.ConvertDelegate<ItemReplicationManager.delItemCallback>(new System.Action<ISyncedItem, PlayerAgent>((item, c) =>
        {
            var itemInLevel = item.TryCast<LevelGeneration.ItemInLevel>();

            if (itemInLevel == null) return;
            // Fills in the course node only when the spawned item has none.
            itemInLevel.CourseNode ??= c.CourseNode;
            // Set the item's resource amount
            itemInLevel.internalSync.AttemptPickupInteraction(
                ePickupItemInteractionType.UpdateCustomData, c.Owner, new pItemData_Custom { ammo = ammo }, default, default, null, false, false
            );
            // Pick the item up
            itemInLevel.internalSync.AttemptPickupInteraction(
                ePickupItemInteractionType.Pickup, c.Owner, default, default, default, null, false, false
            );
        })), ItemMode.Pickup, player.Position + new Vector3(0, .06f, 0), player.Rotation, player.CourseNode, local);
    }

    void SwapGear(PlayerAgent player)
    {
        PlayerOfflineGearDataBlock block;

        // Wielding the primary selects by primary name. Any other wielded slot selects by the
        // special weapon's name. For example, a primary named "Shelling S49" maps to block 300,
        // whose GearJSON is parsed and equipped.
        if (player.Inventory.WieldedSlot == InventorySlot.GearStandard)
        {
            // Use the primary weapon to determine the resource gear used.
            var backpackItem = PlayerBackpackManager.GetItem(player.Owner, InventorySlot.GearStandard);
            // An unlisted weapon name makes the method return with no gear change and no sound.
            if(!gearListStandard.ContainsKey(backpackItem.GearIDRange.PublicGearName)) return; // We don't have this primary weapon
            block = PlayerOfflineGearDataBlock.GetBlock(gearListStandard[backpackItem.GearIDRange.PublicGearName]);
        }
        else
        {
            // Use the special weapon to determine the resource gear used.
            var backpackItem = PlayerBackpackManager.GetItem(player.Owner, InventorySlot.GearSpecial);
            if(!gearListSpecial.ContainsKey(backpackItem.GearIDRange.PublicGearName)) return; // We don't have this special weapon
            block = PlayerOfflineGearDataBlock.GetBlock(gearListSpecial[backpackItem.GearIDRange.PublicGearName]);
        }

        var gearIDRange = new Gear.GearIDRange(block.GearJSON);

        // Equips through the local backpack, not through the interacting player's owner.
        PlayerBackpackManager.EquipLocalGear(gearIDRange);
        player.Sound.Post(AK.EVENTS.AMMOPACK_APPLY, true);
    }

    /// <summary>
    /// Keys must equal PublicGearName exactly, case included, and values are
    /// PlayerOfflineGearDataBlock ids.
    /// </summary>
    Dictionary<string, uint> gearListStandard = new()
    {
        { "Shelling S49", 300 }, // 300
        { "Shelling Nano", 6700 }, // 6700
        { "Bataldo 3RB", 4700 }, // 4700
        { "Raptus Treffen 2", 2900 }, // 2900
        { "Raptus Steigro", 4500 }, // 4500
        { "Drekker Pres MOD 556", 4100 }, // 4100
        { "Malatack LX", 1200 }, // 1200
        { "Malatack CH 4", 3000 }, // 3000
        { "Van Auken CAB F4", 3400 }, // 3400
        { "Accrat Golok DA", 4000 }, // 4000
        { "TR22 Hanaway", 500 }, // 500
        { "Hanaway PSB", 5000 }, // 5000
        { "Van Auken LTC5", 400 }, // 400
        { "Accrat ND6", 4900 }, // 4900
        { "Accrat STB", 6000 }, // 6000
        { "Bataldo Custom K330", 6500 }, // 6500
        { "Buckland SBS III", 5100 }, // 5100
        { "Bataldo J 300", 6100 }, // 6100
    };

    /// <summary>
    /// Matched the same way, so characters such as the "ö" in "Köning" must be identical.
    /// </summary>
    Dictionary<string, uint> gearListSpecial = new()
    {
        { "Mastaba R66", 1500 }, // 1500
        { "Shelling Arid 5", 6300 }, // 6300
        { "Drekker CLR", 6600 }, // 6600
        { "Malatack HXC", 4600 }, // 4600
        { "Buckland s870", 1300 }, // 1300
        { "Buckland XDist2", 4400 }, // 4400
        { "Drekker INEX Drei", 5600 }, // 5600
        { "Buckland AF6", 3100 }, // 3100
        { "TechMan Klust 6", 3900 }, // 3900
        { "TechMan Arbalist V", 1600 }, // 1600
        { "TechMan Veruta XII", 3800 }, // 3800
        { "Omneco exp1", 4300 }, // 4300
        { "Omneco LRG", 4200 }, // 4200
        { "Drekker DEL P1", 6200 }, // 6200
        { "Köning PR 11", 1400 }, // 1400
    };
}
