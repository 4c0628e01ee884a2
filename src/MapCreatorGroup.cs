/*
 * Builds fixed maps from table data. CreateGroupMap lays out a single group's grids.
 * CreateMapByLevel reads a level's road description, from the match table when isAI is true,
 * builds every block group and appends a FinalMapGrid. It then lays everything out with the last
 * grid as the finish, spawns coins and sizes a floor under the road. isCreateView records which
 * path built the map, and SetEndGrid places the finish piece only on the level path; DestroyMap
 * resets weather, fog and scene objects, frees road pieces and hides the floor.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;

public class MapCreatorGroup:MapCreatorBase
{
    /// <summary>
    /// True only for maps built by CreateMapByLevel; on any other map SetEndGrid does nothing.
    /// </summary>
    private bool isCreateView = false;
    /// <summary>
    /// 当前关卡地图信息
    /// </summary>
    public RoadDesc CurRoadDesc;
    public MapCreatorGroup()
    {
    }
    public void CreateGroupMap(int groupId, int sceneTypeId = 1)
    {
        isCreateView = false;
        // StartNew clears mapInfo and the turn points before the group's grid list is built.
        base.StartNew();
        CreateMapInfo(groupId, sceneTypeId);
        DoCreateRoad();
        ShowSchedules();
    }

    public void CreateMapByLevel(int Level,bool isAI, out int WeatherID,out Vector4 SkyColor)
    {
        isCreateView = true;
        base.StartNew();
        // With _startGroup at 0 the skip test below drops no grid, because group indexes here
        // start at 0.
        _startGroup = 0;
        RoadDesc roadinfo;
        if (isAI)
        {
            roadinfo = Game.TableMgr.GetInstance().GetMatchRoadDesc(Level);
        }
        else
        {
            roadinfo = Game.TableMgr.GetInstance().GetRoadDesc(Level);
        }
        CurRoadDesc = roadinfo;

        WeatherID = roadinfo.weatherID;

        maxSpeed = roadinfo.speedmax;

        var mapGrids = new List<MapGrid>();

        for (var i = 0; i < roadinfo.blocks.Count; i++)
        {
            // The loop index i becomes the groupIndex of that block's grids.
            CreateGroupGrid(mapGrids, roadinfo.blocks[i], i);
        }
        // The finish grid is built from the last real grid and takes FinalGridMinWidth for both
        // size arguments; it expects at least one grid built above.
        mapGrids.Add(new FinalMapGrid(mapGrids[mapGrids.Count - 1], GameDefine.FinalGridMinWidth, GameDefine.FinalGridMinWidth));


        mapInfo = new MapInfo(roadinfo.sceneColor, mapGrids, 0, "zhongdian");

        _posZ = 0;
        _posX = 0;
        MapGrid lastGrid = _originGrid;
        int Count = mapInfo.mapGrids.Count;
        for (var i = 0; i < Count; i++)
        {
            MapGrid grid = mapInfo.mapGrids[i];

            if (grid.groupIndex < _startGroup)
            {
                grid.roadTrans = null;
                continue;
            }
            // Only the last grid, the FinalMapGrid, goes down ShowMapGrid's end path.
            lastGrid = ShowMapGrid(grid, lastGrid, i == Count-1);
            if (grid != null && grid.groupInnerIndex == 0)
            {
                SceneObjMgr.GetInstance().CreateCoin(grid.groupId, grid.position(), true, false, roadinfo.style);
            }
        }

        PageMgr.ClosePage<UIGameMain>();

        SkyColor = mapInfo.skyColor;

        // The floor is built after layout because it reads the last grid's road transform.
        CreateBottomObj();
        ShowSceneBottom(true);
        ChangeBottomColor(roadinfo.sceneColor);
    }



    public void DestroyMap(bool backtoMain = false)
    {
        // With backtoMain the main page closed by CreateMapByLevel is shown again.
        WeatherMgr.GetInstance().ResetWeather();
        FogMgr.GetInstance().CloseFog();
        SceneObjMgr.GetInstance().Finish();
        DestroyMapRoot();
        if (backtoMain)
        {
            PageMgr.ShowPage<UIGameMain>();
        }
         ShowSceneBottom(false);
    }

    public override void StartContinue()
    {
    }

    public override void Update()
    {
    }

    protected  override void CreateRoad()
    {
    }

    protected override void DoCreateRoad()
    {
        // Grids are laid without the end flag, so no finish piece is placed and
        // CalculateRoadLength is not called.
        MapGrid lastGrid = _originGrid;
        int Count = mapInfo.mapGrids.Count;
        for(int i = 0;i < Count;i++)
        {
            MapGrid grid = mapInfo.mapGrids[i];
            lastGrid = ShowMapGrid(grid, lastGrid);
        }
    }

    protected override void ShowSchedules()
    {
    }


    protected override void SetEndGrid(RoadItem road, MapGrid grid, MapGrid lastGrid, float gridGap)
    {
        if (!isCreateView)
        {
            return;
        }
        MeshRenderer[] meshRenders = road.GetComponentsInChildren<MeshRenderer>();
        foreach (var meshRender in meshRenders)
        {
            if (meshRender != null)
            {
                // Example: a Forward last grid of length 20 and width 12, gap 1 and finish length
                // 8 moves Z by -21 and X by -2.
                float distanceX = lastGrid.length + gridGap;
                float distanceZ = (lastGrid.width - grid.length) / 2;
                _posZ -= (lastGrid.dir == E_MapGridDir.Forward ? distanceX : distanceZ);
                _posX -= (lastGrid.dir == E_MapGridDir.Forward ? distanceZ : distanceX);

                if (lastGrid.dir == E_MapGridDir.Forward)
                {
                    road.transform.eulerAngles = Vector3.zero;
                    // A Forward approach keeps zero rotation and shifts the piece 20 further along
                    // -X; otherwise the piece turns 90 degrees about Y.
                    road.transform.position = new Vector3(_posX - 20, lastGrid.liftHeight, _posZ);
                }
                else
                {
                    road.transform.eulerAngles = new Vector3(0, 90f, 0);
                    road.transform.position = new Vector3(_posX , lastGrid.liftHeight, _posZ);
                }
                // Only the first non-null renderer is used, so the cursor moves once per finish
                // piece.
                break;
            }
        }
    }

    private void CreateMapInfo(int groupId,int sceneTypeId = 1)
    {
        var mapGrids = new List<MapGrid>();
        CreateGroupGrid(mapGrids, groupId, 1);
        mapInfo = new MapInfo(sceneTypeId, mapGrids, 0, "zhongdian");
    }

    private void SetRateMeshPosition(MapGrid grid, RoadItem rateObject, float scheduleLength, float nearEndLength, float farEndLength)
    {
        // Keeps the marker at least ScheduleMeshLength (2) from each end; e.g. near 0, far 30 and
        // schedule 29 becomes 28.
        if (farEndLength - scheduleLength < ScheduleMeshLength)
        {
            scheduleLength = farEndLength - ScheduleMeshLength;
        }
        else if (scheduleLength - nearEndLength < ScheduleMeshLength)
        {
            scheduleLength = nearEndLength + ScheduleMeshLength;
        }
        // The distance into the grid plus 1 is measured from the grid's position, offset by half
        // the width on the other axis.
        float distance = scheduleLength - nearEndLength + 1f;
        float coordinate_x, coordinate_z;
        if (grid.dir == E_MapGridDir.Forward)
        {
            coordinate_x = grid.GetPosX() - grid.width / 2;
            coordinate_z = grid.GetPosZ() - distance;
            rateObject.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }
        else
        {
            coordinate_x = grid.GetPosX() - distance;
            coordinate_z = grid.GetPosZ() - grid.width / 2;
            rateObject.transform.localEulerAngles = new Vector3(-90, 0, 90);
        }
        rateObject.transform.position = new Vector3(coordinate_x, 0, coordinate_z);
    }

    #region 房间背景创建逻辑
    private GameObject m_SceneBottom;
    private const string cfg_SceneBottomName = "SceneBottom";
    /// <summary>
    /// 根据地图全局数据 创建背景底面
    /// </summary>
    private void CreateBottomObj()
    {
        if (RoadList == null || RoadList.Count < 2)
            return;
        if (m_SceneBottom != null)
            GameObject.Destroy(m_SceneBottom);
        m_SceneBottom = ResourceMgr.LoadRoad(cfg_SceneBottomName, false).gameObject;
        
        Vector3 pos_start = Vector3.zero;
        // The floor spans from the world origin to the last road piece; e.g. an end at (-30, 0,
        // -40) gives length 50 and centre (-15, y, -20).
        Vector3 pos_end = RoadList[RoadList.Count - 1].roadTrans.position;
        float distanceNum = (pos_end - pos_start).magnitude;
        Vector3 pos_mid = pos_start + (pos_end - pos_start).normalized * distanceNum * 0.5f;
        pos_mid.y = GameDefine.cfg_SceneY;

        // sqrt(d²/2) is the side of a square with diagonal d; e.g. 50 gives about 35.4, and the
        // whole scale, Y included, is then doubled.
        float scale_origin = Mathf.Sqrt((distanceNum * distanceNum) / 2);

        m_SceneBottom.transform.position = pos_mid;
        var curScale = m_SceneBottom.transform.localScale;
        curScale.x = curScale.z = scale_origin;
        m_SceneBottom.transform.localScale = curScale * 2;
    }
    private void ShowSceneBottom(bool show)
    {
        if (m_SceneBottom != null)
            m_SceneBottom.SetActive(show);
    }
    private void ChangeBottomColor(int sceneColor)
    {
        if (m_SceneBottom == null)
            return;
        // Uses the ground channels of the scene colour entry, scaled from 0–255 to 0–1, with alpha
        // 0.
        var skyColorDesc = Game.TableMgr.GetInstance().GetSceneColorDesc(sceneColor);
        MeshRenderer sceneMesh = m_SceneBottom.GetComponentInChildren<MeshRenderer>();
        if (sceneMesh != null)
            sceneMesh.material.SetColor("_Color", new Color(skyColorDesc.groundR / 255f, skyColorDesc.groundG / 255f, skyColorDesc.groundB / 255f, 0));
    }
    #endregion
}
