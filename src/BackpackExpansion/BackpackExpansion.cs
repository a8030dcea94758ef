/*
 * Plugin entry point. Awake keeps the instance and logger in statics, hooks SideLoader's
 * packs-loaded event and applies every Harmony patch in the assembly. Mod is what
 * CharacterStartPatch uses to start coroutines. Once packs load, five bag prefabs fetched by item
 * ID are recoloured: every Light under the item visual gets one colour, and every ParticleSystem
 * not on an "ItemHighlight" object gets a start colour.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using SideLoader;
using UnityEngine;

namespace BackpackExpansion
{
    [BepInPlugin(GUID, NAME, VERSION)]
    public class BackpackExpansion : BaseUnityPlugin
    {
        public const string GUID = "Dranoria.BackpackExpansion";
        public const string NAME = "BackpackExpansion";
        public const string VERSION = "1.0.0";

        internal new static ManualLogSource Log;
        /// <summary>
        /// Set in Awake; other classes run coroutines on this MonoBehaviour through it.
        /// </summary>
        public static BackpackExpansion Mod;

        public static ConfigEntry<bool> ExampleConfig;

        internal void Awake()
        {
            Mod = this;
            Log = base.Logger;

            // Recolouring waits for this event so the prefabs requested by ID can be fetched from
            // ResourcesPrefabManager.
            SL.OnPacksLoaded += SL_OnPacksLoaded;
            // PatchAll registers every [HarmonyPatch] class in this assembly under the plugin
            // GUID.
            new Harmony(GUID).PatchAll();
        }

        private void SL_OnPacksLoaded()
        {
            Log.LogMessage("SL_OnPacksLoaded :: BackpackExpansion... Modifying Prefabs!");

            Item PrefabTestBag = ResourcesPrefabManager.Instance.GetItemPrefab(5300170);

            UpdateColorAndPS(PrefabTestBag, Color.yellow, Color.yellow);

            Item Prefab_E_Bag = ResourcesPrefabManager.Instance.GetItemPrefab(-30115);

            UpdateColorAndPS(Prefab_E_Bag, new(0.7f, 0f, 0.9f), new(0.7f, 0f, 0.9f));

            Item Prefab_U_Bag = ResourcesPrefabManager.Instance.GetItemPrefab(-30116);

            UpdateColorAndPS(Prefab_U_Bag, new(1f, 0.5f, 0f), new(1f, 0.5f, 0f));


            Item Prefab_L_Bag = ResourcesPrefabManager.Instance.GetItemPrefab(-30117);

            UpdateColorAndPS(Prefab_L_Bag, new(0.8f, 1f, 1f), Color.cyan);

            Item Prefab_M_Bag = ResourcesPrefabManager.Instance.GetItemPrefab(-30118);

            // The particle colour is the light colour times ten. Color multiplication scales alpha
            // too, so (0, 0.6, 0, 1) becomes (0, 6, 0, 10).
            UpdateColorAndPS(Prefab_M_Bag, new(0f, 0.6f, 0f), new Color(0f, 0.6f, 0f) * 10f);
        }

        private void UpdateColorAndPS(Item Item, Color LightColor, Color PSColor)
        {
            UpdateLightComponentsOnItem(Item.GetItemVisual(), LightColor);
            UpdateParticleSystemComponentsOnItem(Item.GetItemVisual(), PSColor);
        }

        private void UpdateLightComponentsOnItem(Transform ItemVisual, Color LightColor)
        {
            var lightComponents = ItemVisual.GetComponentsInChildren<Light>();
            foreach (var LightComponent in lightComponents)
            {
                LightComponent.color = LightColor;
            }
        }
        private void UpdateParticleSystemComponentsOnItem(Transform ItemVisual, Color PSColor)
        {
            var PSComponents = ItemVisual.GetComponentsInChildren<ParticleSystem>();
            foreach (var PSComponent in PSComponents)
            {
                // The highlight particles are skipped so they keep their own colour.
                if (PSComponent.gameObject.transform.name == "ItemHighlight")
                {
                    continue;
                }

                if (PSComponent != null)
                {
                    // main is a struct module, but writing startColor through the local copy still
                    // updates the particle system.
                    var mainModule = PSComponent.main;
                    mainModule.startColor = PSColor;
                }
            }
        }
    }
}
