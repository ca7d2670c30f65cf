/*
 * Keeps an energy value that refills one point per real second. It is saved through Settings with
 * a UTC timestamp, so time spent outside the game also counts. Update refreshes the value every
 * _saveRate seconds, lights one cell per filled fraction and shows the time until the next race's
 * worth. Races spend energy through SetEnergy, and ads add it through AddEnergy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnergyManager : SingletonMonoBehaviour<EnergyManager>
{
    [SerializeField]
    private Text textTime;
    [SerializeField]
    private GameObject[] fullCells;
    [SerializeField]
    private float _saveRate = 1;
    [SerializeField]
    private float _maxEnergy = 4500;
    [SerializeField]
    private float _raceEnergy = -900;
    [SerializeField]
    private float _energyForAdd = 900;

    private TimeSpan _timeSpan;
    private float _energy;
	private float _timer;

    private void Update()
    {
        textTime.text = string.Format("{0:D2}:{1:D2}", _timeSpan.Minutes, _timeSpan.Seconds);
        for (int i = 0; i < fullCells.Length; i++)
        {
            // With 4500 maximum and 5 cells, cell i lights at 900 * (i + 1), so 1800 energy lights
            // two cells.
            fullCells[i].SetActive(_energy >= (i + 1) * (_maxEnergy / fullCells.Length));
        }
        if (Time.time - _timer > _saveRate)
        {
            _energy = Settings.GetEnergy(_maxEnergy);
            // Seconds elapsed since the saved time are added: 100 saved plus 60 seconds away gives
            // 160.
            _energy += (float)(DateTime.UtcNow - Settings.GetRealTime()).TotalSeconds;

            _energy = Mathf.Clamp(Mathf.Floor(_energy), 0, _maxEnergy);

            Settings.SetRealTime(DateTime.UtcNow);
            Settings.SetEnergy(_energy);

            // Time left to the next multiple of 900: 1000 energy gives 900 - 100 = 800 seconds,
            // shown as 13:20. At an exact multiple it shows a full 15:00.
            _timeSpan = TimeSpan.FromSeconds((Mathf.Abs(_raceEnergy) - _energy % Mathf.Abs(_raceEnergy)));
            _timer = Time.time;
        }
    }

    public void AddEnergy()
    {
        // Not clamped here; the next refresh clamps the value to _maxEnergy.
        _energy += _energyForAdd;
        Settings.SetEnergy(_energy);
    }

    /// <summary>
    /// Returns false and spends nothing if a race would take energy below zero; otherwise it
    /// deducts the race cost and saves.
    /// </summary>
    public bool SetEnergy()
    {
        if (_energy + _raceEnergy < 0)
        {
            return false;
        }
        _energy += _raceEnergy;
        Settings.SetEnergy(_energy);
        return true;
    }
}
