/*
 * Concrete tank component that uses TankMain_Scr unchanged.
 */
using UnityEngine;

public class Tank_Scr : TankMain_Scr
{
}
