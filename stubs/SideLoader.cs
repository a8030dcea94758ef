// Stand-in for SideLoader, the content pack loader: its packs loaded event and the host call
// that raises it.
using System;

namespace SideLoader
{
    public static class SL
    {
        public static event Action OnPacksLoaded;

        public static void PacksLoaded() => OnPacksLoaded?.Invoke();
    }
}
