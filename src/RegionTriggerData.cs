/*
 * Carries what an endless-mode region switch applies: sky colour, ground colour, weather id and
 * the region's top speed, all set once in the constructor.
 */
using UnityEngine;

/// <summary>
/// 无尽模式 区域切换时的数据
/// </summary>
public class RegionTriggerData
{
    public Vector4 skyColor;
    public Color GroundColor;
    public int weather;
    public float maxSpeed;

    public RegionTriggerData(Vector4 sky, Color ground, int weather, float maxSpeed)
    {
        this.skyColor = sky;
        this.GroundColor = ground;
        this.weather = weather;
        this.maxSpeed = maxSpeed;
    }
}
