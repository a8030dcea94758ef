// Stand-in for the game's own classes that the plugin patches and reads: items, bags, skills,
// characters with their inventory, equipment and UI, and the prefab registry.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Item : MonoBehaviour
{
    public int ItemID;
    public Character OwnerCharacter;
    public Transform ItemVisual;
    public List<string> Tags = new();

    public bool HasTag(string tag) => Tags.Contains(tag);

    public Transform GetItemVisual() => ItemVisual;

    public void DoUpdate()
    {
    }

    internal void Update() => DoUpdate();
}

public class Equipment : Item
{
    public List<int> m_enchantmentIDs = new();

    public void AddEnchantment(int _enchantmentID, bool _fromSync) => m_enchantmentIDs.Add(_enchantmentID);
}

public class ItemContainer
{
    public int m_bonusContainerCapacity;
}

public class Bag : Equipment
{
    public ItemContainer Container = new();

    public void OnEquip(Character _char)
    {
        OwnerCharacter = _char;
        _char.Inventory.Equipment.m_equipped[EquipmentSlot.EquipmentSlotIDs.Back] = this;
    }

    public void OnUnequip(Character _char) => _char.Inventory.Equipment.m_equipped.Remove(EquipmentSlot.EquipmentSlotIDs.Back);
}

public class TagSelector
{
    public string Tag;
}

public class AttackSkill : Item
{
    public TagSelector[] RequiredTags = new TagSelector[0];

    /// <summary>True when the owner's pouch holds an item with each required tag.</summary>
    public bool OwnerHasAllRequiredItems() =>
        RequiredTags.All(required => OwnerCharacter.Inventory.Pouch.Any(item => item.HasTag(required.Tag)));
}

public class EquipmentSlot
{
    public enum EquipmentSlotIDs { Back }
}

public class CharacterEquipment
{
    internal readonly Dictionary<EquipmentSlot.EquipmentSlotIDs, Equipment> m_equipped = new();

    public Equipment GetEquippedItem(EquipmentSlot.EquipmentSlotIDs _slot) => m_equipped.GetValueOrDefault(_slot);
}

public class CharacterInventory
{
    public CharacterEquipment Equipment = new();
    public List<Item> Pouch = new();

    public void ReceiveItemReward(int _itemID, int _quantity, bool _tryToEquip)
    {
        for (int i = 0; i < _quantity; i++)
        {
            var item = new GameObject("Reward").AddComponent<Item>();
            item.ItemID = _itemID;
            Pouch.Add(item);
        }
    }
}

public class ItemFilter
{
    public List<EquipmentSlot.EquipmentSlotIDs> m_equipmentTypes = new();
}

public class InventoryDisplay
{
    public ItemFilter m_filter = new();
}

public class EnchantmentMenu
{
    public InventoryDisplay m_inventoryDisplay = new();
}

public class CharacterUI
{
    public EnchantmentMenu EnchantmentMenu = new();
}

public class Character : MonoBehaviour
{
    public bool IsLocalPlayer;
    public bool IsWorldHost;
    public CharacterInventory Inventory = new();
    public CharacterUI CharacterUI = new();

    public void Start()
    {
    }
}

public class ResourcesPrefabManager
{
    public static ResourcesPrefabManager Instance { get; } = new();

    private readonly Dictionary<int, Item> m_prefabs = new();

    public void AddPrefab(Item _prefab) => m_prefabs[_prefab.ItemID] = _prefab;

    public Item GetItemPrefab(int _itemID) => m_prefabs.GetValueOrDefault(_itemID);
}
