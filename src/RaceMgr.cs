/*
 * Runs one race at a time. Level and AI matches share a group map creator, and endless runs use an
 * endless creator. Each start replaces CurRaceMode, builds the map, sets weather and the player's
 * top speed, then creates the cars and sets IsPlaying. While IsPlaying is true, Update advances
 * the current creator each frame. EndRace clears IsPlaying, tears down the map and cars, and
 * records progress before saving and reporting to the server. An ended endless run can be revived
 * from the grid where the car stopped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 比赛管理: 开始关卡/AI比赛/无尽模式 创建地图和赛车 比赛结束时记录玩家进度
/// </summary>
public class RaceMgr : MonoBehaviour
{
    public static RaceMgr Inst;

    public GridMeshBuffer gridBuffer;
    public RaceMode CurRaceMode;
    public bool isAIMode;
    public bool isEndless;
    public bool IsPlaying;

    private MapCreatorGroup m_GroupCreator;
    private MapCreatorEndless m_EndlessCreator;
    /// <summary>
    /// 当前关卡
    /// </summary>
    private int m_CurLevel;
    /// <summary>
    /// 无尽模式 赛车结束时所在网格索引 复活时由此重新铺设
    /// </summary>
    private int m_RenewGridIndex;
    /// <summary>
    /// 无尽模式 本局是否已复活 复活后结束不再计局数
    /// </summary>
    private bool m_IsRenewed;

    /// <summary>
    /// 当前地图的网格
    /// </summary>
    public List<MapGrid> RoadGrids
    {
        get
        {
            if (CurRaceMode == null)
                return null;
            return CurRaceMode.MapCreator.RoadList;
        }
    }

    void Awake()
    {
        // The last Awake sets the shared instance, and other code reaches the manager through
        // Inst.
        Inst = this;
        gridBuffer = new GridMeshBuffer();
        m_GroupCreator = new MapCreatorGroup();
        m_EndlessCreator = new MapCreatorEndless();
    }

    void Update()
    {
        if (IsPlaying)
        {
            CurRaceMode.MapCreator.Update();
        }
    }

    /// <summary>
    /// 开始关卡
    /// </summary>
    public void StartLevel(int level)
    {
        StartMapLevel(level, false);
    }

    /// <summary>
    /// 开始AI比赛
    /// </summary>
    public void StartAIMatch(int level)
    {
        StartMapLevel(level, true);
    }

    private void StartMapLevel(int level, bool isAI)
    {
        m_CurLevel = level;
        isAIMode = isAI;
        isEndless = false;
        // Replacing the mode before the map is built destroys the previous race's scene bottom
        // first.
        SetRaceMode(m_GroupCreator);
        int weather;
        Vector4 skyColor;
        m_GroupCreator.CreateMapByLevel(level, isAI, out weather, out skyColor);
        WeatherMgr.GetInstance().ChangeWeather(weather, skyColor, false);
        CarMgr.GetInstance().PlayerCarMaxSpeed = m_GroupCreator.maxSpeed;
        StartPlay(m_GroupCreator.GetStartPos());
    }

    /// <summary>
    /// 开始无尽模式
    /// </summary>
    public void StartEndless()
    {
        isAIMode = false;
        isEndless = true;
        m_IsRenewed = false;
        SetRaceMode(m_EndlessCreator);
        PageMgr.ClosePage<UIGameMain>();
        // StartNew then StartContinue lays a fresh endless road; a revive calls StartRenew instead
        // before the same StartContinue.
        m_EndlessCreator.StartNew();
        m_EndlessCreator.StartContinue();
        CarMgr.GetInstance().PlayerCarMaxSpeed = m_EndlessCreator.maxSpeed;
        StartPlay(m_EndlessCreator.GetStartPos());
    }

    /// <summary>
    /// 无尽模式复活: 从赛车结束时所在网格之后重新铺设路面 区域最大速度保持不变
    /// </summary>
    public void RenewEndless()
    {
        // A revive applies only in endless mode after EndRace has stopped play; calls during a
        // race do nothing.
        if (!isEndless || IsPlaying)
            return;
        // Marks the run as revived, so its next EndRace does not count another endless run.
        m_IsRenewed = true;
        PageMgr.ClosePage<UIGameMain>();
        m_EndlessCreator.StartRenew(m_RenewGridIndex);
        m_EndlessCreator.StartContinue();
        StartPlay(m_EndlessCreator.GetContinuePos());
    }

    /// <summary>
    /// 比赛结束 由玩家赛车调用
    /// </summary>
    /// <param name="finished">是否到达终点</param>
    public void EndRace(bool finished)
    {
        // Ignores a second EndRace for the same race, which would otherwise save and report twice.
        if (!IsPlaying)
            return;
        IsPlaying = false;
        PlayerData data = Global.gPlayerData;
        if (isEndless)
        {
            float distance = CarMgr.GetInstance().GetCurRunLength();
            // Read before the creator stops and the cars are cleared, because it uses the road
            // list and the car's run length.
            m_RenewGridIndex = GetCarGridIndex();
            m_EndlessCreator.Stop();
            WeatherMgr.GetInstance().ResetWeather();
            SceneObjMgr.GetInstance().Finish();
            PageMgr.ShowPage<UIGameMain>();
            CarMgr.GetInstance().ClearCars();
            // Only a longer distance replaces the record: a best of 500 and a run of 420 keeps
            // 500.
            data.iMaxEndlessDistance = System.Math.Max(data.iMaxEndlessDistance, distance);
            if (!m_IsRenewed)
                data.iCurEndlessNum++;
            data.SaveData();
            ServerMgr.GetInstance().SendServerDistanceMax();
            ServerMgr.GetInstance().SendServerDistanceRaceNum();
            return;
        }
        m_GroupCreator.DestroyMap(true);
        CarMgr.GetInstance().ClearCars();
        // A race that did not reach the finish changes no progress and sends nothing.
        if (!finished)
            return;
        // Finishing level 5 records 6. Replaying level 3 later leaves a recorded 6 unchanged
        // because of the Max.
        if (isAIMode)
            data.IMatchMapLevel = System.Math.Max(data.IMatchMapLevel, m_CurLevel + 1);
        else
            data.IMapLevel = System.Math.Max(data.IMapLevel, m_CurLevel + 1);
        data.SaveData();
        ServerMgr.GetInstance().SendServerMapLevel();
    }

    private void SetRaceMode(MapCreatorBase creator)
    {
        // Only the old mode's scene bottom is destroyed; creator instances are reused across
        // modes.
        if (CurRaceMode != null)
            CurRaceMode.DestroyBottom();
        CurRaceMode = new RaceMode(creator);
    }

    private void StartPlay(Vector3 startPos)
    {
        CarMgr.GetInstance().CreateCars(startPos);
        IsPlaying = true;
    }

    /// <summary>
    /// 赛车所在网格的索引: 第一个远端里程不小于赛车里程的网格 (其后须还有网格)
    /// </summary>
    private int GetCarGridIndex()
    {
        List<MapGrid> grids = RoadGrids;
        float runLength = CarMgr.GetInstance().GetCarRunLength();
        float startLength = CurRaceMode.MapCreator.GetStartLength();
        // Stops one short of the last grid, so a returned grid always has a grid after it. If none
        // qualifies, the second-to-last grid is used.
        for (int i = 0; i < grids.Count - 1; i++)
        {
            MapGrid grid = grids[i];
            // Estimates the grid's far distance from the start as |x|+|z| of its position, plus
            // its length and half its width, minus the start length. For a grid at (0,0,40) with
            // length 10, width 6 and start length 5: 0+40+10+3-5 = 48. The grid is chosen when the
            // car has run 48 or less.
            if (Mathf.Abs(grid.GetPosX()) + Mathf.Abs(grid.GetPosZ()) + grid.length + grid.width / 2 - startLength >= runLength)
                return grid.index;
        }
        // Relies on the road list holding at least two grids.
        return grids[grids.Count - 2].index;
    }
}
