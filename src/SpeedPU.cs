/*
 * Gives the tank a movement bonus and shows two thruster objects, then a coroutine on the tank
 * undoes both after _length seconds. Calling again cancels the earlier timer, so the boost lasts
 * from the latest call.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class SpeedPU
{
    [SerializeField]
    private GameObject _thrusterA;

    [SerializeField]
    private GameObject _thrusterB;

    [SerializeField]
    private float _addMaxSpeed = 22f;

    [SerializeField]
    private float _addSpeed = 25000f;

    [SerializeField]
    private float _length = 2.5f;

    private IEnumerator _speedBonusOff;

    public void SpeedBonusOn(TankMain_Scr tank)
    {
        tank.AddMove(_addMaxSpeed, _addSpeed);
        _thrusterA.SetActive (true);
        _thrusterB.SetActive (true);
        if (_speedBonusOff != null)
            tank.StopCoroutine (_speedBonusOff);
        _speedBonusOff = SpeedBonusOff (tank);
        tank.StartCoroutine (_speedBonusOff);
    }

    IEnumerator SpeedBonusOff (TankMain_Scr tank) 
    {
        yield return new WaitForSeconds (_length);
        _thrusterA.SetActive (false);
        _thrusterB.SetActive (false);
        // A zero bonus puts the move cap and force back to their base values.
        tank.AddMove(0, 0);
    }
}
