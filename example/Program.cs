// Plays the host's part: registers the bag prefabs, loads the plugin as BepInEx does, raises
// SideLoader's packs loaded, then plays the game and prints what each job produced.
using System;
using System.Linq;
using BepInEx.Bootstrap;
using SideLoader;
using UnityEngine;
using Plugin = BackpackExpansion.BackpackExpansion;

// Drives the plugin against the stubs and prints one line per job, in the order 1, 2, 5, 6, 4, 3.
// The five bag prefabs are registered before the plugin is loaded and before packs loaded is
// raised. Jobs 6, 4 and 3 share one player and one bag, whose enchantments and Arrow tag build up
// from job to job.
var prefabs = new[] { 5300170, -30115, -30116, -30117, -30118 }.Select(Host.Prefab).ToArray();
Chainloader.LoadPlugins(typeof(Plugin).Assembly);
Console.WriteLine($"Job 1: Mod {Plugin.Mod.gameObject.name} loaded, patched: {string.Join(", ", HarmonyLib.Harmony.GetAllPatchedMethods().Select(m => m.DeclaringType.Name + "." + m.Name))}");

SL.PacksLoaded();
foreach (var prefab in prefabs)
{
    // GetComponentsInChildren lists a transform's own components before its children's, so
    // systems[0] is the visual's own particle system and systems[1] the ItemHighlight child's.
    var systems = prefab.GetItemVisual().GetComponentsInChildren<ParticleSystem>();
    Console.WriteLine($"Job 2: {prefab.ItemID}: light {prefab.GetItemVisual().GetComponentsInChildren<Light>()[0].color}, particles {systems[0].main.startColor}, ItemHighlight {systems[1].main.startColor}");
}

var player = Host.Spawn<Character>();
player.IsWorldHost = player.IsLocalPlayer = true;
// That is 41 quarter-second frames, and the first one only starts the player.
Host.Play(10.25f);
Console.WriteLine($"Job 5: enchantment menu filter after 10 s: {string.Join(", ", player.CharacterUI.EnchantmentMenu.m_inventoryDisplay.m_filter.m_equipmentTypes)}");

var bag = Host.Spawn<Bag>();
bag.AddEnchantment(-30420, false);
bag.AddEnchantment(-30420, false);
bag.AddEnchantment(-30440, false);
Console.WriteLine($"Job 6: bonus capacity after Stone Hold twice and Essence Stone Hold: {bag.Container.m_bonusContainerCapacity}");

bag.AddEnchantment(-30422, false);
bag.Tags.Add("Arrow");
bag.OnEquip(player);
Host.Play(240f);
Console.WriteLine($"Job 4: rewards 5600000 after 240 s: {player.Inventory.Pouch.Count(item => item.ItemID == 5600000)}");

var bow = Host.Spawn<AttackSkill>();
bow.ItemID = 8100210;
bow.OwnerCharacter = player;
bow.RequiredTags = new[] { new TagSelector { Tag = "Arrow" } };
Console.WriteLine($"Job 3: bow skill with an empty pouch and the arrow tag on the worn bag has its items: {bow.OwnerHasAllRequiredItems()}");
