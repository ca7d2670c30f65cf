/*
 * Holds a tank's movement, rotation, damage and health stats, which are set from five upgrade
 * levels using fixed tables.
 */
using System;

/// <summary>
/// Serializable lets Unity show and save the struct's public fields inside a component.
/// </summary>
[Serializable]
public struct StatsOnTank
{
    public float MaxMoveSpeed;
    public float MaxMovePower;
    public float MaxRotSpeed;
    public float MaxRotPower;
    public float Damage;
    public float Health;

    /// <summary>
    /// Each level picks one of five table rows: levels 0 to 3 choose their own row, any level above
    /// 3 uses the last row, and a negative level leaves that field's old value in place. Each step
    /// adds a fixed amount: rotation speed 0.02, rotation power 40000, move speed 0.6, move power
    /// 22000, damage 4 and health 20. For example, SetStats(2, 0, 5, 1, 3) gives MaxRotSpeed 1.54,
    /// MaxRotPower 280000, MaxMoveSpeed 14, MaxMovePower 188000, Damage 24 and Health 160.
    /// </summary>
    public void SetStats(int controlLevel, int speedLevel, int axelLevel, int damageLevel, int healthLevel)
    {
        if (controlLevel == 0)
        {
            MaxRotSpeed = 1.5f; 
            MaxRotPower = 200000f;
        }
        else if (controlLevel == 1)
        {
            MaxRotSpeed = 1.52f;
            MaxRotPower = 240000f;
        }
        else if (controlLevel == 2)
        {
            MaxRotSpeed = 1.54f;
            MaxRotPower = 280000f;
        }
        else if (controlLevel == 3)
        {
            MaxRotSpeed = 1.56f;
            MaxRotPower = 320000f;
        }
        else if (controlLevel > 3)
        {
            MaxRotSpeed = 1.58f;
            MaxRotPower = 360000f;
        }

        if (speedLevel == 0)
        {
            MaxMoveSpeed = 14f;
        }
        else if (speedLevel == 1)
        {
            MaxMoveSpeed = 14.6f;
        }
        else if (speedLevel == 2)
        {
            MaxMoveSpeed = 15.2f;
        }
        else if (speedLevel == 3)
        {
            MaxMoveSpeed = 15.8f;
        }
        else if (speedLevel > 3)
        {
            MaxMoveSpeed = 16.4f;
        }

        if (axelLevel == 0)
        {
            MaxMovePower = 100000f;
        }
        else if (axelLevel == 1)
        {
            MaxMovePower = 122000f;
        }
        else if (axelLevel == 2)
        {
            MaxMovePower = 144000f;
        }
        else if (axelLevel == 3)
        {
            MaxMovePower = 166000f;
        }
        else if (axelLevel > 3)
        {
            MaxMovePower = 188000f;
        }

        if (damageLevel == 0)
        {
            Damage = 20;
        }
        else if (damageLevel == 1)
        {
            Damage = 24;
        }
        else if (damageLevel == 2)
        {
            Damage = 28;
        }
        else if (damageLevel == 3)
        {
            Damage = 32;
        }
        else if (damageLevel > 3)
        {
            Damage = 36;
        }

        if (healthLevel == 0)
        {
            Health = 100;
        }
        else if (healthLevel == 1)
        {
            Health = 120;
        }
        else if (healthLevel == 2)
        {
            Health = 140;
        }
        else if (healthLevel == 3)
        {
            Health = 160;
        }
        else if (healthLevel > 3)
        {
            Health = 180;
        }
    }
}
