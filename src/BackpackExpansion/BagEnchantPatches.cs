/*
 * Bags enchanted with EnchantmentID pay out RewardQty of RewardID every TickDuration seconds while
 * equipped. Equipping creates a timer for that bag in the shared dictionary. The Item.DoUpdate
 * postfix feeds it frame time, and only when the owner is the local player. Unequipping removes
 * the timer, so progress restarts at zero on the next equip.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BackpackExpansion
{
    public static class BagEnchantPatches
    {
        /// <summary>
        /// Keyed by Bag instance, so each equipped bag keeps its own elapsed time.
        /// </summary>
        public static Dictionary<Bag, SimpleTickTimer> BagEnchantTimers = new();

        public static int EnchantmentID = -30422;

        public static int RewardID = 5600000;
        public static int RewardQty = 1;

        /// <summary>
        /// Seconds, compared against summed Time.deltaTime values.
        /// </summary>
        public static float TickDuration = 240; // 4mins

        [HarmonyPatch(typeof(Bag), "OnEquip", new System.Type[] { typeof(Character) })]
        public class Bag_OnEquip
        {
            [HarmonyPostfix]
            static void Postfix(ref Bag __instance, ref Character _char)
            {
                // The delegate captures this local, so the reward goes to whoever owns the bag
                // when the timer fires.
                var LocalScopedBag = __instance;

                if (__instance.m_enchantmentIDs.Contains(EnchantmentID) && LocalScopedBag.OwnerCharacter != null)
                {
                    // The guard keeps a second OnEquip without an unequip from throwing on a
                    // duplicate key, and it preserves the existing timer's progress.
                    if (!BagEnchantTimers.ContainsKey(__instance))
                        BagEnchantTimers.Add(__instance, new SimpleTickTimer(TickDuration, delegate
                        {
                            LocalScopedBag.OwnerCharacter.Inventory.ReceiveItemReward(RewardID, RewardQty, false); //Give Reward
                        }));
                }
            }
        }
        [HarmonyPatch(typeof(Item), "DoUpdate")]
        public class Bag_Update
        {
            [HarmonyPostfix]
            static void Postfix(ref Item __instance)
            {
                // DoUpdate runs for every Item; the cast filters it down to bags.
                var BagItem = __instance as Bag;

                if (BagItem != null && BagItem.m_enchantmentIDs.Contains(EnchantmentID) && BagItem.OwnerCharacter != null && BagItem.OwnerCharacter.IsLocalPlayer)
                {
                    if (BagEnchantTimers.ContainsKey(BagItem))
                    {
                        BagEnchantTimers[BagItem].Tick(Time.deltaTime);
                    }
                }
            }
        }
        [HarmonyPatch(typeof(Bag), "OnUnequip", new System.Type[] { typeof(Character) })]
        public class Bag_OnUnEquip
        {
            [HarmonyPostfix]
            static void Postfix(ref Bag __instance, ref Character _char)
            {
                if (__instance.m_enchantmentIDs.Contains(EnchantmentID))
                {
                    if (BagEnchantTimers.ContainsKey(__instance))
                    {
                        BagEnchantTimers.Remove(__instance);
                    }
                }
            }
        }
    }
}
