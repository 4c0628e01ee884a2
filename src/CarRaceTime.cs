/*
 * Adds up a car's race time from simulation steps and reports when its state is Finish.
 */
using UnityEngine;

public class CarRaceTime//车辆比赛属性
{
    /// <summary>
    /// 当前完成赛程用时时间
    /// </summary>
    private float m_FinishTime=0;
    /// <summary>
    /// 当前时间状态
    /// </summary>
    public CarState CurCarState { get; set; }

    public float FinishTime { get => m_FinishTime; set => m_FinishTime = value; }

    public void Init()
    {
    }
    public void Reset()
    {
        m_FinishTime = 0f;
        CurCarState = CarState.Invalid;
    }
    //模拟计算过程
    public void Simulate(float fDeltaTime, CarState carState)
    {
        // Time advances only in moving, drifting and flying states. Any other state, Finish
        // included, freezes FinishTime but still updates CurCarState.
        CurCarState = carState;
        switch (carState)
        {
            case CarState.Move:
            case CarState.DriftLeft:
            case CarState.DriftRight:
            case CarState.Fly:
                m_FinishTime += fDeltaTime;
                break;
        }
    }
    public bool IsFinishRace()
    {
        return  (CurCarState == CarState.Finish);
    }
}
