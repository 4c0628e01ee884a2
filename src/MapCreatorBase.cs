/*
 * Abstract base that lays MapGrid pieces end to end, moving a cursor (_posX, _posZ) toward
 * negative X and Z as each grid is placed. Subclasses fill mapInfo with grids through
 * CreateGroupGrid and pass them in order to ShowMapGrid, feeding each returned grid back as
 * lastGrid, starting from _originGrid. ShowMapGrid takes a RoadItem from _gridBuffer, positions
 * and textures it, and records a turn point whenever the direction changes. Progress lengths are
 * |x| + |z| distances minus the first grid's start length. StartNew has to run before grids are
 * placed, because it recreates the turn point list and clears mapInfo.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Game;

/// <summary>
/// Map创建基类
/// </summary>
public abstract class MapCreatorBase
{
    /// <summary>
    /// 障碍物道具 单个路面宽度
    /// </summary>
    protected const float ScheduleMeshLength = 2;
    /// <summary>
    /// 每个Grid 纹理 宽度设置为12
    /// </summary>
    protected const float Grid_Texture_Width = 12;
    /// <summary>
    /// 地图信息
    /// </summary>
    protected MapInfo mapInfo;
    /// <summary>
    /// 起始路面
    /// </summary>
    protected readonly MapGrid _originGrid;
    /// <summary>
    /// 开始创建路面 开始地面索引
    /// </summary>
    protected int _startGroup;
    /// <summary>
    /// Z轴位置
    /// </summary>
    protected float _posZ;
    /// <summary>
    /// X轴位置
    /// </summary>
    protected float _posX;
    /// <summary>
    /// 起始位置
    /// </summary>
    protected Vector3 _startPos = Vector3.zero;
    /// <summary>
    /// 继续生产 位置
    /// </summary>
    protected Vector3 _continuePos = Vector3.zero;
    /// <summary>
    /// 自动转折点
    /// </summary>
    protected List<Vector3> _autoPoints;

    /// <summary>
    /// While playing, the buffer shared through RaceMgr.Inst is used; when not playing, a new
    /// buffer is created here.
    /// </summary>
    public MapCreatorBase()
    {
        _originGrid = new OriginMapGrid(E_MapGridDir.Auto);
        _gridBuffer = Application.isPlaying ? RaceMgr.Inst.gridBuffer : new GridMeshBuffer();
    }

    protected GridMeshBuffer _gridBuffer
    {
        get;
        set;
    }

    /// <summary>
    /// 设置区域最大速度
    /// </summary>
    public float maxSpeed
    {
        get;
        protected set;
    }

    #region 进度条相关参数
    /// <summary>
    /// 当前地图信息 总路程
    /// </summary>
    public float CurTotalLength
    {
        get;
        protected set;
    }
    /// <summary>
    /// 设置的地图信息 总路程
    /// </summary>
    public float AmountTotalLength
    {
        get;
        protected set;
    }

    /// <summary>
    /// 默认 终点长度
    /// </summary>
    public float DefaultFinishLength
    {
        get;
        protected set;
    }
    #endregion

    /// <summary>
    /// 开始创建路面
    /// </summary>
    public virtual void StartNew()
    {
        // Leaves _posX and _posZ untouched, so subclasses set the cursor themselves.
        InitParams();
        CurTotalLength = 0;
    }

    /// <summary>
    /// 复活时 重新开始创建路面 复活时保留startGridIndex
    /// </summary>
    /// <param name="startGridIndex">复活时保留grid索引</param>
    public virtual void StartRenew(int startGridIndex)
    {
    }

    /// <summary>
    /// 停止创建路面
    /// </summary>
    public virtual void Stop()
    {
        ResetMap();
    }
    /// <summary>
    /// 路面第一个点距离起始点的距离
    /// </summary>
    /// <returns>返回距离</returns>
    public float GetStartLength()
    {
        // Uses |x| + |z| from GetAbsLength; e.g. a start of (-4, 0, 10) gives 14.
        return GetAbsLength(_startPos.x, _startPos.z);
    }
    /// <summary>
    /// 获得道路起始位置
    /// </summary>
    /// <returns>返回起始位置</returns>
    public Vector3 GetStartPos()
    {
        return _startPos;
    }

    /// <summary>
    /// 获得下一次继续生产 点
    /// </summary>
    /// <returns>返回起始位置</returns>
    public Vector3 GetContinuePos()
    {
        return _continuePos;
    }
    /// <summary>
    ///下个自动转折点
    /// </summary>
    /// <returns></returns>
    public Vector3 GetNextAutoPoint(int autoIndex)
    {
        // Past the last recorded turn this returns Vector3.zero instead of throwing.
        if (autoIndex >= _autoPoints.Count)
            return Vector3.zero;
        return _autoPoints[autoIndex];
    }
    /// <summary>
    /// 展示一个网格
    /// </summary>
    /// <param name="grid"></param>
    ///  <param name="lastGrid"></param>
    /// <returns>返回当前展示的网格</returns>
    public MapGrid ShowMapGrid(MapGrid grid, MapGrid lastGrid)
    {
        return ShowMapGrid(grid, lastGrid, false);
    }
    /// <summary>
    /// 展示一个网格
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="lastGrid"></param>
    /// <param name="isEnd">是否为终点</param>
    /// <returns>返回当前展示的网格</returns>
    protected MapGrid ShowMapGrid(MapGrid grid, MapGrid lastGrid, bool isEnd = false)
    {
        //常量定义
        float gridGap = GameDefine.Edit_Grid_Gap;
        // Along the direction of travel the cursor moves by lastGrid's extent plus gridGap. On a
        // turn it also moves sideways by lastGrid.length minus grid.width and records lastGrid's
        // position as a turn point.
        RoadItem road = null;
        if (isEnd)
        {
            // The end piece uses mapInfo.finalTexture and gets a RoadFinish component; the cursor
            // is not moved here, so SetEndGrid must place it.
            road = _gridBuffer.GetGrid(mapInfo.finalTexture);
            road.gameObject.AddMissingComponent<RoadFinish>();
            CalculateRoadLength(lastGrid);
            SetEndGrid(road, grid, lastGrid, gridGap);
        }
        else
        {
            // A grid named undefined gets no RoadItem but still moves the cursor and gets a
            // position, so it still takes up road space.
            if (grid.name != "undefined")
            {
                road = _gridBuffer.GetGrid(grid.name);
                road.name = grid.index.ToString();
            }

            if (grid.dir == E_MapGridDir.Forward)
            {
                if (lastGrid.dir == E_MapGridDir.Right)
                {
                    // Right-to-Forward turn, e.g. lastGrid length 20 and width 8 with grid width 8
                    // moves X by -12 and Z by -(8 + gap).
                    _posX -= (lastGrid.length - grid.width);
                    _posZ -= (lastGrid.width + gridGap);
                    PushAutoTurnPoints(lastGrid.roadTrans.localPosition);
                }
                else
                {
                    _posZ -= (lastGrid.length + gridGap);
                    // The alignment shift only applies once _startPos is set, so the first grid
                    // shown after StartNew is never shifted.
                    if (_startPos != Vector3.zero)
                    {
                        if (grid.aligne == E_MapGridAligne.Right)
                        {
                            _posX -= lastGrid.width - grid.width;
                        }
                    }
                }
            }
            else
            {
                if (lastGrid.dir == E_MapGridDir.Forward)
                {
                    _posX -= (lastGrid.width + gridGap);
                    _posZ -= (lastGrid.length - grid.width);
                    PushAutoTurnPoints(lastGrid.roadTrans.localPosition);
                }
                else
                {
                    _posX -= (lastGrid.length + gridGap);
                    if (_startPos != Vector3.zero)
                    {
                        if (grid.aligne == E_MapGridAligne.Left)
                        {
                            _posZ -= lastGrid.width - grid.width;
                        }
                    }
                }
            }
            // Y comes from lastGrid.liftHeight, so each grid sits at the lift height of the grid
            // before it.
            grid.SetPosition(_posX, _posZ, lastGrid.liftHeight);
            if (road != null)
            {
                road.transform.position = grid.position();
                // The cursor is passed in as UV coordinates, and SetGridMat wraps them by
                // Grid_Texture_Width.
                SetGridMat(road, grid, lastGrid, -_posZ, _posX);
                road.gameObject.layer = LayerMask.NameToLayer("Road");
            }
        }
        if (road != null)
        {
            grid.roadTrans = road.transform;
        }
        // The first grid shown after StartNew fixes _startPos at half its width toward -X and
        // GameDefine.OriginLength along Z.
        if (_startPos == Vector3.zero)
        {
            _startPos = new Vector3(-grid.width / 2, 0, GameDefine.OriginLength);
        }
        return grid;
    }
    /// <summary>
    /// 设置终点
    /// </summary>
    /// <param name="road"></param>
    /// <param name="grid"></param>
    /// <param name="lastGrid"></param>
    /// <param name="gridGap"></param>
    protected virtual void SetEndGrid(RoadItem road, MapGrid grid, MapGrid lastGrid, float gridGap)
    {
    }
    /// <summary>
    /// 计算此段地图总路长
    /// </summary>
    protected void CalculateRoadLength(MapGrid lastGrid)
    {
        // AmountTotalLength keeps the largest total since StartNew, so DefaultFinishLength is how
        // far the current total falls short of it, and 0 whenever the current total is the largest
        // so far.
        CurTotalLength = GetGridLength(lastGrid);
        AmountTotalLength = Math.Max(CurTotalLength, AmountTotalLength);
        DefaultFinishLength = AmountTotalLength - CurTotalLength;
    }
    /// <summary>
    /// 创建组块
    /// </summary>
    /// <param name="mapGrids"></param>
    /// <param name="groupId"></param>
    /// <param name="groupIndex"></param>
    protected void CreateGroupGrid(List<MapGrid> mapGrids, int groupId, int groupIndex, string roadTex = "")
    {
        // Each block id in the group's table entry becomes one MapGrid in table order, and j
        // becomes its position inside the group.
        GridGroupDesc curGroupdesc = Game.TableMgr.GetInstance().GetGridGroupDesc(groupId);
        //每组信息
        for (int j = 0; j < curGroupdesc.blocks.Count; j++)
        {
            GridDesc desc = Game.TableMgr.GetInstance().GetGridDesc(curGroupdesc.blocks[j]);
            //索引从零开始
            MapGrid mapGrid = CreateMapGrid(0, curGroupdesc.blocks[j], groupIndex, groupId, j, desc);
            if (mapGrid == null) continue;
            int gridCount = mapGrids.Count;
            //索引从一开始
            mapGrid.index = gridCount <= 0 ? 1 : mapGrids[gridCount - 1].index + 1;
            mapGrid.RoadTexture = roadTex;
            mapGrids.Add(mapGrid);
        }
    }

    /// <summary>
    /// 计算地图长度
    /// </summary>
    /// <param name="mapGrid"></param>
    /// <returns></returns>
    protected float GetGridLength(MapGrid mapGrid)
    {
        // Example: last grid at (-10, 0, -50) with length 20 and width 8, and a start length of
        // 14, gives 60 + 20 + 4 - 14 = 70.
        return GetAbsLength(mapGrid.GetPosX(), mapGrid.GetPosZ()) + mapGrid.length + mapGrid.width / 2 - GetStartLength();
    }
    //获得离起始点的绝对长度
    protected float GetAbsLength(float x, float z)
    {
        return Math.Abs(x) + Math.Abs(z);
    }

    private void InitParams()
    {
        _autoPoints = new List<Vector3>();
        _startPos = Vector3.zero;
        AmountTotalLength = 0;
        DefaultFinishLength = 0;
        mapInfo = null;
    }

    /// <summary>
    /// 还原地图创建时的一些基本参数
    /// </summary>
    private void ResetMap()
    {
        DestroyMapRoot();
    }
    /// <summary>
    /// 销毁单个网格根节点
    /// </summary>
    protected void DestroyMapRoot()
    {
        // Releases road pieces through _gridBuffer; the grid data in mapInfo is not cleared here.
        _gridBuffer.FreeAll();
    }
    /// <summary>
    /// 设置转折点
    /// </summary>
    /// <param name="autoPoint"></param>
    private void PushAutoTurnPoints(Vector3 autoPoint)
    {
        _autoPoints.Add(autoPoint);
    }
    private void SetGridMat(RoadItem road, MapGrid grid, MapGrid lastGrid, float curUvZ, float curUvX)
    {
        MeshRenderer[] meshRenders = road.GetComponentsInChildren<MeshRenderer>();
        string tex = grid.RoadTexture;
        if (string.IsNullOrEmpty(tex))
        {
            tex = mapInfo.roadTexture;
        }
        Texture texture = ResourceMgr.LoadRoadTexture(tex);
        // The axes are swapped: grid.scaleZ goes on X and grid.scaleX on Z, and texture tiling
        // uses the same pair.
        road.transform.localScale = new Vector3(grid.scaleZ, 1, grid.scaleX);
        foreach (var meshRender in meshRenders)
        {
            if (meshRender != null)
            {
                // Renderer.material gives this renderer its own material instance, so each road
                // piece keeps its own offset.
                Material mat = meshRender.material;
                mat.SetTexture("_MainTex", texture);
                // Each offset is the position modulo 12 as a fraction of one tile. E.g. curUvZ 30
                // gives 6/12 = 0.5, and curUvX -18 with scaleX 1 gives -0.5 - 1 = -1.5, because C#
                // % keeps the sign.
                float offsetX = (curUvZ % Grid_Texture_Width) / Grid_Texture_Width;
                float offsetY = (curUvX % Grid_Texture_Width) / Grid_Texture_Width - grid.scaleX;
                mat.mainTextureOffset = new Vector2(offsetX, offsetY);
                mat.mainTextureScale = new Vector2(grid.scaleZ, grid.scaleX);
            }
        }
    }
    /// <summary>
    /// 创建网格
    /// </summary>
    /// <param name="roadType"></param>
    /// <returns></returns>
    private MapGrid CreateMapGrid(int index, int gridId, int groupIndex, int groupId, int innerIndex, GridDesc gridinfo)
    {
        // The table's dir and align integers are cast straight to the enums; the 0 index passed in
        // is overwritten by CreateGroupGrid.
        MapGrid grid = new MapGrid(index, gridId, groupIndex, groupId, innerIndex, gridinfo.resId, (E_MapGridDir)gridinfo.dir, gridinfo.width, gridinfo.length,
            gridinfo.height, (E_MapGridAligne)gridinfo.align, gridinfo.liftHeight);
        return grid;
    }

    protected MapGrid CreateResurgenceGrid(MapGrid firstGrid, float width, float length)
    {
        // Builds a Forward grid with an index one below firstGrid, inner index -1 and the given
        // size; it is the piece placed at a revive point.
        MapGrid grid = new MapGrid(firstGrid.index - 1, firstGrid.gridId, firstGrid.groupIndex, firstGrid.groupId, -1, 1,
            E_MapGridDir.Forward, width, length, firstGrid.height, firstGrid.aligne, firstGrid.liftHeight);
        return grid;
    }

    public List<MapGrid> RoadList
    {
        get
        {
            // Null until a subclass builds mapInfo, and again after StartNew clears it.
            if (mapInfo != null)
            {
                return mapInfo.mapGrids;
            }
            return null;
        }
    }

    public abstract void Update();
    public abstract void StartContinue();
    protected abstract void CreateRoad();
    protected abstract void DoCreateRoad();
    protected abstract void ShowSchedules();
}
