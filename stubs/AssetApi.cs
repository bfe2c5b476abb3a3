// Stand-in for the game's asset library, which can't be had here: loaded assets by path.
using System.Collections.Generic;

namespace GTFO.API;

public static class AssetAPI
{
    public static readonly Dictionary<string, object> LoadedAssets = new();

    public static T GetLoadedAsset<T>(string path) where T : class => LoadedAssets.GetValueOrDefault(path) as T;
}
