/*
 * Serializable record of a car ID, its box type and whether it has been opened; Init sets all
 * three, with IsOpen false by default.
 */
using UnityEngine;

[System.Serializable]
public class CacheCarData
{
    public int carId;
    public CarBoxType BoxType;
    public bool IsOpen;

    public void Init(int _carId,CarBoxType boxType,bool isOpen = false)
    {
        carId = _carId;
        BoxType = boxType;
        IsOpen = isOpen;
    }
}
