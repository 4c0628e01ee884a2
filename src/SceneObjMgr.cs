using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the scene objects of the grid groups (coins, diamonds, ad coins, speed pads), shows their
/// pick-up effects and adds the rewards to the player. Freed objects are kept for re-use.
/// </summary>
public class SceneObjMgr
{
    const string cfg_EffectPath = "Prefab/Effect/SceneObjEffect_";
    GameObject m_Root;
    List<SceneObjCoin> m_CoinList = new List<SceneObjCoin>();
    Dictionary<int, List<EffectBase>> m_EffectDic = new Dictionary<int, List<EffectBase>>();

    /// <summary>
    /// Places the scene objects of group groupId at the group's position; bStart starts them at once.
    /// On a revive (bRevive) the race's end has freed them all already, and the objects look the same
    /// in every map style.
    /// </summary>
    public void CreateCoin(int groupId, Vector3 pos, bool bStart, bool bRevive, int style)
    {
        List<SceneObjDesc> descList = Game.TableMgr.GetInstance().GetSceneObjDescList();
        for (int i = 0; i < descList.Count; i++)
        {
            SceneObjDesc desc = descList[i];
            if (desc.GridGroupID != groupId)
            {
                continue;
            }
            SceneObjCoin coin = GetFreeCoin(desc.Name);
            if (coin != null)
            {
                coin.Init(desc, pos);
            }
            else
            {
                coin = SceneObjCoin.Create(desc, m_Root.transform, pos);
                if (coin == null)
                {
                    continue;
                }
                m_CoinList.Add(coin);
            }
            if (bStart)
            {
                coin.StartWorking();
            }
        }
    }

    SceneObjCoin GetFreeCoin(string name)
    {
        for (int i = 0; i < m_CoinList.Count; i++)
        {
            if (m_CoinList[i].IsFree && m_CoinList[i].Desc.Name == name)
            {
                return m_CoinList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the pick-up effect of a scene object type at pos; it hides after fTime seconds.
    /// </summary>
    public void CreateEffect(int type, Vector3 pos, float fTime)
    {
        if (!m_EffectDic.ContainsKey(type))
        {
            m_EffectDic.Add(type, new List<EffectBase>());
        }
        List<EffectBase> list = m_EffectDic[type];
        EffectBase effect = null;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].gameObject.GetComponent<SceneObjEffect>().isFree)
            {
                effect = list[i];
                break;
            }
        }
        if (effect == null)
        {
            GameObject loaded = Resources.Load<GameObject>(cfg_EffectPath + type);
            if (loaded == null)
            {
                return;
            }
            loaded = GameObject.Instantiate(loaded);
            loaded.AddMissingComponent<SceneObjEffect>();
            loaded.transform.parent = m_Root.transform;
            effect = new EffectBase(loaded);
            list.Add(effect);
        }
        effect.gameObject.transform.position = pos;
        effect.Active();
        effect.gameObject.GetComponent<SceneObjEffect>().StartDelayDestroy(fTime);
    }

    /// <summary>
    /// Frees every scene object and effect.
    /// </summary>
    public void Finish()
    {
        for (int i = 0; i < m_CoinList.Count; i++)
        {
            m_CoinList[i].SetState(SceneObjState.Invail);
        }
        foreach (List<EffectBase> list in m_EffectDic.Values)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Disable();
                list[i].gameObject.GetComponent<SceneObjEffect>().StartDelayDestroy(0);
                list[i].gameObject.SetActive(false);
            }
        }
    }

    public static void AddCoin(decimal money)
    {
        Global.gPlayerData.nOwnMoney += money;
        EventManager.Trigger("RefreshOwnMoneyText", Global.gPlayerData.nOwnMoney, money);
    }

    public static void AddDiamond(int num)
    {
        Global.gPlayerData.iOwnDiamond += num;
        EventManager.Trigger("RefreshDiamondText");
    }

    public static void AddADCoin(int num)
    {
        Global.gPlayerData.iAdCoin += num;
        EventManager.Trigger("RefreshAdCoinText");
    }

    #region 单例
    private static SceneObjMgr g_Instance;
    public static SceneObjMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new SceneObjMgr();
            g_Instance.m_Root = new GameObject("SceneObjRoot");
        }
        return g_Instance;
    }
    #endregion
}
