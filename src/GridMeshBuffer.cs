/*
 * Pools road pieces by resource name. GetGrid hands out a free piece or loads a new one and
 * records it as used under its resource name. FreeGridByName and FreeAll deactivate used pieces
 * and put them back on the free list for that name, so the same RoadItem objects are used again
 * instead of being destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 路面缓存: 按资源名回收和复用路面块
/// </summary>
public class GridMeshBuffer
{
    /// <summary>
    /// 空闲路面 资源名 -> 路面列表
    /// </summary>
    private Dictionary<string, List<RoadItem>> m_FreeDic = new Dictionary<string, List<RoadItem>>();
    /// <summary>
    /// 使用中路面 及其资源名 (路面取出后会被改名)
    /// </summary>
    private List<KeyValuePair<string, RoadItem>> m_UsedList = new List<KeyValuePair<string, RoadItem>>();

    public RoadItem GetGrid(string name)
    {
        RoadItem road = null;
        List<RoadItem> freeList;
        if (m_FreeDic.TryGetValue(name, out freeList) && freeList.Count > 0)
        {
            // Takes from the end of the list, so the most recently freed piece is reused first,
            // and removing it shifts nothing.
            road = freeList[freeList.Count - 1];
            freeList.RemoveAt(freeList.Count - 1);
            road.gameObject.SetActive(true);
        }
        else
        {
            // A new piece is loaded only when no free piece with this resource name is left.
            road = ResourceMgr.LoadRoad(name, true);
        }
        // The name is reset on reuse because a used piece may have been renamed; the pair's key
        // keeps the resource name for Free.
        road.name = name;
        m_UsedList.Add(new KeyValuePair<string, RoadItem>(name, road));
        return road;
    }

    /// <summary>
    /// 回收当前名字为name的路面
    /// </summary>
    public void FreeGridByName(string name)
    {
        // Goes backwards so RemoveAt does not skip entries, and every used piece with that current
        // name is freed.
        for (int i = m_UsedList.Count - 1; i >= 0; i--)
        {
            if (m_UsedList[i].Value.name == name)
            {
                Free(m_UsedList[i]);
                m_UsedList.RemoveAt(i);
            }
        }
    }

    public void FreeAll()
    {
        for (int i = 0; i < m_UsedList.Count; i++)
        {
            Free(m_UsedList[i]);
        }
        m_UsedList.Clear();
    }

    private void Free(KeyValuePair<string, RoadItem> pair)
    {
        List<RoadItem> freeList;
        if (!m_FreeDic.TryGetValue(pair.Key, out freeList))
        {
            freeList = new List<RoadItem>();
            m_FreeDic[pair.Key] = freeList;
        }
        // Deactivated, not destroyed, so GetGrid can activate it and hand it out again.
        pair.Value.gameObject.SetActive(false);
        freeList.Add(pair.Value);
    }
}
