using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets through Resources, keeps each loaded asset by path, and makes copies of them.
/// </summary>
public static class AssetManager
{
    private static Dictionary<string, Object> mAssets = new Dictionary<string, Object>();

    /// <summary>
    /// A copy of the prefab at _path.
    /// </summary>
    public static GameObject Instantiate(string _path)
    {
        return Object.Instantiate(LoadPrefab(_path)) as GameObject;
    }

    /// <summary>
    /// A copy of the prefab at _path, placed at _pos with the prefab's rotation.
    /// </summary>
    public static GameObject Instantiate(string _path, Vector3 _pos)
    {
        GameObject prefab = LoadPrefab(_path);
        return Object.Instantiate(prefab, _pos, prefab.transform.rotation) as GameObject;
    }

    /// <summary>
    /// A copy of _obj.
    /// </summary>
    public static GameObject Instantiate(GameObject _obj)
    {
        return Object.Instantiate(_obj) as GameObject;
    }

    /// <summary>
    /// The asset at _path itself (a texture, a prefab ...), not a copy.
    /// </summary>
    public static Object InstantiateObject(string _path)
    {
        Object asset;
        if (!mAssets.TryGetValue(_path, out asset) || asset == null)
        {
            asset = Resources.Load(_path);
            mAssets[_path] = asset;
        }
        return asset;
    }

    /// <summary>
    /// Forgets every loaded asset; later calls load them again.
    /// </summary>
    public static void ReleaseAllAsset()
    {
        mAssets.Clear();
    }

    private static GameObject LoadPrefab(string _path)
    {
        Object asset;
        mAssets.TryGetValue(_path, out asset);
        GameObject prefab = asset as GameObject;
        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>(_path);
            mAssets[_path] = prefab;
        }
        return prefab;
    }
}
