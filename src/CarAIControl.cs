#define __ROLL_BACK__

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// AI小车，阵亡的时候隐藏自己
public class CarAIControl : CarControl
{
    const float cfg_fNearCloseDis = 1.0f;
    const float cfg_fFarCloseDis = 1.5f;

    bool m_bPause = false;

    private Vector3 vLastDriftStartPoint = Vector3.zero;
    private Vector3 vLastDriftStartMoveDir = Vector3.forward;

    private bool isDriftAlong = false;

    // 地图Grid
    private MapGrid m_CurRoad = null;
    private MapGrid m_NextRoad = null;

    // AIState
    private CarAIState m_eAIState = CarAIState.Normal;

    private float m_AiAddSpeed = 0;

    private float m_fSwingDeltaTime = 0.2f;
    private float m_fSwingCheckTime = 1.0f;

    public float AiAddSpeed
    {
        get
        {
            return m_AiAddSpeed;
        }
        set
        {
            m_AiAddSpeed = value;
        }
    }

	public override bool isAI
    {
        get
        {
            return true;
        }
    }

    public bool isInvailAI
    {
        get
        {
            return m_eAIState == CarAIState.Invail;
        }
    }

    public override void StartPlay()
    {
        base.StartPlay();
        if (m_eAIState != CarAIState.CalcDrift)
        {
            SetAIState(CarAIState.Normal);
        }
    }

    public void SetAIState(CarAIState eState)
    {
        if (m_eAIState == eState)
        {
            return;
        }

        m_eAIState = eState;
        switch (m_eAIState)
        {
            case CarAIState.Invail:
                EnterInvailAIState();
                break;
            case CarAIState.Wait:
                EnterWaitState();
                break;
            case CarAIState.Normal:
                EnterNormalAIState();
                break;
            case CarAIState.CalcDrift :
                EnterCalcDriftAIState();
                break;
            case CarAIState.SwingsState:
                EnterSwingState();
                break;
        }
    }

    public void Pause()
    {
        m_bPause = true;
    }

    public void Resume()
    {
        m_bPause = false;
    }

    public override void SetState(CarState eState)
    {
        if (m_eAIState == CarAIState.Wait)
        {
            if (eState != CarState.Springboard)
            {
                return;
            }
        }

        base.SetState(eState);
    }

    protected override void Update()
    {
        if(m_bPause == true)
        {
            return;
        }

        base.Update();

        float deltaTime = Time.deltaTime;
        switch (m_eAIState)
        {
            case CarAIState.Normal :
                SimulateNormalAIState(deltaTime);
                break;
            case CarAIState.CalcDrift :
                SimulateCalcDriftAIState(deltaTime);
                break;
            case CarAIState.SwingsState :
                SimulateSwingState(deltaTime);
                break;
        }

        if (!isDie)
        {
            if(m_Trans.position.y <= -10)
            {
                SetState(CarState.Die);
            }
        }
    }
    
    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);

        CarControl car = collision.gameObject.GetComponent<CarControl>();
        if(car == null)
        {
            CheckToEnterCalcDriftState(collision.gameObject);
        }
    }

    protected override void EnterDieState()
    {
        SetAIState(CarAIState.Invail);
    }

    protected override void EnterDriftLeftState()
    {
        base.EnterDriftLeftState();
        vLastDriftStartPoint = m_Trans.position;
        vLastDriftStartMoveDir = m_CurMoveDir;
    }

    protected override void EnterDriftRightState()
    {
        base.EnterDriftRightState();
        vLastDriftStartPoint = m_Trans.position;
        vLastDriftStartMoveDir = m_CurMoveDir;
    }

    protected virtual void EnterInvailAIState()
    {
        m_bPause = false;
        gameObject.SetActive(false);
        Clear();
        ClearWayPointData();
    }
        
    protected virtual void EnterNormalAIState()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        ResetSwingCheckTime();
    }

    protected virtual void EnterCalcDriftAIState()
    {
    }

    protected virtual void EnterWaitState()
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    protected virtual void EnterSwingState()
    {
        ResetSwingTime();
    }
    
    protected virtual void SimulateNormalAIState(float fDeltaTime)
    {

    }

    protected virtual void SimulateCalcDriftAIState(float fDeltaTime)
    {
        if (isFly)
        {
#if __ROLL_BACK__
            ClearWayPointData();
            SetAIState(CarAIState.Normal);
            return;
#endif
        }

        if (m_CurRoad == null || m_NextRoad == null)
        {
            ClearWayPointData();
            SetAIState(CarAIState.Normal);
            return;
        }

        if (m_CurRoad.dir == E_MapGridDir.Forward && m_NextRoad.dir == E_MapGridDir.Right)
        {
            if (CheckCanDriftToFwd(true))
            {
                ClearWayPointData();
                OnDown();
                SetAIState(CarAIState.Normal);
            }
        }
        else if (m_CurRoad.dir == E_MapGridDir.Right && m_NextRoad.dir == E_MapGridDir.Forward)
        {
            if (CheckCanDriftToFwd(false))
            {
                ClearWayPointData();
                OnUp();
                SetAIState(CarAIState.Normal);
            }
        }
        else
        {
            ClearWayPointData();
            SetAIState(CarAIState.Normal);
        }
    }

    protected virtual void SimulateSwingState(float fDeltaTime)
    {
        if (m_fSwingDeltaTime > 0)
        {
            m_fSwingDeltaTime -= fDeltaTime;
        }
        else
        {
            ResetSwingTime();
            DoSwing();
        }
    }

    protected override void InitParams()
    {
        base.InitParams();
        if(RaceMgr.Inst.isAIMode)
        {
            RoadDesc roaddesc = ((MapCreatorGroup)RaceMgr.Inst.CurRaceMode.MapCreator).CurRoadDesc;
            m_BuffSpeedAddParam = roaddesc.speedAddPercent;
            m_BuffSpeedSubParam = roaddesc.speedSubPercent;
        }
    }

    private void ResetSwingTime()
    {
        m_fSwingDeltaTime = 0.4f;
    }

    private void ResetSwingCheckTime()
    {
        m_fSwingCheckTime = 1.0f;
    }

    void DoSwing()
    {
        if(isDrifting)
        {
            if(m_eState == CarState.DriftRight)
            {
                OnDown();
            }
            else
            {
                OnUp();
            }
        }
        else
        {
            if(m_CurMoveDir.z <= -0.9f)
            {
                OnDown();
            }
            else
            {
                OnUp();
            }
        }
    }

    void CheckToEnterCalcDriftState(GameObject CurHitObj)
    {
        if (RaceMgr.Inst != null)
        {
            List<MapGrid> RoadGrids = RaceMgr.Inst.RoadGrids;
            if (RoadGrids != null && RoadGrids.Count > 0)
            {
                int index = RoadGrids.FindIndex((MapGrid p) => { return p.roadTrans == CurHitObj.transform; });
                if (index >= 0 && index < (RoadGrids.Count - 1))
                {
                    m_CurRoad = RoadGrids[index];
                    m_NextRoad = RoadGrids[index + 1];
                    MapGrid NextNextRoadGrid = null;
                    if(index + 2 < RoadGrids.Count)
                    {
                        NextNextRoadGrid = RoadGrids[index + 2];
                    }

                    isDriftAlong = (NextNextRoadGrid != null && m_CurRoad.dir != m_NextRoad.dir && m_NextRoad.dir != NextNextRoadGrid.dir);

                    if (m_CurRoad.dir != m_NextRoad.dir)
                    {
                        SetAIState(CarAIState.CalcDrift);
                    }
                    else if (NextNextRoadGrid != null)
                    {
                        if (NextNextRoadGrid.dir != m_CurRoad.dir)
                        {
                            m_NextRoad = NextNextRoadGrid;
                            SetAIState(CarAIState.CalcDrift);
                        }
                        else
                        {
                            ClearWayPointData();
                        }
                    }
                    else
                    {
                        ClearWayPointData();
                    }
                } 
            }
        }
    }

    void ClearWayPointData()
    {
        m_CurRoad = null;
        m_NextRoad = null;
    }

    bool CheckToEnterSwingState(float fDeltaTime)
    {
        if (m_fSwingCheckTime > 0)
        {
            m_fSwingCheckTime -= fDeltaTime;
            return false;
        }

        ResetSwingCheckTime();
        return true;
    }

    bool CheckCanDriftToFwd(bool DriftRight)
    {
        float fSpeed = CurMoveSpeed * DriftControl;
        Vector3 vCurCarPos = m_Trans.position;
        Vector3 vNextRoadPos = m_NextRoad.position();
        Vector3 vCurMoveDir = m_CurMoveDir;

        float fNextRoadWidth = m_NextRoad.width;
        Vector3 vForward;
        Vector3 vCircleCur;
        Vector3 vCircleLast;

        if (DriftRight)
        {
            vForward = Vector3.left;
            vCircleCur = vCurCarPos + GetVerticalDir(vCurMoveDir) * fSpeed;
            vCircleLast = vLastDriftStartPoint + GetVerticalDir(vLastDriftStartMoveDir) * -1 * fSpeed;
        }
        else
        {
            vForward = Vector3.back;
            vCircleCur = vCurCarPos - GetVerticalDir(vCurMoveDir) * fSpeed;
            vCircleLast = vLastDriftStartPoint + GetVerticalDir(vLastDriftStartMoveDir) * fSpeed;
        }

        Vector3 vDriftDestination;
        if (isDrifting)
        {
            vDriftDestination = CalcTargetPos(DriftRight, vCircleLast, vCircleCur, vLastDriftStartPoint, vCurCarPos);
        }
        else
        {
            vDriftDestination = vCurCarPos + (vCurMoveDir * fSpeed) + vForward * fSpeed;
        }

        if (DriftRight)
        {
            if (vNextRoadPos.z >= vCurCarPos.z)
            {
                return true;
            }
            else if (vDriftDestination.z <= (vNextRoadPos.z - fNextRoadWidth))
            {
                return true;
            }
        }
        else
        {
            if (vNextRoadPos.x >= vCurCarPos.x)
            {
                return true;
            }
            else if (vDriftDestination.x <= (vNextRoadPos.x - fNextRoadWidth))
            {
                return true;
            }
        }

        float randomFromWidth = UnityEngine.Random.Range(m_NextRoad.width * 0.2f, m_NextRoad.width * 0.8f);
        if (DriftRight)
        {
            if (vNextRoadPos.z - randomFromWidth > vDriftDestination.z)
            {
                return true;
            }
        }
        else
        {
            if (vNextRoadPos.x - randomFromWidth > vDriftDestination.x)
            {
                return true;
            }
        }

        return false;
    }

    float CalcDriftRadian(Vector3 vCircle, Vector3 vStart, Vector3 vCur)
    {
        vCircle.y = vStart.y = vCur.y = 0;
        return Mathf.Acos(Vector3.Dot((vStart - vCircle).normalized, (vCur - vCircle).normalized));
    }

    Vector3 CalcTargetPos(bool driftRight, Vector3 vCircleLast, Vector3 vCircleCur, Vector3 vLastStart, Vector3 vCur)
    {
        float fRadian = CalcDriftRadian(vCircleLast, vLastStart, vCur);

        Vector3 vTargetPos = Vector3.zero;
        float fRadius = Vector3.Distance(vCircleLast, vLastStart);
        if (driftRight)
        {
            vTargetPos.x = vCircleCur.x + fRadius * Mathf.Cos(fRadian);
            vTargetPos.z = vCircleCur.z - fRadius * Mathf.Sin(fRadian);
        }
        else
        {
            vTargetPos.x = vCircleCur.x - fRadius * Mathf.Sin(fRadian);
            vTargetPos.z = vCircleCur.z + fRadius * Mathf.Cos(fRadian);
        }

        return vTargetPos;
    }

    Vector3 GetVerticalDir(Vector3 _dir)
    {
        if (_dir.z == 0)
        {
            return new Vector3(0.0f, 0.0f, -1.0f);
        }
        else if (_dir.x == 0)
        {
            // The limit of the division below for a heading along -z.
            return new Vector3(-1.0f, 0.0f, 0.0f);
        }
        else
        {
            return new Vector3(-_dir.z / _dir.x, 0.0f, 1.0f).normalized;
        }
    }

    GameObject m_TestObj = null;

    GameObject GetTestObj()
    {
        if(m_TestObj == null)
        {
            m_TestObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Road/jinbi"));
        }
        return m_TestObj;
    }

}

// AI小车行走状态
public enum CarAIState
{
    Invail = 0,
    Wait,
    Normal,
    CalcDrift,
    SwingsState,
    Count
}

public struct CarAILevelDesc
{ 
    public int ID;
    public string szRandom;
    public float Aispeed;

    // 概率字典
    public Dictionary<int, int> RandomDict;

    public int GetRandomLevel()
    {
        if(RandomDict != null && RandomDict.Count > 0)
        {
            int max = RandomDict.Values.Sum();  // 概率总和
            int random = Random.Range(0, max);  // 范围随机
            int currentValue = 0;
            foreach (var it in RandomDict)
            {
                currentValue += it.Value;
                if (currentValue > random)
                {
                    return it.Key;              // 返回Key
                }
            }

            return 0;  // 没找到
        }

        return 0;
    }

    public void BuildRandomDict()
    {
        if(RandomDict == null)
        {
            RandomDict = new Dictionary<int, int>();
        }

        RandomDict.Clear();
        string[] szPairs = szRandom.Split(';');
        if(szPairs != null && szPairs.Length > 0)
        {

            foreach(var it in szPairs)
            {
                string[] factor = it.Split(',');
                if(factor != null && factor.Length == 2)
                {
                    int ikey = 0;
                    int ivalue = 0;
                    bool bRight1 = int.TryParse(factor[0], out ikey);
                    bool bRight2 = int.TryParse(factor[1], out ivalue);
                    if(bRight1 && bRight2 )
                    {
                        RandomDict[ikey] = ivalue;
                    }
                }
            }
        }
    }
}
