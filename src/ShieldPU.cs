/*
 * Switches the shield object on and switches it off after _length seconds, using a coroutine that
 * runs on the tank. A repeat call stops the pending timer, so the duration restarts from the
 * latest call.
 */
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

    private IEnumerator _shieldOff;

    public void SetShield(TankMain_Scr tank)
    {
        _shield.SetActive(true);
        if (_shieldOff != null)
            tank.StopCoroutine(_shieldOff);
        _shieldOff = ShieldOff(tank);
        tank.StartCoroutine(_shieldOff);
    }

    IEnumerator ShieldOff(TankMain_Scr tank)
    {
        yield return new WaitForSeconds(_length);
        _shield.SetActive(false);
    }
}
