/*
 * Ten seconds after any character's Start, a world-host character gets the back equipment slot
 * added to its enchantment menu's inventory filter. That lets worn bags be listed for enchanting.
 * The delay runs as a coroutine on the plugin instance.
 */
using HarmonyLib;
using System;
using System.Collections;
using UnityEngine;

namespace BackpackExpansion
{
    [HarmonyPatch(typeof(Character))]
    public static class CharacterStartPatch
    {
        [HarmonyPatch(nameof(Character.Start))]
        [HarmonyPostfix]
        public static void Character_Start_Postfix(Character __instance)
        {
            DelayDo(() =>
            {
                if (!__instance.IsWorldHost)
                    return;

                __instance.CharacterUI.EnchantmentMenu.m_inventoryDisplay.m_filter.m_equipmentTypes.Add(EquipmentSlot.EquipmentSlotIDs.Back);
            }, 10);
        }

        public static void DelayDo(Action OnAfterDelay, float DelayTime)
        {
            BackpackExpansion.Mod.StartCoroutine(DoAfterDelay(OnAfterDelay, DelayTime));
        }

        public static IEnumerator DoAfterDelay(Action OnAfterDelay, float DelayTime)
        {
            // WaitForSeconds counts scaled game time, so a paused or slowed game stretches the
            // delay.
            yield return new WaitForSeconds(DelayTime);
            OnAfterDelay.Invoke();
        }
    }
}
