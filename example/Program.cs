// The start: does the loader's and the game's part on the stand-ins, then plays one level.
using System;
using System.Text.Json;
using GameData;
using Gear;
using LevelGeneration;
using Player;
using UnityEngine;

// The loader creates each plug-in and loads it.
new FixEndScreen.EntryPoint().Load();
new SupplyCrateSetup.EntryPoint().Load();

// The game's data: resource packs and offline gear.
foreach (uint id in new uint[] { 101, 102, 127 })
    ItemDataBlock.Blocks[id] = new ItemDataBlock { inventorySlot = InventorySlot.ResourcePack };
for (uint id = 100; id <= 7000; id += 100)
    PlayerOfflineGearDataBlock.Blocks[id] = new PlayerOfflineGearDataBlock { GearJSON = GearJson($"offline gear {id}") };

// The local player, with its two weapons.
var player = new LocalPlayerAgent();
player.Inventory.WieldedSlot = Enum.Parse<InventorySlot>(args[0]);
PlayerManager.LocalAgent = player;
var backpack = PlayerBackpackManager.GetBackpack(player.Owner);
backpack.Slots[InventorySlot.GearStandard] = new BackpackItem { GearIDRange = new GearIDRange(GearJson(args[1])) };
backpack.Slots[InventorySlot.GearSpecial] = new BackpackItem { GearIDRange = new GearIDRange(GearJson(args[2])) };

// A prefab with one interactable object per name; only the first of the three paths is loaded.
var prefab = new GameObject("prefab");
var objects = Array.ConvertAll(args[3..], name => new GameObject(name));
foreach (var o in objects)
{
    o.transform.SetParent(prefab.transform);
    o.AddComponent<Interact_Timed>();
}
GTFO.API.AssetAPI.LoadedAssets["Assets/EternalPrefabs/2026_F.04/geo_64x64_mining_refinery_I_HA_06_AW_F04.prefab"] = prefab;

LG_Factory.OnFactoryBuildStart();

// The player uses each object in turn.
foreach (var o in objects)
{
    backpack.Slots.Remove(InventorySlot.ResourcePack);
    PlayerBackpackManager.EquippedLocalGear = null;
    o.GetComponent<Interact_Timed>().OnInteractionTriggered?.Invoke(player);
    var pack = PlayerBackpackManager.GetItem(player.Owner, InventorySlot.ResourcePack)?.Instance.data;
    var gear = PlayerBackpackManager.EquippedLocalGear;
    Console.WriteLine(pack != null ? $"{o.name}: picked up item {pack.Value.itemID_gearCRC} with {pack.Value.custom.ammo}"
        : gear != null ? $"{o.name}: equipped {gear.PublicGearName}, sound {player.Sound.LastPostedEvent}"
        : $"{o.name}: nothing");
}

// The end screen.
DiscordManager.UpdateDiscordDetails();
Console.WriteLine($"Discord details updated: {DiscordManager.DetailsUpdated}");

static string GearJson(string name) => JsonSerializer.Serialize(new { PublicName = name });
