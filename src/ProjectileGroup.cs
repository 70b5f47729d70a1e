using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The arrows of one multiple-shot volley, which lose the combo together.
/// </summary>
public class ProjectileGroup : MonoBehaviour
{
    public List<ArrowWeaponController> arrows = new List<ArrowWeaponController>();
    [HideInInspector]
    public UnityEvent comboResetEvent = new UnityEvent();
    [HideInInspector]
    public bool oneArrowHit;
}
