/*
 * Wraps an effect object and the particle systems found under it, to start, clear and copy the
 * effect.
 */
using UnityEngine;

public class EffectBase
{
    GameObject obj;
    ParticleSystem[] AllParInChildren;
    int MaxN;
    public EffectBase(GameObject go)
    {
        obj = go;
        // Only systems active at construction are cached, so ones activated later are never played
        // or stopped here.
        AllParInChildren = go.GetComponentsInChildren<ParticleSystem>(false);
        MaxN = AllParInChildren.Length;
    }
    public GameObject gameObject
    {
        get
        {
            return obj;
        }
    }
    public void Active()
    {
        if (!obj.activeSelf)
        {
            obj.SetActive(true);
        }
        else
        {
            // The object is already active, so each cached system is replayed. Disable leaves the
            // object active, so later calls land here.
            for (int i = 0; i < MaxN; i++)
            {
                AllParInChildren[i].Play();
            }
        }
    }
    public void Disable()
    {
        for (int i = 0; i < MaxN; i++)
        {
            AllParInChildren[i].Clear();
            AllParInChildren[i].Stop();
        }
    }
    public EffectBase Clone()
    {
        return new EffectBase(GameObject.Instantiate(gameObject));
    }
}
