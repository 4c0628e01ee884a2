/*
 * Holds one map's grids, weather, finish texture and look. The constructor reads the scene colour
 * row to build the sky colour, and names the road texture after the same scene colour id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图信息: 网格列表 路面和终点纹理 天气 天空颜色
/// </summary>
public class MapInfo
{
    public List<MapGrid> mapGrids;
    public string roadTexture;
    public string finalTexture;
    public int weather;
    public Vector4 skyColor;

    public MapInfo(int sceneColor, List<MapGrid> mapGrids, int weather, string finalTexture)
    {
        this.mapGrids = mapGrids;
        this.weather = weather;
        this.finalTexture = finalTexture;
        SceneColorDesc desc = Game.TableMgr.GetInstance().GetSceneColorDesc(sceneColor);
        // Table channels run 0-255, so each is divided by 255f; R 51 becomes 0.2. The
        // three-argument Vector4 leaves w at 0.
        skyColor = new Vector4(desc.R / 255f, desc.G / 255f, desc.B / 255f);
        SetRoadTexture(sceneColor);
    }

    /// <summary>
    /// 路面纹理随场景颜色
    /// </summary>
    public void SetRoadTexture(int sceneColor)
    {
        // Scene colour 3 gives "road_3".
        roadTexture = "road_" + sceneColor;
    }
}
