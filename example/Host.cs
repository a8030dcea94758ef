// The host's own helpers, shared with the tests: make the game's objects and let game time pass.
using UnityEngine;

public static class Host
{
    public static T Spawn<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();

    /// <summary>A blank placeholder prefab: a visual holding a light, a particle system and an ItemHighlight system.</summary>
    public static Item Prefab(int itemID)
    {
        var prefab = Spawn<Bag>();
        prefab.ItemID = itemID;
        prefab.ItemVisual = new GameObject("Visual").transform;
        prefab.ItemVisual.gameObject.AddComponent<Light>();
        prefab.ItemVisual.gameObject.AddComponent<ParticleSystem>();
        var highlight = new GameObject("ItemHighlight").transform;
        highlight.SetParent(prefab.ItemVisual);
        var main = highlight.gameObject.AddComponent<ParticleSystem>().main;
        main.startColor = new(1f, 1f, 1f);
        ResourcesPrefabManager.Instance.AddPrefab(prefab);
        return prefab;
    }

    /// <summary>Steps frames of a quarter second, exact in binary, until the seconds have passed.</summary>
    public static void Play(float seconds)
    {
        for (int frame = 0; frame < seconds * 4; frame++)
            Engine.Step(0.25f);
    }
}
