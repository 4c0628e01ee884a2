using UnityEngine;

/// <summary>
/// The main page, shown after loading and between races.
/// </summary>
public class UIGameMain : MonoBehaviour
{
}
