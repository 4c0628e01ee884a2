/*
 * Loads assets from Resources under fixed folders. Car models and road pieces are instantiated,
 * with a logged error and null when the prefab is missing. Textures and sprites are returned as
 * loaded.
 */
using UnityEngine;

/// <summary>
/// 资源加载
/// </summary>
public class ResourceMgr
{
    private const string cfg_CarPath = "Car/";
    private const string cfg_RoadPath = "Road/";
    private const string cfg_RoadTexturePath = "RoadTexture/";

    /// <summary>
    /// 创建车模实例
    /// </summary>
    public static GameObject LoadCarCharacter(string name)
    {
        GameObject prefab = Resources.Load<GameObject>(cfg_CarPath + name);
        if (prefab == null)
        {
            Debugger.LogError("车模不存在 {0}", name);
            return null;
        }
        return Object.Instantiate(prefab);
    }

    public static Texture LoadRoadTexture(string name)
    {
        // Returns null without logging when the texture is missing.
        return Resources.Load<Texture>(cfg_RoadTexturePath + name);
    }

    /// <summary>
    /// 创建路面实例
    /// </summary>
    /// <param name="name">路面资源名</param>
    /// <param name="show">创建后是否显示</param>
    public static RoadItem LoadRoad(string name, bool show)
    {
        GameObject prefab = Resources.Load<GameObject>(cfg_RoadPath + name);
        if (prefab == null)
        {
            Debugger.LogError("路面不存在 {0}", name);
            return null;
        }
        GameObject obj = Object.Instantiate(prefab);
        obj.name = name;
        // The instance's active state follows show, so a piece can be created hidden.
        obj.SetActive(show);
        // Callers get the instance's RoadItem, which is added if the prefab lacks it.
        return obj.AddMissingComponent<RoadItem>();
    }

    public static Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
