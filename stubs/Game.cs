// Stand-in for the game, which can't be had here: plain records take the place of its network and sound.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Gear;
using Il2CppInterop.Runtime.InteropTypes;
using LevelGeneration;
using Player;
using SNetwork;
using UnityEngine;

public class DiscordManager
{
    public static bool DetailsUpdated;

    // Never inlined, so that the patch reaches every caller.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateDiscordDetails() => DetailsUpdated = true;
}

public class Interact_Timed : MonoBehaviour
{
    public Action<PlayerAgent> OnInteractionTriggered;
}

public enum ItemMode { Pickup }

public enum ePickupItemInteractionType { Pickup, UpdateCustomData }

public struct pItemData_Custom
{
    public float ammo;
    public byte byteId;
    public byte byteState;
}

public struct pCourseNode
{
    public CourseNode node;

    public void Set(CourseNode node) => this.node = node;
}

public struct pItemData
{
    public pItemData_Custom custom;
    public uint itemID_gearCRC;
    public InventorySlot slot;
    public LayerType originLayer;
    public pCourseNode originCourseNode;
}

// IL2CPP interfaces reach managed code as classes.
public class ISyncedItem : Il2CppObjectBase
{
}

public static class ItemReplicationManager
{
    public delegate void delItemCallback(ISyncedItem item, PlayerAgent player);

    public static void SpawnItem(pItemData data, delItemCallback callback, ItemMode mode, Vector3 position, Quaternion rotation, CourseNode courseNode, PlayerAgent player)
    {
        callback(new ItemInLevel { data = data, Position = position }, player);
    }
}

namespace AK
{
    public static class EVENTS
    {
        public const uint AMMOPACK_APPLY = 2129975649;
    }
}

namespace GameData
{
    // The host registers each block under its id.
    public class DataBlock<T> where T : DataBlock<T>
    {
        public static readonly Dictionary<uint, T> Blocks = new();

        public static T GetBlock(uint id) => Blocks.GetValueOrDefault(id);
    }

    public class ItemDataBlock : DataBlock<ItemDataBlock>
    {
        public InventorySlot inventorySlot;
    }

    public class PlayerOfflineGearDataBlock : DataBlock<PlayerOfflineGearDataBlock>
    {
        public string GearJSON;
    }
}

namespace Gear
{
    public class GearIDRange
    {
        public GearIDRange(string json) =>
            PublicGearName = JsonDocument.Parse(json).RootElement.GetProperty("PublicName").GetString();

        public string PublicGearName { get; }
    }
}

namespace LevelGeneration
{
    public static class LG_Factory
    {
        public static Action OnFactoryBuildStart;
    }

    public enum LayerType { MainLayer }

    public class CourseNode
    {
        public LayerType LayerType;
    }

    public class ItemInLevel : ISyncedItem
    {
        public pItemData data;
        public Vector3 Position;
        public CourseNode CourseNode;

        // The item is its own sync object here.
        public ItemInLevel internalSync => this;

        public void AttemptPickupInteraction(ePickupItemInteractionType type, NetPlayer player, pItemData_Custom custom, Vector3 position, Quaternion rotation, CourseNode courseNode, bool first, bool second)
        {
            if (type == ePickupItemInteractionType.UpdateCustomData) data.custom = custom;
            else if (type == ePickupItemInteractionType.Pickup) PlayerBackpackManager.GetBackpack(player).Slots[data.slot] = new BackpackItem { Instance = this };
        }
    }
}

namespace Player
{
    public enum InventorySlot { GearStandard, GearSpecial, GearMelee, GearTool, ResourcePack }

    public class PlayerAgent : Il2CppObjectBase
    {
        public CourseNode CourseNode = new();
        public NetPlayer Owner = new();
        public Vector3 Position;
        public Quaternion Rotation;
        public PlayerInventory Inventory = new();
        public PlayerSound Sound = new();
    }

    public class LocalPlayerAgent : PlayerAgent
    {
    }

    public class PlayerInventory
    {
        public InventorySlot WieldedSlot;
    }

    public class PlayerSound
    {
        public uint LastPostedEvent;

        public void Post(uint eventId, bool flag) => LastPostedEvent = eventId;
    }

    public static class PlayerManager
    {
        public static PlayerAgent LocalAgent;

        public static PlayerAgent GetLocalPlayerAgent() => LocalAgent;
    }

    public class PlayerBackpack
    {
        public readonly Dictionary<InventorySlot, BackpackItem> Slots = new();
    }

    public class BackpackItem
    {
        public GearIDRange GearIDRange;
        public ItemInLevel Instance;
    }

    public static class PlayerBackpackManager
    {
        public static GearIDRange EquippedLocalGear;

        public static PlayerBackpack GetBackpack(NetPlayer owner) => owner.Backpack;

        public static BackpackItem GetItem(NetPlayer owner, InventorySlot slot) => GetBackpack(owner).Slots.GetValueOrDefault(slot);

        public static void EquipLocalGear(GearIDRange gear) => EquippedLocalGear = gear;
    }
}

namespace SNetwork
{
    // A player as the network knows it, with its one backpack.
    public class NetPlayer
    {
        public readonly PlayerBackpack Backpack = new();
    }
}
