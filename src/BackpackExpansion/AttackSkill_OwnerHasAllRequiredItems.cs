/*
 * Harmony prefix on AttackSkill.OwnerHasAllRequiredItems for four ammo item IDs. If the item worn
 * in the back slot carries any of the skill's required tags, the check is forced to pass. Every
 * other case falls through to the original check.
 */
using HarmonyLib;
using System;
using UnityEngine;

namespace BackpackExpansion
{
    [HarmonyPatch(typeof(AttackSkill), "OwnerHasAllRequiredItems")]
    public class AttackSkill_OwnerHasAllRequiredItems
    {
        [HarmonyPrefix]
        public static bool Prefix(AttackSkill __instance, ref bool __result)
        {
            if (__instance.ItemID != 8100210 && //BowString

                __instance.ItemID != 8100220 && //Crossbow String
                
                __instance.ItemID != 8100230 && //Gun Bullet

                __instance.ItemID != 8100240) //Simple Gun Bullet
                return true;

            for (int index = 0; index < __instance.RequiredTags.Length; ++index)
            {
                Item WornItem = __instance.OwnerCharacter.Inventory.Equipment.GetEquippedItem(EquipmentSlot.EquipmentSlotIDs.Back);

                if (WornItem != null && WornItem.HasTag(__instance.RequiredTags[index].Tag))
                {
                    __result = true;

                    // Returning false skips the original method, so the true result set above
                    // stands.
                    return false;
                }
            }
            return true;
        }
    }
}
