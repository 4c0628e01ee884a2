/*
 * A block-group table row: the IDs of the grids it is built from.
 */
using System.Collections.Generic;

// 组块表
public struct GridGroupDesc
{
    public int ID;
    public List<int> blocks;        // 网格ID
}
