using System.Linq;
using BepInEx.Bootstrap;
using HarmonyLib;
using Xunit;
using Plugin = BackpackExpansion.BackpackExpansion;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the plugin once for the whole run, as the loader stand-in does.</summary>
public class LoadedPlugin
{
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
        Assert.Equal(6, patched.Count);
        Assert.All(patched, method =>
        {
            var patches = Harmony.GetPatchInfo(method);
            Assert.Equal(new[] { Plugin.GUID }, patches.Owners);
            Assert.Equal(1, patches.Prefixes.Count + patches.Postfixes.Count);
        });
    }
}
