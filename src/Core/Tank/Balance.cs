/*
 * Keeps per-tank upgrade levels in PlayerPrefs, under keys made of a stat name plus the tank
 * number, with a parallel "Add" key per stat that holds a bonus. Setters for base levels clamp to
 * ranges that depend on the tank: tank 0 and tank 2 each have their own, and every other number
 * shares a third. Getters fall back to a per-tank default when a key is missing. GetStatSum
 * combines base and bonus for one stat, and CleadAds zeroes all the bonus keys of a tank.
 */
using UnityEngine;

namespace Core.Tank
{
    public static class Balance
    {
        private const string ISACTIVE_NAME = "isActive";
        private const string CONTROL_NAME = "control";
        private const string SPEED_NAME = "speed";
        private const string AXEL_NAME = "axel";
        private const string DAMAGE_NAME = "damage";
        private const string HEALTH_NAME = "health";
        /// <summary>
        /// Only the "Add" keys are touched: the bonus flag becomes false and every bonus level 0,
        /// while base levels stay as stored.
        /// </summary>
        public static void CleadAds(int tnakNum)
        {
            SetIsActiveAdd(tnakNum, false);
            SetAxelAdd(tnakNum, 0);
            SetSpeedAdd(tnakNum, 0);
            SetControlAdd(tnakNum, 0);
            SetDamageAdd(tnakNum, 0);
            SetHealthAdd(tnakNum, 0);
        }

        /// <summary>
        /// Base plus bonus for one stat; for example tank 1 with nothing saved gets Damage 2 + 0 =
        /// 2. A StatType not listed in the switch yields 0.
        /// </summary>
        public static int GetStatSum(int tankID, StatType type)
        {
            int sumOfStat = 0;
            switch (type)
            {
                case StatType.Axeleration:
                    sumOfStat = GetAxel(tankID) + GetAxelAdd(tankID);
                    break;
                case StatType.Control:
                    sumOfStat = GetControl(tankID) + GetControlAdd(tankID);
                    break;
                case StatType.Damage:
                    sumOfStat = GetDamage(tankID) + GetDamageAdd(tankID);
                    break;
                case StatType.Health:
                    sumOfStat = GetHealth(tankID) + GetHealthAdd(tankID);
                    break;
                case StatType.Speed:
                    sumOfStat = GetSpeed(tankID) + GetSpeedAdd(tankID);
                    break;
            }
            return sumOfStat;
        }

        public static void SetIsActive(int tankNum, bool isAcive)
        {
            // The key is the stat name followed by the number, for example "isActive3" for tank 3;
            // true is stored as 1 and false as 0.
            PlayerPrefs.SetInt(ISACTIVE_NAME + tankNum, isAcive ? 1 : 0);
        }

        public static bool GetIsActive(int tankNum)
        {
            // With no saved key, only tank 0 counts as active; any stored value of 1 or more reads
            // as true.
            return PlayerPrefs.GetInt(ISACTIVE_NAME + tankNum, tankNum == 0 ? 1 : 0) >= 1;
        }

        public static void SetIsActiveAdd(int tankNum, bool isAcive)
        {
            // The bonus key appends "Add" after the number, for example "isActive3Add".
            PlayerPrefs.SetInt(ISACTIVE_NAME + tankNum + "Add", isAcive ? 1 : 0);
        }

        public static bool GetIsActiveAdd(int tankNum)
        {
            return PlayerPrefs.GetInt(ISACTIVE_NAME + tankNum + "Add", tankNum == 0 ? 1 : 0) >= 1;
        }

        /// <summary>
        /// Tanks 0 and 2 are clamped to 0..2 and every other tank to 1..3, so for example
        /// SetControl(5, 7) stores 3.
        /// </summary>
        public static void SetControl(int tankNum, int level)
        {
            if (tankNum == 0)
            {
                level = Mathf.Clamp(level, 0, 2);
            }else if (tankNum == 2)
            {
                level = Mathf.Clamp(level, 0, 2);
            }else
            {
                level = Mathf.Clamp(level, 1, 3);
            }
            PlayerPrefs.SetInt(CONTROL_NAME + tankNum, level);
        }

        public static int GetControl(int tankNum)
        {
            // The defaults match the lower clamp bound of each tank's range: 0 for tanks 0 and 2,
            // 1 for the rest.
            int def = 0;
            if (tankNum == 0)
            {
                def = 0;
            }else if (tankNum == 2)
            {
                def = 0;
            }
            else
            {
                def = 1;
            }
            return PlayerPrefs.GetInt(CONTROL_NAME + tankNum, def);
        }

        public static void SetControlAdd(int tankNum, int level)
        {
            // Bonus setters store the level as given, with no clamping.
            PlayerPrefs.SetInt(CONTROL_NAME + tankNum + "Add", level);
        }

        public static int GetControlAdd(int tankNum)
        {
            return PlayerPrefs.GetInt(CONTROL_NAME + tankNum + "Add", 0);
        }

        /// <summary>
        /// Speed ranges differ per tank: 0..3 for tank 0, 0..1 for tank 2, and 1..3 for all others.
        /// </summary>
        public static void SetSpeed(int tankNum, int level)
        {
            if (tankNum == 0)
            {
                level = Mathf.Clamp(level, 0, 3);
            }
            else if (tankNum == 2)
            {
                level = Mathf.Clamp(level, 0, 1);
            }
            else
            {
                level = Mathf.Clamp(level, 1, 3);
            }
            PlayerPrefs.SetInt(SPEED_NAME + tankNum, level);
        }

        public static int GetSpeed(int tankNum)
        {
            int def = 0;
            if (tankNum == 0)
            {
                def = 0;
            }
            else if (tankNum == 2)
            {
                def = 0;
            }
            else
            {
                def = 1;
            }
            return PlayerPrefs.GetInt(SPEED_NAME + tankNum, def);
        }

        public static void SetSpeedAdd(int tankNum, int level)
        {
            PlayerPrefs.SetInt(SPEED_NAME + tankNum + "Add", level);
        }

        public static int GetSpeedAdd(int tankNum)
        {
            return PlayerPrefs.GetInt(SPEED_NAME + tankNum + "Add", 0);
        }

        /// <summary>
        /// Same ranges as control: 0..2 for tanks 0 and 2, 1..3 for the rest.
        /// </summary>
        public static void SetAxel(int tankNum, int level)
        {
            if (tankNum == 0)
            {
                level = Mathf.Clamp(level, 0, 2);
            }
            else if (tankNum == 2)
            {
                level = Mathf.Clamp(level, 0, 2);
            }
            else
            {
                level = Mathf.Clamp(level, 1, 3);
            }
            PlayerPrefs.SetInt(AXEL_NAME + tankNum, level);
        }

        public static int GetAxel(int tankNum)
        {
            int def = 0;
            if (tankNum == 0)
            {
                def = 0;
            }
            else if (tankNum == 2)
            {
                def = 0;
            }
            else
            {
                def = 1;
            }
            return PlayerPrefs.GetInt(AXEL_NAME + tankNum, def);
        }

        public static void SetAxelAdd(int tankNum, int level)
        {
            PlayerPrefs.SetInt(AXEL_NAME + tankNum + "Add", level);
        }

        public static int GetAxelAdd(int tankNum)
        {
            return PlayerPrefs.GetInt(AXEL_NAME + tankNum + "Add", 0);
        }

        /// <summary>
        /// Other tanks start higher for damage, at 2..4, with a matching default of 2 in GetDamage.
        /// </summary>
        public static void SetDamage(int tankNum, int level)
        {
            if (tankNum == 0)
            {
                level = Mathf.Clamp(level, 0, 2);
            }
            else if (tankNum == 2)
            {
                level = Mathf.Clamp(level, 0, 2);
            }
            else
            {
                level = Mathf.Clamp(level, 2, 4);
            }
            PlayerPrefs.SetInt(DAMAGE_NAME + tankNum, level);
        }

        public static int GetDamage(int tankNum)
        {
            int def = 0;
            if (tankNum == 0)
            {
                def = 0;
            }
            else if (tankNum == 2)
            {
                def = 0;
            }
            else
            {
                def = 2;
            }
            return PlayerPrefs.GetInt(DAMAGE_NAME + tankNum, def);
        }

        public static void SetDamageAdd(int tankNum, int level)
        {
            PlayerPrefs.SetInt(DAMAGE_NAME + tankNum + "Add", level);
        }

        public static int GetDamageAdd(int tankNum)
        {
            // This GetInt overload has no explicit default and returns 0 for a missing key, the
            // same result as the other bonus getters.
            return PlayerPrefs.GetInt(DAMAGE_NAME + tankNum + "Add");
        }

        /// <summary>
        /// Health ranges are 0..1 for tank 0, 0..3 for tank 2, and 0..2 for all others.
        /// </summary>
        public static void SetHealth(int tankNum, int level)
        {
            if (tankNum == 0)
            {
                level = Mathf.Clamp(level, 0, 1);
            }
            else if (tankNum == 2)
            {
                level = Mathf.Clamp(level, 0, 3);
            }
            else
            {
                level = Mathf.Clamp(level, 0, 2);
            }
            PlayerPrefs.SetInt(HEALTH_NAME + tankNum, level);
        }

        public static int GetHealth(int tankNum)
        {
            // Every branch uses 0, so missing health always reads as 0.
            int def = 0;
            if (tankNum == 0)
            {
                def = 0;
            }
            else if (tankNum == 2)
            {
                def = 0;
            }
            else
            {
                def = 0;
            }
            return PlayerPrefs.GetInt(HEALTH_NAME + tankNum, def);
        }

        public static void SetHealthAdd(int tankNum, int level)
        {
            PlayerPrefs.SetInt(HEALTH_NAME + tankNum + "Add", level);
        }

        public static int GetHealthAdd(int tankNum)
        {
            return PlayerPrefs.GetInt(HEALTH_NAME + tankNum + "Add", 0);
        }
    }
}
