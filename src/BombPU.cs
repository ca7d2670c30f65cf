/*
 * Spawns a copy of the bomb prefab at the plant point's position and rotation whenever Plant is
 * called.
 */
using System;
using UnityEngine;

[Serializable]
public class BombPU
{
    [SerializeField]
    private GameObject _bombPref;

    [SerializeField]
    private Transform _plantPoint;

    public void Plant()
    {
        GameObject.Instantiate(_bombPref, _plantPoint.position, _plantPoint.rotation);
    }
}
