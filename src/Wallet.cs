/*
 * Stores the gold balance in PlayerPrefs and raises OnGoldChanged after each change. The setter is
 * private, so gold changes only through AddGold and Buy.
 */
using System;
using UnityEngine;

public static class Wallet
{
    private const string PREFS_NAME = "GOLD";

    public static int Gold
    {
        get { return PlayerPrefs.GetInt(PREFS_NAME, 0); }
        private set
        {
            // The stored balance is clamped to zero or more.
            PlayerPrefs.SetInt(PREFS_NAME, Mathf.Clamp(value, 0, int.MaxValue));
            Save();

            RaiseOnGoldChanged();
        }
    }

    public static event Action OnGoldChanged;

    public static bool CanBuy(int cost)
    {
        return Gold >= cost;
    }

    public static void AddGold(int count)
    {
        if (count < 0)
        {
            return;
        }
        
        Gold += count;
    }

    public static bool Buy(int cost)
    {
        // Gold is taken only when the balance covers the cost, and the return value tells the
        // caller whether it was.
        bool result = CanBuy(cost);
        if (result)
        {
            Gold -= cost;
        }

        return result;
    }

    private static void Save()
    {
        SaveToGoogleCloud();
    }

    private static void RaiseOnGoldChanged()
    {
        if (OnGoldChanged != null)
        {
            OnGoldChanged();
        }
    }

    private static void SaveToGoogleCloud()
    {
       
    }
}
