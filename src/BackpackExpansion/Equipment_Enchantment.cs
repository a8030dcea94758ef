/*
 * Prefix on Equipment.AddEnchantment that raises a bag's container bonus capacity for three
 * enchantment IDs: +10, +15 or +60. Because the prefix returns void, the original method always
 * runs afterwards.
 */
using HarmonyLib;
using System;
using UnityEngine;

namespace BackpackExpansion
{
    [HarmonyPatch(typeof(Equipment), "AddEnchantment")]
    public class Equipment_Enchantment
    {
        private static void Prefix(Equipment __instance,  int _enchantmentID, bool _fromSync)
        {
            // Skipping IDs already present stops a repeated add from stacking the capacity bonus.
            if (__instance as Bag != null && !__instance.m_enchantmentIDs.Contains(_enchantmentID))
            {
                if (_enchantmentID == -30420) //Stone Hold
                    (__instance as Bag).Container.m_bonusContainerCapacity += 10;

                if (_enchantmentID == -30440) //Essence Stone Hold
                    (__instance as Bag).Container.m_bonusContainerCapacity += 15;

                if (_enchantmentID == -30441) //X-Essence Stone Hold
                    (__instance as Bag).Container.m_bonusContainerCapacity += 60;
            }
        }
    }
}
