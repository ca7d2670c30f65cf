/*
 * Drives the race screen: it switches between menu panels and control layouts, shows the start
 * countdown, lap counter and race clock, and builds the final statistics and gold prize.
 * SetStartingSettings must run first for each race, because it clears the standings, finds the
 * RaceManager that SetRoundNum divides by, and resets the counters. While the race runs,
 * SetTimeRace, AddAccuracy, AddFrags and SetPlace feed the running totals. GetPlace turns the
 * stored standings into RacePlace, which GetPrize then turns into gold.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Race;
using System.Collections.Generic;

public class MenuManager : SingletonMonoBehaviour<MenuManager>
{
    [SerializeField]
    private MenuUnit[] _menuUnits;
    [SerializeField]
    private GameObject[] _powerUpsBtns;
    [SerializeField]
    private RectTransform _healtBar;
    [SerializeField]
    private float _timeSinceRace;
    [SerializeField]
    private Text textTime, textRound;


    /// <summary>
    /// One screen panel; a pop-up is shown over the others instead of replacing them.
    /// </summary>
    [System.Serializable]
    public class MenuUnit
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private GameObject _menuGO;
        [SerializeField]
        private bool _isPopUp;

        /// <summary>
        /// Activates the panel and returns whether it is a pop-up, which ShowMenu uses to decide
        /// whether to hide the rest.
        /// </summary>
        public bool Show()
        {
            _menuGO.SetActive(true);
            return _isPopUp;
        }

        public void Hide()
        {
            _menuGO.SetActive(false);
        }
    }

    private int _endedRounds;
    private RaceManager _raceManager;
    private System.TimeSpan _timeSpan;
    [SerializeField]
    private Text _finalTime, _finalAccuracy, _finalFrags;
    [SerializeField]
    private GameObject[] _finalPlaceGO;
    [SerializeField]
    private Text _finalPlace, _finalPrize;
    private int _shootSum;
    private int _inTargetSum;
    private int _fragsSum;
    private bool _isTrain;
    public int RacePlace { get; private set; }

    
    private Dictionary <byte, int> placesOfID = new Dictionary<byte, int>();
    private Dictionary<byte, float> timesOfID = new Dictionary<byte, float>();

    [SerializeField]
    private GameObject GyroGUI, ButtonGUI;

    /// <summary>
    /// Buttons activates the GyroGUI object and hides ButtonGUI; Gyro does the reverse.
    /// </summary>
    public void ChangeControlGUI(InputSettings.InputType inputType)
    {
        switch (inputType)
        {
            case InputSettings.InputType.Buttons:
                GyroGUI.SetActive(true);
                ButtonGUI.SetActive(false);
                break;
            case InputSettings.InputType.Gyro:
                GyroGUI.SetActive(false);
                ButtonGUI.SetActive(true);
                break;
        }
    }


    /// <summary>
    /// Hides every power-up button and then shows only the given one, so number must be a valid
    /// index into _powerUpsBtns.
    /// </summary>
    public void SetNewPowerUp( int number)
    {
        for (int i = 0; i < _powerUpsBtns.Length; i++)
            _powerUpsBtns[i].SetActive(false);
        _powerUpsBtns[number].SetActive(true);
    }

    public void ShowMenu(int i)
    {
        // Any other panels are hidden only when the one shown is not a pop-up.
        if (!_menuUnits[i].Show())
        {
            for (int j = 0; j < _menuUnits.Length; j++)
                if (i != j)
                    _menuUnits[j].Hide();
        }
    }

    public void HideMenu(int i)
    {
        _menuUnits[i].Hide();
    }

    public void StartTime(float time)
    {
        _startTime.text = Mathf.Floor(time).ToString();
        if (Mathf.Floor(time) <= 0)
        {
            _startTime.text = "GO!";
        }
        // The size pulses once per second: at t = 2.0 it is |cos 2π|·200 = 200, and at t = 2.5 it
        // is 0.
        _startTime.fontSize = Mathf.FloorToInt(Mathf.Abs(Mathf.Cos(time * Mathf.PI) * 200f));
    }

    [SerializeField]
    private Text _startTime;

    public void SetStartTimer(bool state)
    {
        _startTime.gameObject.SetActive(state);
    }

    public void SetStartingSettings(float timeSinceStart)
    {
        placesOfID.Clear();
        timesOfID.Clear();
        SetStartTimer(true);
        // Requires an object tagged RaceManager with that component, because SetRoundNum on the
        // next lines divides by its target points.
        _raceManager = GameObject.FindGameObjectWithTag("RaceManager").GetComponent<RaceManager>();
        SetHealthBarScale(Vector3.one);
        SetRoundNum(0);
        // The clock starts negative, so for a countdown of 3 s it shows 00:03:00 going down, then
        // counts up from zero.
        _timeSinceRace = -timeSinceStart;
        SetTimeRace(0);
        _shootSum = 0;
        _inTargetSum = 0;
        _finalAccuracy.text = "0%";
        _finalFrags.text = "0";
        _fragsSum = 0;

        Instance.SetNewPowerUp(0);
    }

    public void SetHealthBarScale(Vector3 newScale)
    {
        _healtBar.localScale = newScale;
    }

    public void SetTimeRace(float deltaTime)
    {
        _timeSinceRace += deltaTime;
        // Abs means the pre-start part is shown as a positive countdown; TimeSpan.Minutes wraps at
        // 60.
        _timeSpan = System.TimeSpan.FromSeconds(Mathf.Abs(_timeSinceRace));
        // Shows minutes, seconds and hundredths, so 75.43 s becomes "01:15:43".
        textTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _timeSpan.Minutes, _timeSpan.Seconds, _timeSpan.Milliseconds / 10);
        _finalTime.text = textTime.text;
        // The prize is recomputed on every tick, so it always reflects the current place, frags
        // and hits.
        _finalPrize.text = "+" + GetPrize(_isTrain).ToString();
    }

    public void SetTrain(bool state)
    {
        _isTrain = state;
    }

    public void SetRoundNum(int collideCheckPoints)
    {
        // Three laps are assumed, and integer division gives completed laps: with 30 target
        // points, 10 checkpoints gives 1, shown as "2 / 3".
        _endedRounds = (collideCheckPoints * 3) / _raceManager.GetTargetPoints();
        textRound.text = (_endedRounds + 1) + " / 3";
    }

    public void AddAccuracy(int shoot, int inTarget)
    {
        _shootSum += shoot;
        _inTargetSum += inTarget;
        // Keeps the divisor at least 1, so no shots yields 0%.
        // The division is done on integers before rounding, so 2 hits from 3 shots gives 200 / 3 =
        // 66, shown as "66%".
        _finalAccuracy.text = Mathf.Round(100 * _inTargetSum / (_shootSum == 0 ? 1 : _shootSum)) + "%";
    }

    public void AddFrags()
    {
        _fragsSum++;
        _finalFrags.text = _fragsSum.ToString();
    }

    /// <summary>
    /// Place bonus plus per-frag and per-hit pay, with non-training races paying more. For example,
    /// a non-training race at place 2 with 3 frags and 10 hits gives 165 + 30 + 20 = 215; a place
    /// outside 1–4 gets no place bonus.
    /// </summary>
    public int GetPrize(bool isTrain)
    {
        int value = 0;
        if (isTrain)
        {
            if (RacePlace == 1)
                value += 80;
            else if (RacePlace == 2)
                value += 60;
            else if (RacePlace == 3)
                value += 40;
            else if (RacePlace == 4)
                value += 20;
            value += _fragsSum * 5;
            value += _inTargetSum * 1;
        }
        else
        {
            if (RacePlace == 1)
                value += 220;
            else if (RacePlace == 2)
                value += 165;
            else if (RacePlace == 3)
                value += 110;
            else if (RacePlace == 4)
                value += 55;
            value += _fragsSum * 10;
            value += _inTargetSum * 2;
        }
        return value;
    }

    public void GetMoneyForRace()
    {
        Wallet.AddGold(GetPrize(_isTrain));
    }

    public void SetPlaceStat(int i)
    {
        for (int j = 0; j < _finalPlaceGO.Length; j++)
            _finalPlaceGO[j].SetActive(j == i);
    }

   

    /// <summary>
    /// Adds or overwrites both the checkpoint count and the time for an id, so both dictionaries
    /// always hold the same keys.
    /// </summary>
    public void SetPlace(byte id, int checkSum, float timeOfRace)
    {
        if (placesOfID.ContainsKey(id))
        {
            placesOfID[id] = checkSum;
        }
        else
        {
            placesOfID.Add(id, checkSum);
        }
        if (timesOfID.ContainsKey(id))
        {
            timesOfID[id] = timeOfRace;
        }
        else
        {
            timesOfID.Add(id, timeOfRace);
        }
    }

    /// <summary>
    /// Place is 1 plus the number of other ids that have more checkpoints, or equal checkpoints and
    /// a smaller time. For example, with A=10/50s, B=10/48s and C=12 checkpoints, A is placed 3. An
    /// unknown id leaves RacePlace unchanged.
    /// </summary>
    public void GetPlace(byte id)
    {

        if (!placesOfID.ContainsKey(id)) return;
        RacePlace = 1;
        foreach (KeyValuePair<byte, int> tempId in placesOfID)
        {
            if (id == tempId.Key) continue;
            
            if (placesOfID[tempId.Key] > placesOfID[id])
            {
                RacePlace++;
            }
            else if (placesOfID[tempId.Key] == placesOfID[id] && timesOfID[tempId.Key] < timesOfID[id])
            {
                RacePlace++;
            }
        }
        // The place is 1-based, while the place icons in _finalPlaceGO are indexed from 0.
        SetPlaceStat(RacePlace - 1);
        _finalPlace.text = string.Format("{0}/4", RacePlace);

    }
}
