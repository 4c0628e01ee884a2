using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI pages: a page is its prefab Resources/UI/&lt;page class name&gt; with the page component, one at a
/// time per class; closing destroys it.
/// </summary>
public class PageMgr
{
    private static Dictionary<Type, GameObject> m_PageDic = new Dictionary<Type, GameObject>();

    public static T ShowPage<T>() where T : MonoBehaviour
    {
        GameObject page;
        if (m_PageDic.TryGetValue(typeof(T), out page) && page != null)
        {
            return page.GetComponent<T>();
        }
        page = GameObject.Instantiate(Resources.Load<GameObject>("UI/" + typeof(T).Name));
        page.name = typeof(T).Name;
        m_PageDic[typeof(T)] = page;
        return page.AddMissingComponent<T>();
    }

    public static void ClosePage<T>() where T : MonoBehaviour
    {
        GameObject page;
        if (m_PageDic.TryGetValue(typeof(T), out page))
        {
            m_PageDic.Remove(typeof(T));
            if (page != null)
            {
                GameObject.Destroy(page);
            }
        }
    }
}
