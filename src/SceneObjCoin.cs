/*
 * Runs one group of pickups placed relative to a base position. Create loads and instantiates a
 * prefab by name, and Init caches the children tagged Player as items; for type 4 it instead adds
 * trigger colliders and parses boost values. StartWorking then moves the group to Prepare. Update
 * advances only Prepare and Working: Prepare waits for the player car and sorts items by distance
 * to it, and Working spins items, collects those within Dis and hides the group once the car has
 * passed. Each item's collected state is its scale, zero meaning taken.
 */
using UnityEngine;
using System.Collections.Generic;

//骞冲彴涓婄殑閲戝竵涓庨挶鏉?
public class SceneObjCoin : MonoBehaviour
{
    #region 瀹氫箟閿氱СtriggerObj
    const string cfg_ObjTag = "Player";
    #endregion

    /// <summary>
    /// Compared squared, so the hide threshold is 400 squared units.
    /// </summary>
    const float cfg_DisAppearDis = 20;
    SceneObjDesc m_desc;
    SceneObjState m_eState;
    CarControl m_PlayerCar;
    Transform m_CarTrans;
    /// <summary>
    /// Filled only while m_Count is zero, so a reused object keeps the same children and only
    /// refreshes their positions.
    /// </summary>
    List<SceneObjItemDesc> m_ItemList = new List<SceneObjItemDesc>();
    /// <summary>
    /// Set once no enabled item lies ahead of the car, and cleared on entering Working.
    /// </summary>
    bool m_bNeedDisappear = false;
    /// <summary>
    /// IsCanCheck measures the car's heading against this base position.
    /// </summary>
    Vector3 vBasePos;
    /// <summary>
    /// Stays zero for type 4, so every per-item loop is skipped for it.
    /// </summary>
    int m_Count;
    const string cfg_prefabPath = "Prefab/Other/EventItemPrefab/";
    public float AddSpeed;
    public float AddTime;
    public float KeepTime;

    void Awake()
    {
        InitParam();
    }

    public bool IsWorking
    {
        get
        {
            return m_eState == SceneObjState.Working;
        }
    }

    public bool IsFree
    {
        get
        {
            return m_eState == SceneObjState.Invail;
        }
    }

    public bool IsPause
    {
        get
        {
            return m_eState == SceneObjState.Pause;
        }
    }

    public SceneObjDesc Desc
    {
        get
        {
            return m_desc;
        }
    }

    /// <summary>
    /// Returns null when no prefab exists under the path, so callers must check the result.
    /// </summary>
    public static SceneObjCoin Create(SceneObjDesc desc, Transform parent, Vector3 vStartPos)
    {
        GameObject loaded = Resources.Load<GameObject>(cfg_prefabPath + desc.Name);
        SceneObjCoin coin = null;
        if (loaded != null)
        {
            loaded = GameObject.Instantiate(loaded);
            coin = loaded.AddMissingComponent<SceneObjCoin>();
            loaded.transform.parent = parent;
            coin.Init(desc, vStartPos);
        }
        return coin;
    }

    /// <summary>
    /// Ends in the Init state, which shrinks every item and deactivates the GameObject until
    /// StartWorking.
    /// </summary>
    public void Init(SceneObjDesc desc, Vector3 vStartPos)
    {
        vBasePos = vStartPos;
        transform.position = vStartPos + desc.RelativePos;
        transform.eulerAngles = desc.RelativeAngle;
        m_desc = desc;
        if (!isPhysicObj)
        {
            if (m_Count <= 0)
            {
                m_ItemList.Clear();
                // The true argument includes inactive children, and the root itself counts if it
                // carries the tag.
                foreach (Transform item in GetComponentsInChildren<Transform>(true))
                {
                    if (item.tag == cfg_ObjTag)
                    {
                        SceneObjItemDesc itemDesc = new SceneObjItemDesc();
                        itemDesc.Trans = item;
                        itemDesc.vPos = item.position;
                        itemDesc.vAngle = item.localEulerAngles;
                        m_ItemList.Add(itemDesc);
                    }
                }
                m_Count = m_ItemList.Count;
            }
            else
            {
                // Child world positions moved with the transform set above, so the cached vPos
                // values are re-read here.
                foreach (SceneObjItemDesc item in m_ItemList)
                {
                    item.RefreshInfo();
                }
            }
        }
        else
        {
            InitCollider();
        }
        SetState(SceneObjState.Init);
    }

    /// <summary>
    /// Only the Init state advances; a call in any other state does nothing.
    /// </summary>
    public void StartWorking()
    {
        if (m_eState == SceneObjState.Init)
        {
            SetState(SceneObjState.Prepare);
        }
    }

    void Update()
    {
        if (!IsCanSimulate)
        {
            return;
        }
        float deltaTime = Time.deltaTime;
        switch (m_eState)
        {
            case SceneObjState.Prepare:
                SimulatePrepareState(deltaTime);
                break;
            case SceneObjState.Working:
                SimulateWorkingState(deltaTime);
                break;
        }
    }

    /// <summary>
    /// A repeated state is ignored, so entry actions run once per change; the SetState(Working)
    /// after InitCar therefore returns early.
    /// </summary>
    public void SetState(SceneObjState eState)
    {
        if (m_eState == eState)
        {
            return;
        }
        m_eState = eState;
        switch (m_eState)
        {
            case SceneObjState.Invail:
                EnterInvailState();
                break;
            case SceneObjState.Init:
                EnableAll(false);
                break;
            case SceneObjState.Prepare:
                EnterPrepareState();
                break;
            case SceneObjState.Working:
                EnterWorkingState();
                break;
        }
    }

    void EnterInvailState()
    {
        EnableAll(false);
    }

    void EnterPrepareState()
    {
        EnableAll(true);
    }

    /// <summary>
    /// A non-physics group with no items goes straight to Invail.
    /// </summary>
    void EnterWorkingState()
    {
        m_bNeedDisappear = false;
        if (m_Count <= 0 && !isPhysicObj)
        {
            SetState(SceneObjState.Invail);
        }
    }

    /// <summary>
    /// Types 0, 1 and 3 pay a reward and other types pay nothing here, but the effect always spawns
    /// at the item's cached position.
    /// </summary>
    void TriggerEvent(int index)
    {
        switch (m_desc.Type)
        {
            case 0:
                AddCoin();
                break;
            case 1:
                AddDiamond();
                break;
            case 3:
                AddAdCoin();
                break;
        }
        //2015/11/4 寮瑰嚭鍔у厜
        SceneObjMgr.GetInstance().CreateEffect(Desc.Type, m_ItemList[index].vPos, 1f);
    }

    /// <summary>
    /// Static (2) and physics (4) groups simulate only in endless mode. The car's position and
    /// forward vector are cached once per frame for the helper methods.
    /// </summary>
    void SimulateWorkingState(float fDeltaTime)
    {
        if (!RaceMgr.Inst.IsPlaying)
        {
            return;
        }
        if ((isStaticObj || isPhysicObj) && !RaceMgr.Inst.isEndless)
        {
            return;
        }
        vCurCarPos = m_CarTrans.position;
        vCurCarFwd = m_CarTrans.forward;

        if (m_bNeedDisappear && m_Count > 0)
        {
            // Checks only the last item in the sorted list, which is the farthest from the car at
            // sort time; the group hides once that item is more than 20 units away. A physics
            // object has no items and stays until SceneObjMgr.Finish.
            if (CalcDissqrMagnitude(m_Count - 1) >= cfg_DisAppearDis * cfg_DisAppearDis)
            {
                SetState(SceneObjState.Invail);
                return;
            }
        }

        // Stays true only if each enabled item was collected this frame or lies behind the car,
        // meaning a cosine below -0.2 (more than about 101 degrees off its heading); with no
        // enabled items left it also stays true.
        bool bFrontNotPass = true;
        for (int i = 0; i < m_Count; i++)
        {
            if (IsItemEnable(m_ItemList[i].Trans))
            {
                if (!isStaticObj)
                {
                    m_ItemList[i].DoRotation(fDeltaTime);
                }

                // While the base is still ahead of the car, nothing is collected and the group
                // counts as not yet passed.
                if (!IsCanCheck)
                {
                    bFrontNotPass = false;
                }
                else if (!isStaticObj && CalcDissqrMagnitude(i) <= m_desc.Dis * m_desc.Dis)
                {
                    // Reached when the squared distance is at most Dis squared; for example, Dis 2
                    // collects within 2 units (4 squared). The item is then scaled to zero, so
                    // later frames skip it.
                    TriggerEvent(i);
                    EnableItem(false, i);
                }
                else if (CalcCos(i) >= -0.2f && bFrontNotPass)
                {
                    bFrontNotPass = false;
                }
            }
        }
        if (bFrontNotPass && !m_bNeedDisappear)
        {
            m_bNeedDisappear = true;
        }
    }

    Vector3 vCurCarPos;
    Vector3 vCurCarFwd;
    /// <summary>
    /// Cosine of the angle between the car's heading and the direction to the item, since both
    /// vectors are unit length.
    /// </summary>
    private float CalcCos(int index)
    {
        return Vector3.Dot((m_ItemList[index].vPos - vCurCarPos).normalized, vCurCarFwd);
    }

    /// <summary>
    /// True once the base lies on or behind the plane through the car normal to its heading; a base
    /// 10 units straight ahead gives 1, so no item is checked yet.
    /// </summary>
    private bool IsCanCheck
    {
        get
        {
            float fDot = Vector3.Dot((vBasePos - vCurCarPos).normalized, vCurCarFwd);
            return fDot <= 0;
        }
    }

    private bool IsCanSimulate
    {
        get
        {
            return m_eState == SceneObjState.Prepare || m_eState == SceneObjState.Working;
        }
    }

    private float CalcDissqrMagnitude(int index)
    {
        return (m_ItemList[index].vPos - vCurCarPos).sqrMagnitude;
    }

    void SimulatePrepareState(float fDeltaTime)
    {
        if (InitCar())
        {
            SetState(SceneObjState.Working);
        }
    }

    Vector3 vOne = Vector3.one;
    Vector3 vZero = Vector3.zero;

    /// <summary>
    /// Enabling restores scale one and the original local angle, undoing the spin; disabling sets
    /// scale zero, which IsItemEnable reads as collected.
    /// </summary>
    void EnableItem(bool enable, int index)
    {
        SceneObjItemDesc item = m_ItemList[index];
        if (enable)
        {
            item.Trans.localScale = vOne;
            item.ResetAngle();
        }
        else
        {
            item.Trans.localScale = vZero;
        }
    }

    /// <summary>
    /// Static and physics groups skip per-item toggling, but the whole GameObject is always
    /// toggled.
    /// </summary>
    void EnableAll(bool enable)
    {
        if (!isPhysicObj && !isStaticObj)
            for (int i = 0; i < m_Count; i++)
            {
                EnableItem(enable, i);
            }
        gameObject.SetActive(enable);
    }

    bool IsItemEnable(Transform item)
    {
        return item.localScale.x > 0;
    }

    /// <summary>
    /// For each Player-tagged child, adds a trigger BoxCollider on the first MeshFilter below it,
    /// then reads the boost values.
    /// </summary>
    void InitCollider()
    {
        if (m_Count <= 0)
        {
            foreach (Transform item in GetComponentsInChildren<Transform>(true))
            {
                if (item.tag == cfg_ObjTag)
                {
                    MeshFilter mesh = item.transform.GetComponentInChildren<MeshFilter>();
                    if(mesh != null)
                    {
                        BoxCollider coli = mesh.gameObject.AddMissingComponent<BoxCollider>();
                        coli.isTrigger = true;
                    }
                }
            }
            InitPhysicsParam();
        }
    }

    /// <summary>
    /// Needs at least three '|'-separated fields, for example "5|2|3" gives AddSpeed 5, AddTime 2
    /// and KeepTime 3. Parsing stops at the first failure, which leaves that field 0 and the later
    /// fields unchanged.
    /// </summary>
    void InitPhysicsParam()
    {
        string[] szParams = m_desc.szParam.Split('|');
        if (szParams != null && szParams.Length >= 3)
        {
            if (float.TryParse(szParams[0], out AddSpeed) && 
                float.TryParse(szParams[1], out AddTime) &&
                float.TryParse(szParams[2], out KeepTime))
            {
            }
        }
    }

    /// <summary>
    /// Sorts items nearest-first, so index m_Count-1 is the farthest. The difference of squared
    /// distances is cast to int; for example, 30.5 and 10 give 20, which puts t1 after t2.
    /// </summary>
    bool InitCar()
    {
        m_PlayerCar = CarMgr.GetInstance().PlayerCar;
        if (m_PlayerCar != null)
        {
            m_CarTrans = m_PlayerCar.transform;
            Vector3 vCarPos = m_CarTrans.position;
            m_ItemList.Sort((SceneObjItemDesc t1, SceneObjItemDesc t2) =>
            {
                return (int)((t1.vPos - vCarPos).sqrMagnitude - (t2.vPos - vCarPos).sqrMagnitude);
            });
            SetState(SceneObjState.Working);
            return true;
        }
        return false;
    }

    decimal m_CoinParam = 1;
    /// <summary>
    /// Called from Awake, replacing the default of 1 with the configured factor.
    /// </summary>
    void InitParam()
    {
        m_CoinParam = (decimal)Excel_Conf.GetConfigFloatValue(Excel_Conf.sceneobj_CoinParam);
    }

    /// <summary>
    /// Param -1 scales the reward by earnings, for example 0.5 times 200 pays 100; any other Param
    /// is paid as a fixed amount.
    /// </summary>
    void AddCoin()
    {
        if (m_desc.Param == -1)
        {
            SceneObjMgr.AddCoin(m_CoinParam * PowerUpMgr.CarAllEarnings);
        }
        else
        {
            SceneObjMgr.AddCoin(m_desc.Param);
        }
    }

    void AddDiamond()
    {
        SceneObjMgr.AddDiamond(m_desc.Param);
    }

    void AddAdCoin()
    {
        SceneObjMgr.AddADCoin(m_desc.Param);
    }

    /// <summary>
    /// Type 2 items never spin or get collected, though they still count toward passing.
    /// </summary>
    bool isStaticObj
    {
        get
        {
            return m_desc.Type == 2;
        }
    }
    bool isPhysicObj
    {
        get
        {
            return m_desc.Type == 4;
        }
    }
}

/// <summary>
/// ConvertToTableLine writes ID, Name, Dis, Type and szParam, then the two vectors as x|y|z, and
/// finally GridGroupID, all tab-separated.
/// </summary>
public struct SceneObjDesc
{
    public int ID;
    public string Name;
    public float Dis;
    public int Type;
    public int Param;
    public Vector3 RelativePos;
    public Vector3 RelativeAngle;
    public int GridGroupID;
    public string szParam;

    public string ConvertToTableLine()
    {
        return ID.ToString() + '\t' + Name + '\t' + Dis + '\t' + Type + '\t' + szParam + '\t' + RelativePos.x + "|" + RelativePos.y + "|" + RelativePos.z + '\t'
            + RelativeAngle.x + "|" + RelativeAngle.y + "|" + RelativeAngle.z + '\t' + GridGroupID;
    }
}
