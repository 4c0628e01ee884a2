/*
 * Endless-mode road. Whenever 150 units or less of built road remain ahead of the car, one random
 * group is added, and the head grid is freed once it is more than 100 units behind. Update does
 * this work only on frames whose count is a multiple of 100. Each new group takes its group,
 * region, colour and weather from EndlessRandom; on a region change the new sky, ground, weather
 * and speed are queued with a trigger distance, and SwitchSkyColor applies them once the car
 * passes that distance. gridIndex points at the first grid in mapInfo.mapGrids not yet shown, and
 * StartRenew rebuilds the road from a revive point.
 */
using Game;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapCreatorEndless : MapCreatorBase
{
    /// <summary>
    /// Holds the random state behind groups, regions, colours and weather; Clear resets it on each
    /// StartNew.
    /// </summary>
    private readonly EndlessRandom endlessRandom = new EndlessRandom();
    /// <summary>
    /// 当前网格索引
    /// </summary>
    private int gridIndex;
    /// <summary>
    /// 当前组块索引
    /// </summary>
    private int groupIndex;

    private MapGrid lastGrid;

    /// <summary>
    /// Pending region changes in creation order, each keyed by the road length at which it should
    /// apply.
    /// </summary>
    private Queue<KeyValuePair<int, RegionTriggerData>> nextRegionList = new Queue<KeyValuePair<int, RegionTriggerData>>();
    //上次天气变化的里程
    private float LastChangeWeatherMiles;
    //是否需要做复活路面处理(如果是复活需要做特殊处理)
    private bool NeedDoReviveRoad;
    //当前无尽模式下索引
    private int CurEndlessIndex;
    //子区域颜色风格
    private int CurStyle;

    public override void StartNew()
    {
        Clear();
        base.StartNew();
        //随机子区域风格
        int MaxStyleNum = Excel_Conf.GetConfigIntValue("EndlessMaxStyleNum");
        // The int overload of Random.Range excludes its upper bound, so the +1 makes MaxStyleNum
        // reachable; e.g. 3 gives styles 1 to 3.
        CurStyle = Random.Range(1, MaxStyleNum + 1);
        lastGrid = _originGrid;
        CreateRoad();
        // Set after CreateRoad, so on a new run StartContinue sees -1 and takes the weather for
        // CurStyle instead of mapInfo's.
        _startGroup = -1;
        LastChangeWeatherMiles = 0f;
    }

    public override void StartRenew(int startGridIndex)
    {
        base.StartRenew(startGridIndex);
        lastGrid = _originGrid;
        // startGridIndex + 1 is matched against the 1-based grid indexes; the list position found
        // is stored in _startGroup and used to read the revive grid.
        int curGroupIndex = GetGroupIndex(startGridIndex + 1);
        _startGroup = curGroupIndex;
        gridIndex = 0;
        MapGrid Curgrid = mapInfo.mapGrids[curGroupIndex];
        _posX = Curgrid.position().x;
        _posZ = Curgrid.position().z;
        MapGrid gridEndBlock;
        if (Curgrid.dir == E_MapGridDir.Forward)
        {
            // The revive piece is 36 long on a Forward grid, or 72 long and at least 8 wide on a
            // turned grid.
            gridEndBlock = CreateResurgenceGrid(Curgrid, Curgrid.width, 36f);
        }
        else
        {
            gridEndBlock = CreateResurgenceGrid(Curgrid, System.Math.Max(8f, Curgrid.width), 72f);
        }

        // Drops every grid from groups before the revive grid's group and puts the revive piece
        // first, so DoCreateRoad rebuilds from position 0.
        mapInfo.mapGrids = mapInfo.mapGrids.Where(p => p.groupIndex >= Curgrid.groupIndex).ToList();
        mapInfo.mapGrids.Insert(0, gridEndBlock);
        gridEndBlock.RoadTexture = Curgrid.RoadTexture;
        // On the next DoCreateRoad this flag is passed to CreateCoin for group-start grids, and
        // DoCreateRoad clears it afterwards.
        NeedDoReviveRoad = true;
        DoCreateRoad();
        // Follows the same rule as _startPos: half the revive piece's width toward -X and
        // OriginLength along Z from its position.
        _continuePos = gridEndBlock.position() + new Vector3(-gridEndBlock.width / 2, 0, GameDefine.OriginLength);
    }

    public override void Stop()
    {
        base.Stop();
    }

    public override void Update()
    {
        // Runs road upkeep every 100th frame, e.g. about every 1.7 s at 60 fps.
        if (Time.frameCount % 100 == 0)
        {
            CreateGroup();
            DestroyOverdue();
            SwitchSkyColor();
        }
    }

    /// <summary>
    ///第一次创建地图时 天气会赋值好
    /// </summary>
    public override void StartContinue()
    {
        if (_startGroup >= 0)
        {
            //设置当前地图的组块的颜色 方法名字不变 以前 方便查找
            WeatherMgr.GetInstance().ChangeWeather(mapInfo.weather, mapInfo.skyColor, false);
        }
        else
        {
            //设置一个时段的天空 换肤用
            WeatherMgr.GetInstance().ChangeWeather(endlessRandom.GetRegionWeather(CurStyle), mapInfo.skyColor, false);
        }
    }
    protected override void CreateRoad()
    {
        _posX = 0;
        _posZ = 0;
        CreateGroup();
    }

    protected override void DoCreateRoad()
    {
        int MaxCount = mapInfo.mapGrids.Count;
        // Only grids from gridIndex on are shown, so grids already placed are not laid again; the
        // count is read once before the loop.
        for (int i = gridIndex; i < MaxCount; i++)
        {
            gridIndex++;
            var grid = mapInfo.mapGrids[i];
            if (i >= mapInfo.mapGrids.Count)
            {
                Debugger.Log(string.Format("错误！ 数量 i：{0}, count:{1}", i, mapInfo.mapGrids.Count));
            }
            lastGrid = ShowMapGrid(grid, lastGrid);
            // Coins spawn once per group, at the grid whose inner index is 0.
            if (grid != null && grid.groupInnerIndex == 0)
            {
                SceneObjMgr.GetInstance().CreateCoin(grid.groupId, grid.position(), true, NeedDoReviveRoad, CurStyle);
            }
        }

        NeedDoReviveRoad = false;
        // Updates CurTotalLength, which NeedCreateGroup compares with the car's run length.
        CalculateRoadLength(lastGrid);
    }

    protected override void ShowSchedules()
    {
    }

    private void Clear()
    {
        gridIndex = 0;
        groupIndex = 0;
        endlessRandom.Reset();
        nextRegionList.Clear();
        CurEndlessIndex = 0;
    }

     private void CreateGroup()
    {
        // Keeps adding groups until more than 150 units lie ahead; e.g. a total of 400 with the
        // car at 300 leaves 100, so another group is made.
        while (NeedCreateGroup())
            DoCreateGroup();
    }

    private bool NeedCreateGroup()
    {
        return GetRestRoadLength() <= 150f;
    }

    private void DoCreateGroup()
    {
        CreateGroupInfo();
        DoCreateRoad();
    }

    //创建一个组
    private void CreateGroupInfo()
    {
        List<MapGrid> mapGrids = mapInfo != null ? mapInfo.mapGrids : new List<MapGrid>();
        // The group picked depends on the road built so far, passed in as CurTotalLength.
        var groupId = endlessRandom.CreateGroupId(CurTotalLength);
        var regionId = endlessRandom.GetRegionId();
        var skyColor = endlessRandom.GetRegionColor(CurStyle);
        var weather = endlessRandom.GetRegionWeather(CurStyle);

        // The first group applies sky, speed and ground colour at once; later region changes are
        // only queued.
        if (mapInfo == null)
        {
            mapInfo = new MapInfo(skyColor, mapGrids, weather, "zhongdian");
            maxSpeed = endlessRandom.GetRegionSpeed();
            //赋值路面颜色
            var skyColorDesc = Game.TableMgr.GetInstance().GetSceneColorDesc(skyColor);
            var GroundColor = new Color(skyColorDesc.groundR / 255f, skyColorDesc.groundG / 255f, skyColorDesc.groundB / 255f);
            RaceMgr.Inst.CurRaceMode.ChangeBottomColor(GroundColor);
        }
        else if (CurEndlessIndex != regionId)
        {
            var skyColorDesc = Game.TableMgr.GetInstance().GetSceneColorDesc(skyColor);
            Vector4 TargetSkyColor = new Vector4(skyColorDesc.R / 255f, skyColorDesc.G / 255f, skyColorDesc.B / 255f);
            Color TargetGroundColor = new Color(skyColorDesc.groundR / 255f, skyColorDesc.groundG / 255f, skyColorDesc.groundB / 255f);
            mapInfo.SetRoadTexture(skyColor);
            //切换颜色具体处理在ChangeSkyColor函数中处理
            nextRegionList.Enqueue(new KeyValuePair<int, RegionTriggerData>(
                //切换后地图区域 触发的距离
                (int)endlessRandom.GetLastRange(), new RegionTriggerData(TargetSkyColor, TargetGroundColor, weather, endlessRandom.GetRegionSpeed())));

        }
        CurEndlessIndex = regionId;
        groupIndex++;
        // groupIndex is incremented first, so the first endless group gets index 1.
        CreateGroupGrid(mapGrids, groupId, groupIndex, mapInfo.roadTexture);
    }

    /// <summary>
    /// 距离终点的路程
    /// </summary>
    /// <returns></returns>
    private float GetRestRoadLength()
    {
        return CurTotalLength - CarMgr.GetInstance().GetCarRunLength();
    }

    private float GetGridOverdueLength(MapGrid grid)
    {
        return CarMgr.GetInstance().GetCarRunLength() - GetGridFarPoint(grid);
    }

    private float GetGridFarPoint(MapGrid grid)
    {
        return GetAbsLength(grid.GetPosX(), grid.GetPosZ()) + grid.length + grid.width / 2;
    }

    //销毁过期的网格
    private void DestroyOverdue()
    {
        // Frees at most one grid per call, by the index string ShowMapGrid gave its road piece as
        // a name.
        var headGrid = mapInfo.mapGrids[0];
        if (GetGridOverdueLength(headGrid) > 100f)
        {
            _gridBuffer.FreeGridByName(headGrid.index.ToString());

            // The list shifts down by one, so this keeps gridIndex on the same next unshown grid.
            gridIndex--;
            mapInfo.mapGrids.RemoveAt(0);
        }
    }

    //切换皮肤
    private void SwitchSkyColor()
    {
        if (nextRegionList.Count <= 0)
        {
            return;
        }

        float lengthNow = nextRegionList.First().Key;
        // The head entry is applied only after the car passes its trigger distance and that
        // distance is more than 10 beyond the last applied change; otherwise it stays queued.
        if (CarMgr.GetInstance().GetCurRunLength() > lengthNow && lengthNow > LastChangeWeatherMiles + 10f)
        {
            var nextRegion = nextRegionList.Dequeue();
            LastChangeWeatherMiles = nextRegion.Key;
            var regionTriggerData = nextRegion.Value;
            WeatherMgr.GetInstance().ChangeWeather(regionTriggerData.weather, regionTriggerData.skyColor, true);
            mapInfo.skyColor = regionTriggerData.skyColor;
            mapInfo.weather = regionTriggerData.weather;
            CarMgr.GetInstance().PlayerCarMaxSpeed = regionTriggerData.maxSpeed;
            RaceMgr.Inst.CurRaceMode.ChangeBottomColor(regionTriggerData.GroundColor);
        }
    }

    private int GetGroupIndex(int gridIndex)
    {
        return mapInfo.mapGrids.FindIndex(p => p.index == gridIndex);
    }
}
