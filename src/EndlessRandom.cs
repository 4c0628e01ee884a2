/*
 * Chooses the next block group for endless mode from the distance already run. Reset loads the
 * region table and must run before any other call. CreateGroupId advances the current region by
 * distance, picks the left or right weighted list and draws a group id from the chosen entry's
 * range. The region getters then report the ID, colour, weather and speed of whatever region the
 * last call landed in.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 无尽模式随机: 区域按里程依次衔接(每个区域长range 最后一个区域之后从头循环)，
/// 区域内按权重随机组块
/// </summary>
public class EndlessRandom
{
    private List<EndlessDesc> m_RegionList;
    /// <summary>
    /// 当前区域索引
    /// </summary>
    private int m_RegionIndex;
    /// <summary>
    /// 当前区域起始里程
    /// </summary>
    private float m_LastRange;
    /// <summary>
    /// 当前区域结束里程
    /// </summary>
    private float m_RegionEnd;

    public void Reset()
    {
        m_RegionList = Game.TableMgr.GetInstance().GetEndlessDescList();
        m_RegionIndex = 0;
        m_LastRange = 0;
        // This reads entry [0], so the endless table needs at least one region.
        m_RegionEnd = m_RegionList[0].range;
    }

    /// <summary>
    /// 根据当前里程确定区域 并按权重随机一个组块ID
    /// </summary>
    public int CreateGroupId(float length)
    {
        // A loop rather than a single step, so a length that jumps past several regions goes
        // through all of them. With ranges 100 and 50, length 170 moves to region 1 (ending at
        // 150), then back to region 0, which starts at 150 and ends at 250.
        while (length >= m_RegionEnd)
        {
            m_RegionIndex = (m_RegionIndex + 1) % m_RegionList.Count;
            m_LastRange = m_RegionEnd;
            m_RegionEnd += m_RegionList[m_RegionIndex].range;
        }
        EndlessDesc desc = m_RegionList[m_RegionIndex];
        // Either side has even odds; if the chosen list is empty, the other side is used.
        List<WeightData> list = Random.Range(0, 2) == 0 ? desc.groupLeftList : desc.groupRightList;
        if (list.Count == 0)
        {
            list = list == desc.groupLeftList ? desc.groupRightList : desc.groupLeftList;
        }
        WeightData data = GetWeightData(list);
        // The integer Random.Range excludes its upper bound, so +1 makes max possible.
        return Random.Range(data.min, data.max + 1);
    }

    public int GetRegionId()
    {
        return m_RegionList[m_RegionIndex].ID;
    }

    /// <summary>
    /// 区域场景颜色: 风格1为区域颜色 之后的风格依次取后面的场景颜色
    /// </summary>
    public int GetRegionColor(int style)
    {
        // Style 1 gives sceneColor and style 2 gives sceneColor + 1.
        return m_RegionList[m_RegionIndex].sceneColor + style - 1;
    }

    public int GetRegionWeather(int style)
    {
        return m_RegionList[m_RegionIndex].weather;
    }

    public float GetRegionSpeed()
    {
        return m_RegionList[m_RegionIndex].speed;
    }

    /// <summary>
    /// 当前区域起始里程
    /// </summary>
    public float GetLastRange()
    {
        return m_LastRange;
    }

    private WeightData GetWeightData(List<WeightData> list)
    {
        int total = 0;
        for (int i = 0; i < list.Count; i++)
        {
            total += list[i].weight;
        }
        // With weights 3 and 1 the total is 4: a value of 0 to 2 picks the first entry, and 3
        // picks the second.
        int value = Random.Range(0, total);
        for (int i = 0; i < list.Count; i++)
        {
            value -= list[i].weight;
            if (value < 0)
            {
                return list[i];
            }
        }
        // Reached when every weight is 0, because value then never drops below 0.
        return list[list.Count - 1];
    }
}
