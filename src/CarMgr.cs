/*
 * Creates and tracks the race's cars. CreateCars destroys any earlier cars, then builds the
 * player's car at startPos and, in AI mode, cfg_AICarNum AI cars beside it. Each car is a new
 * GameObject with its model parented under it and a control component that is initialised and
 * started at once. The manager also holds the player-speed cap that CarControl reads, and measures
 * how far the player has run. One lazily created instance is shared by the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 比赛小车的创建与管理
public class CarMgr
{
    // AI比赛中AI车的数量与它们在起点的横向间隔
    const int cfg_AICarNum = 2;
    const float cfg_AICarGap = 2.0f;

    CarControl m_PlayerCar = null;
    List<CarControl> m_CarList = new List<CarControl>();

    public CarControl PlayerCar
    {
        get
        {
            return m_PlayerCar;
        }
    }

    // 玩家车的最大速度，0 为不限
    public float PlayerCarMaxSpeed
    {
        get;
        set;
    }

    public void CreateCars(Vector3 startPos)
    {
        ClearCars();
        // The player's car is always created first, from the car id saved in Global.gPlayerData.
        m_PlayerCar = CreateCar("PlayerCar", Global.gPlayerData.iCurUsedCarId, startPos, false);
        if (RaceMgr.Inst.isAIMode)
        {
            // AI车的等级表与正在进行的比赛关卡同ID
            RoadDesc roadDesc = ((MapCreatorGroup)RaceMgr.Inst.CurRaceMode.MapCreator).CurRoadDesc;
            CarAILevelDesc aiLevelDesc = Game.TableMgr.GetInstance().GetCarAILevelDesc(roadDesc.ID);
            for (int i = 0; i < cfg_AICarNum; i++)
            {
                // 左右交替排在玩家车两侧
                float fOffsetX = cfg_AICarGap * (i / 2 + 1) * (i % 2 == 0 ? 1 : -1);
                CreateCar("AICar" + i, aiLevelDesc.GetRandomLevel(), startPos + new Vector3(fOffsetX, 0, 0), true);
            }
        }
    }

    public void ClearCars()
    {
        foreach (CarControl car in m_CarList)
        {
            if (car != null)
            {
                GameObject.Destroy(car.gameObject);
            }
        }
        m_CarList.Clear();
        m_PlayerCar = null;
    }

    // 玩家车从地图起点跑过的路程，按地图的量法（|x| + |z|）
    public float GetCarRunLength()
    {
        if (m_PlayerCar == null)
        {
            return 0;
        }
        Vector3 vPos = m_PlayerCar.transform.position;
        // For example, position (-5, 0, -20) with a start length of 3 gives 22.
        return Math.Abs(vPos.x) + Math.Abs(vPos.z) - RaceMgr.Inst.CurRaceMode.MapCreator.GetStartLength();
    }

    public float GetCurRunLength()
    {
        return GetCarRunLength();
    }

    CarControl CreateCar(string name, int carId, Vector3 pos, bool isAI)
    {
        CarDesc carDesc = Game.TableMgr.GetInstance().GetCarDesc(carId);
        GameObject carObj = new GameObject(name);
        carObj.transform.position = pos;
        GameObject model = ResourceMgr.LoadCarCharacter(carDesc.model);
        if (model != null)
        {
            Util.SetParent(model, carObj);
        }

        // AI cars get CarAIControl, so the virtual members it overrides set their behaviour.
        CarControl car = isAI ? carObj.AddComponent<CarAIControl>() : carObj.AddComponent<CarControl>();
        car.Init(carId);
        // StartPlay must follow Init, because InitParams reads the car table by that id.
        car.StartPlay();
        m_CarList.Add(car);
        return car;
    }

    #region 单例
    private static CarMgr g_Instance;
    public static CarMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new CarMgr();
        }
        return g_Instance;
    }
    #endregion
}
