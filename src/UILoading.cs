using UnityEngine;

/// <summary>
/// The loading page: once LoadingMgr has loaded tables, player data and SDK hooks, it marks the
/// scene loaded, closes itself and opens the main page.
/// </summary>
public class UILoading : MonoBehaviour
{
    void Start()
    {
        LoadingMgr.Inst.InitCallBack(OnLoadComplete);
    }

    void OnLoadComplete()
    {
        LoadingMgr.Inst.IsLoadCompleteScene = true;
        PageMgr.ClosePage<UILoading>();
        PageMgr.ShowPage<UIGameMain>();
    }
}
