using System.Collections;
using UnityEngine;
using System;

[Serializable]
public class ShieldPU
{
    [SerializeField]
    private GameObject _shield;

    [SerializeField]
    private float _length = 5f;

    public void SetShield(TankMain_Scr tank)
    {
        _shield.SetActive(true);
        tank.StartCoroutine(ShieldOff(tank));
    }

    IEnumerator ShieldOff(TankMain_Scr tank)
    {
        yield return new WaitForSeconds(_length);
        _shield.SetActive(false);
    }
}
