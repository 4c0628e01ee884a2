/*
 * Pairs a race's map creator with a scene bottom that is created lazily. The bottom is loaded and
 * placed at scene height on the first colour change and tinted on every call. DestroyBottom
 * removes it when the race mode is replaced.
 */
using UnityEngine;

/// <summary>
/// 一场比赛: 地图创建器和场景底面
/// </summary>
public class RaceMode
{
    private const string cfg_SceneBottomName = "SceneBottom";

    public MapCreatorBase MapCreator;
    private GameObject m_SceneBottom;

    public RaceMode(MapCreatorBase mapCreator)
    {
        MapCreator = mapCreator;
    }

    /// <summary>
    /// 设置场景底面颜色 底面第一次设置时创建
    /// </summary>
    public void ChangeBottomColor(Color color)
    {
        if (m_SceneBottom == null)
        {
            m_SceneBottom = ResourceMgr.LoadRoad(cfg_SceneBottomName, true).gameObject;
            m_SceneBottom.transform.position = new Vector3(0, GameDefine.cfg_SceneY, 0);
        }
        MeshRenderer mesh = m_SceneBottom.GetComponentInChildren<MeshRenderer>();
        if (mesh != null)
            mesh.material.SetColor("_Color", color);
    }

    public void DestroyBottom()
    {
        if (m_SceneBottom != null)
        {
            GameObject.Destroy(m_SceneBottom);
            // Cleared so a later colour change loads a new bottom.
            m_SceneBottom = null;
        }
    }
}
