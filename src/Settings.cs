/*
 * Keeps user settings in PlayerPrefs under fixed keys: the sound and music switches, the language
 * index, energy and a saved UTC time. The input mode lives in a single shared InputSettings.
 */
using UnityEngine;
using System;
using System.Globalization;
using Core;

public static class Settings
{

	public static InputSettings Input { get { return _input; } }
	static InputSettings _input = new InputSettings();

	const string ISSOUNDON = "isSoundOn";
	const string ISMUSICON = "isMusicOn";
	const string LANGUAGE = "language";
	const string ENERGY = "energy";
    const string REALTIME = "realTime";

	public static void SetIsSoundOn( bool state)
	{
		// The event fires before the value is stored, so a handler that calls GetIsSoundOn still
		// sees the old value.
		EventManager.Instance.RaiseSoundChangeState(state);
		PlayerPrefs.SetInt (ISSOUNDON, state ? 1 : 0);
	}

	public static bool GetIsSoundOn()
	{
		// A missing key reads as 1, so sound is on by default.
		return  (PlayerPrefs.GetInt(ISSOUNDON, 1) >= 1);
	}

	public static void SetIsMusicOn( bool state)
	{
		EventManager.Instance.RaiseMusicChangeState (state);
		PlayerPrefs.SetInt (ISMUSICON, state ? 1 : 0);
	}

	public static bool GetIsMusicOn()
	{
		return  (PlayerPrefs.GetInt(ISMUSICON, 1) >= 1);
	}


	public static void SetLanguage( int num)
	{
		PlayerPrefs.SetInt (LANGUAGE, num);	
	}

	public static int GetLanguage()
	{
		return PlayerPrefs.GetInt(LANGUAGE, 0);
	}
	
	public static void SetEnergy( float num)
    {
		PlayerPrefs.SetFloat (ENERGY, num);
	}

	public static float GetEnergy(float defaultNum)
    {
		return PlayerPrefs.GetFloat(ENERGY, defaultNum);
	}

    public static void SetRealTime(DateTime realTime)
    {
        // The time is stored in the universal "u" pattern with the invariant culture, so the text
        // does not depend on the device's locale.
        PlayerPrefs.SetString(REALTIME, realTime.ToString("u", CultureInfo.InvariantCulture));
    }
    public static DateTime GetRealTime()
    {
        // A missing key yields the current UTC time, and AdjustToUniversal returns a value of Utc
        // kind.
        string realTime = PlayerPrefs.GetString(REALTIME, DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture));
        DateTime result;
        if (DateTime.TryParseExact(realTime, "u", CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
            return result;
        // A time saved in the device's own format before is still read in it.
        return DateTime.Parse(realTime);
    }
}

public class InputSettings
{

	const string PREFS_KEY = "user_input";

	public enum InputType
	{
		Buttons,
		Gyro
	}

	public event Action OnValueChanged;

	public InputType CurrentInput
	{
		get
		{
			// A missing key reads as 0, which is Buttons.
			return (InputType)PlayerPrefs.GetInt(PREFS_KEY, 0);
		}
		set
		{
			// The value is written before OnValueChanged fires, so handlers that read CurrentInput
			// see the new mode.
			PlayerPrefs.SetInt(PREFS_KEY, (int)value);
			RaiseOnInputChanged();

		}
	}

	void RaiseOnInputChanged()
	{
		if(OnValueChanged != null)
		{
			OnValueChanged();
		}
	}
}
