using System.Collections.Generic;
using System.Linq;
using BepInEx.Bootstrap;
using HarmonyLib;
using SideLoader;
using UnityEngine;
using Xunit;
using Plugin = BackpackExpansion.BackpackExpansion;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the plugin once for the whole run, as the loader stand-in does.</summary>
public class LoadedPlugin
{
    /// <summary>
    /// xUnit builds a class fixture once for the test class, so the plugin is added, and awakened
    /// by Engine.Add, only once.
    /// </summary>
    public LoadedPlugin() => Chainloader.LoadPlugins(typeof(Plugin).Assembly);
}

public class PluginTests : IClassFixture<LoadedPlugin>
{
    [Fact]
    public void Job1_LoadSetsModAndLogAndAppliesEachPatchOnce()
    {
        Assert.NotNull(Plugin.Mod);
        Assert.Equal(Plugin.NAME, Plugin.Log.SourceName);
        var patched = Harmony.GetAllPatchedMethods().ToList();
        // Six methods are expected to be patched, each with exactly one prefix or postfix, and all
        // owned by the plugin's GUID.
        Assert.Equal(6, patched.Count);
        Assert.All(patched, method =>
        {
            var patches = Harmony.GetPatchInfo(method);
            Assert.Equal(new[] { Plugin.GUID }, patches.Owners);
            Assert.Equal(1, patches.Prefixes.Count + patches.Postfixes.Count);
        });
    }

    [Fact]
    public void Job2_PacksLoadedRecoloursTheFiveBagsButNotTheirItemHighlight()
    {
        // Each row holds a bag id, its expected Light colour and its expected colour for the
        // visual's own particle system. For -30117 the two colours differ.
        var expected = new (int id, Color light, Color particles)[]
        {
            (5300170, Color.yellow, Color.yellow), (-30115, new(0.7f, 0f, 0.9f), new(0.7f, 0f, 0.9f)),
            (-30116, new(1f, 0.5f, 0f), new(1f, 0.5f, 0f)), (-30117, new(0.8f, 1f, 1f), Color.cyan),
            (-30118, new(0f, 0.6f, 0f), new(0f, 6f, 0f)),
        };
        // AddPrefab stores by id, so these prefabs replace any registered earlier under the same
        // ids.
        var prefabs = expected.Select(bag => Host.Prefab(bag.id)).ToArray();
        SL.PacksLoaded();
        foreach (var (prefab, bag) in prefabs.Zip(expected))
        {
            Assert.Equal(bag.light, prefab.GetItemVisual().GetComponentsInChildren<Light>().Single().color);
            var systems = prefab.GetItemVisual().GetComponentsInChildren<ParticleSystem>();
            Assert.Equal(bag.particles, systems[0].main.startColor);
            // The ItemHighlight child keeps the white that Host.Prefab gave it.
            Assert.Equal(new Color(1f, 1f, 1f), systems[1].main.startColor);
        }
    }

    [Fact]
    public void Job3_AmmunitionSkillIsSuppliedByAWornBagWithAnyRequiredTag()
    {
        var archer = Host.Spawn<Character>();
        WornBag(archer).Tags.Add("Arrow");
        // The pouch is empty and the skill needs both Bolt and Arrow, yet it counts as supplied.
        // For skill 8100210, a worn bag with any one of the required tags is enough.
        Assert.True(Skill(8100210, archer, "Bolt", "Arrow").OwnerHasAllRequiredItems());
    }

    [Fact]
    public void Job3_WithoutSuchABagOrForAnotherSkillThePouchDecides()
    {
        var archer = Host.Spawn<Character>();
        WornBag(archer).Tags.Add("Arrow");
        // With the same tagged bag, skill 8100100 is not supplied. For it, and for a character
        // wearing no bag, only the stub's own pouch check decides.
        Assert.False(Skill(8100100, archer, "Arrow").OwnerHasAllRequiredItems());
        var unbagged = Host.Spawn<Character>();
        var gun = Skill(8100240, unbagged, "Bullet");
        Assert.False(gun.OwnerHasAllRequiredItems());
        var bullet = Host.Spawn<Item>();
        bullet.Tags.Add("Bullet");
        unbagged.Inventory.Pouch.Add(bullet);
        Assert.True(gun.OwnerHasAllRequiredItems());
    }

    [Fact]
    public void Job4_EnchantedBagRewardsOnlyItsLocalOwnerEvery240Seconds()
    {
        var player = Player(true);
        var remote = Player(false);
        WornBag(player, -30422);
        WornBag(remote, -30422);
        // 239.75 s is 959 frames, and the reward is due on the 960th.
        Host.Play(239.75f);
        Assert.Equal(0, Rewards(player));
        Host.Play(0.25f);
        Assert.Equal(1, Rewards(player));
        Host.Play(240f);
        Assert.Equal(2, Rewards(player));
        // The remote player is not the local player and wears the same enchanted bag, but gets
        // nothing.
        Assert.Equal(0, Rewards(remote));
    }

    [Fact]
    public void Job4_UnequippingDropsTheTimerAndEquippingAgainKeepsIt()
    {
        var dropper = Player(true);
        var keeper = Player(true);
        var dropped = WornBag(dropper, -30422);
        var kept = WornBag(keeper, -30422);
        Host.Play(120f);
        // Both bags are equipped again at 120 s. Only the dropper's is unequipped first, so its
        // count restarts and it pays at 360 s rather than 240 s.
        dropped.OnUnequip(dropper);
        dropped.OnEquip(dropper);
        kept.OnEquip(keeper);
        Host.Play(120f);
        Assert.Equal(0, Rewards(dropper));
        Assert.Equal(1, Rewards(keeper));
        Host.Play(120f);
        Assert.Equal(1, Rewards(dropper));
    }

    [Fact]
    public void Job5_OnlyTheWorldHostGetsBackInTheEnchantingFilterTenSecondsAfterStart()
    {
        var worldHost = Host.Spawn<Character>();
        worldHost.IsWorldHost = true;
        var client = Host.Spawn<Character>();
        Host.Play(10f); // the first frame starts them, so this is 9.75 s after the start
        Assert.Empty(Filter(worldHost));
        // This one frame brings the count to 10 s after the start.
        Host.Play(0.25f);
        Assert.Equal(new[] { EquipmentSlot.EquipmentSlotIDs.Back }, Filter(worldHost));
        Assert.Empty(Filter(client));
    }

    [Fact]
    public void Job6_StoneHoldsRaiseABagsCapacityOncePerEnchantment()
    {
        var bag = Host.Spawn<Bag>();
        // The first -30420 gives 10, and a second one leaves it at 10. Then -30440 adds 15,
        // reaching 25, and -30441 adds 60, reaching 85.
        foreach (var (enchantment, capacity) in new[] { (-30420, 10), (-30420, 10), (-30440, 25), (-30441, 85) })
        {
            bag.AddEnchantment(enchantment, false);
            Assert.Equal(capacity, bag.Container.m_bonusContainerCapacity);
        }
        // This step has no assertion: it passes as long as the call throws nothing.
        Host.Spawn<Equipment>().AddEnchantment(-30420, false); // not a bag: no container to touch
    }

    [Fact]
    public void SimpleTickTimerDropsTheOvershoot()
    {
        var fired = new List<int>();
        int time = 0;
        // The lambda reads the loop's time when it fires, so fired records the time of each
        // firing.
        var timer = new SimpleTickTimer(5, () => fired.Add(time));
        for (time = 3; time <= 18; time += 3)
            timer.Tick(3);
        // Period 5, ticked by 3: 3, then 6 fires at time 6 and restarts at 0, then 3, then 6 fires
        // at 12, and so on to 18. Carrying the overshoot of 1 would instead fire at 6, 12 and 15.
        Assert.Equal(new[] { 6, 12, 18 }, fired);
    }

    private static Character Player(bool isLocalPlayer)
    {
        var player = Host.Spawn<Character>();
        player.IsLocalPlayer = isLocalPlayer;
        return player;
    }

    private static Bag WornBag(Character owner, params int[] enchantments)
    {
        var bag = Host.Spawn<Bag>();
        foreach (var enchantment in enchantments)
            bag.AddEnchantment(enchantment, false);
        bag.OnEquip(owner);
        return bag;
    }

    private static AttackSkill Skill(int itemID, Character owner, params string[] requiredTags)
    {
        var skill = Host.Spawn<AttackSkill>();
        skill.ItemID = itemID;
        skill.OwnerCharacter = owner;
        skill.RequiredTags = requiredTags.Select(tag => new TagSelector { Tag = tag }).ToArray();
        return skill;
    }

    private static int Rewards(Character player) => player.Inventory.Pouch.Count(item => item.ItemID == 5600000);

    /// <summary>
    /// This returns the live list, so a read after more play time sees the plugin's additions.
    /// </summary>
    private static List<EquipmentSlot.EquipmentSlotIDs> Filter(Character character) => character.CharacterUI.EnchantmentMenu.m_inventoryDisplay.m_filter.m_equipmentTypes;
}
