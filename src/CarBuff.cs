/*
 * Keeps a per-car pool of BuffDesc objects and runs them. Init must supply the car's transform
 * before AddBuff, which starts each buff with it. AddBuff picks a slot, StopBuff ends slots, and
 * Simulate lets every active slot adjust the caller's speed and move direction in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarBuff
{
    private List<BuffDesc> m_Bufflist = new List<BuffDesc>();
    Transform m_Trans = null;

    public CarBuff() { }

    public void Init(Transform car)
    {
        m_Trans = car;
    }

    public void AddBuff(CarBuffType Type, float ChangeTime, object StartParam, object DescParam, object OtherParam = null)
    {
         BuffDesc p = null;
        // AddSpeed and ChangeMoveDir always take a new slot, so they stack; any other type
        // restarts its running instance if one exists.
        if (!isCanReAddBuff(Type))
        {
            p = GetRunBuff(Type);
        }

        if (p == null)
        {
            p = GetFreeBuff();
        }
        p.Start(Type, ChangeTime, m_Trans, StartParam, DescParam, OtherParam);
    }

    /// <summary>
    /// The default Invail stops every active buff.
    /// </summary>
    public void StopBuff(CarBuffType eType = CarBuffType.Invail)
    {
        foreach (var it in m_Bufflist)
        {
            if (eType == CarBuffType.Invail || it.eType == eType)
            {
                if (!it.isInvail)
                {
                    it.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Buffs apply in list order, each seeing the values the earlier ones changed.
    /// </summary>
    public void Simulate(float fDeltaTime, ref float Speed, ref Vector3 MoveDir)
    {
        foreach (var it in m_Bufflist)
        {
            if (!it.isInvail)
            {
                it.Simulate(fDeltaTime, ref Speed, ref MoveDir);
            }
        }
    }

    BuffDesc GetFreeBuff()
    {
        // Reusing an inactive slot keeps the list only as long as the most buffs ever active
        // together.
        BuffDesc p = m_Bufflist.Find((BuffDesc it) => { return it.isInvail == true; });
        if (p == null)
        {
            p = new BuffDesc();
            m_Bufflist.Add(p);
        }

        return p;
    }

    BuffDesc GetRunBuff(CarBuffType eType)
    {
        BuffDesc p = m_Bufflist.Find((BuffDesc it) => { return it.isInvail == false && it.eType == eType; });
        return p;
    }

    bool isCanReAddBuff(CarBuffType eType)
    {
        return eType == CarBuffType.AddSpeed || eType == CarBuffType.ChangeMoveDir;
    }
}
