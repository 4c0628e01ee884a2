/*
 * Holds one road grid's layout: table ids, its index in the map and in its group, direction,
 * alignment, size, lift and road resource name, plus texture scales derived from its size. Its
 * corner position is set later by SetPosition and read through position, GetPosX and GetPosZ.
 * roadTrans holds the transform of the placed road piece.
 */
using UnityEngine;

/// <summary>
/// 地图网格: 一块路面的布局信息
/// </summary>
public class MapGrid
{
    /// <summary>
    /// 每个Grid 纹理 宽度
    /// </summary>
    private const float Grid_Texture_Width = 12;

    public int index;
    public int gridId;
    public int groupIndex;
    public int groupId;
    public int groupInnerIndex;
    /// <summary>
    /// 路面资源名 没有资源时为undefined
    /// </summary>
    public string name;
    public string RoadTexture;
    public E_MapGridDir dir;
    public E_MapGridAligne aligne;
    public float width;
    public float length;
    public float height;
    public float liftHeight;
    public float scaleX;
    public float scaleZ;
    public Transform roadTrans;
    /// <summary>
    /// 网格角点位置 路面沿-X和-Z展开
    /// </summary>
    private Vector3 m_Position = Vector3.zero;

    public MapGrid(int index, int gridId, int groupIndex, int groupId, int innerIndex, int resId, E_MapGridDir dir,
        float width, float length, float height, E_MapGridAligne aligne, float liftHeight)
    {
        this.index = index;
        this.gridId = gridId;
        this.groupIndex = groupIndex;
        this.groupId = groupId;
        this.groupInnerIndex = innerIndex;
        // A resId of 0 or less has no resource, so the name becomes "undefined".
        this.name = resId > 0 ? resId.ToString() : "undefined";
        this.dir = dir;
        this.width = width;
        this.length = length;
        this.height = height;
        this.aligne = aligne;
        this.liftHeight = liftHeight;
        // Scales are relative to the 12-unit texture: a width of 24 gives scaleX 2, and a length
        // of 6 gives scaleZ 0.5.
        this.scaleX = width / Grid_Texture_Width;
        this.scaleZ = length / Grid_Texture_Width;
    }

    public Vector3 position()
    {
        return m_Position;
    }

    public float GetPosX()
    {
        return m_Position.x;
    }

    public float GetPosZ()
    {
        return m_Position.z;
    }

    public void SetPosition(float x, float z, float liftHeight)
    {
        // The lift height is stored as the y of the position.
        m_Position = new Vector3(x, liftHeight, z);
    }
}
