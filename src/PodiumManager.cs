/*
 * Drives the tank-selection menu. It shows one tank at a time on a podium that the player spins by
 * dragging, with a row of stat bars whose purchased, ad-granted and maximum levels come from
 * Core.Tank.Balance. Every purchase, ad reward and OnEnable ends in ChangeTank, which rebuilds the
 * bars, costs, locks, race windows and the levels sent to SocketConnect_Scr from stored values.
 * ChangeTank also picks one unfinished stat at random as the ad-upgrade target, whose next cell
 * blinks in Update and which WatchStat then raises. Coins go through Wallet, and a failed charge
 * opens menu 6.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

public class PodiumManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] _locks;
    [SerializeField]
    GameObject[] _tanks;
    Transform[] _rotations;
    [SerializeField]
    float _rotationSpeed;
    [SerializeField]
    float _rotationSens;
    [SerializeField]
    int _actualTank;
    /// <summary>
    /// Podium z angle that Update eases toward; ChangeTank resets it to 125 and dragging overwrites
    /// it.
    /// </summary>
    float _targetAngle;
    Vector3 _newAngle;
    [SerializeField]
    bool _isFingerDown;

    [SerializeField]
    Stat[] _stats;
    [SerializeField]
    Text _tankCostText;
    [SerializeField]
    GameObject _startRaceWindow;
    [SerializeField]
    GameObject _startRaceForWatchWindow;
    [SerializeField]
    GameObject _startRaceAfterWatchingBtn;

    /// <summary>
    /// Index into _notFullStats of the stat picked for the ad upgrade; valid only after ChangeTank
    /// has rebuilt that list.
    /// </summary>
    int _actualAddState;
    System.Collections.Generic.List<Stat> _notFullStats;
    /// <summary>
    /// Green cell that blinks to mark where an ad upgrade would land; null when no stat is picked.
    /// </summary>
    Image _targetImage;
    int _fullCells;
    int _maxCells;

    /// <summary>
    /// Stat.BuyStat does the cap check, the charge and the stored increment, and the menu is
    /// rebuilt only on success. ChangeTank must run first so the sum and max read below reflect the
    /// new level rather than the stale cache.
    /// </summary>
    public void BuyStat(int statNum)
    {
        if (!_stats[statNum].BuyStat(_actualTank))
            return;
        else
        {
            ChangeTank(_actualTank);

            var statType = _stats[statNum].StatType;
            var sum = _stats[statNum].GetValueSum();
            var max = _stats[statNum].GetMaxValue();

            EventManager.Instance
                .RaiseUpgradeParam(statType.ToString(), _actualTank.ToString());            
            // The sum includes ad-granted levels, so a paid level that brings purchased plus
            // granted up to the cap also reports the stat as maxed.
            if (sum == max)
                EventManager.Instance
                    .RaiseUpgradeParamToMax(statType.ToString(), _actualTank.ToString());
        }
    }

    /// <summary>
    /// Grants one free level to the stat picked by the last ChangeTank; returns early when every
    /// stat is full, because the list is then empty.
    /// </summary>
    public void WatchStat()
    {
        if (_notFullStats.Count == 0)
            return;

        EventManager.Instance
            .RaiseWatchAdsForUpgrade(_notFullStats[_actualAddState].StatType.ToString(), _actualTank.ToString());
        _notFullStats[_actualAddState].GetStatForWatch(_actualTank);
        
        // Read from Balance rather than from the Stat, whose cached sum is reloaded only by the
        // ChangeTank call at the end.
        var nowSum = Core.Tank.Balance.GetStatSum(_actualTank, _notFullStats[_actualAddState].StatType);
        var max = _notFullStats[_actualAddState].GetMaxValue();
        if (nowSum == max)       
            EventManager.Instance
                .RaiseWatchAdsFormMaxUpgrade(_notFullStats[_actualAddState].StatType.ToString(), _actualTank.ToString());

        ChangeTank(_actualTank);
    }

    void OnEnable()
    {
        _rotations = new Transform[_tanks.Length];
        for (int i = 0; i < _rotations.Length; i++)
            _rotations[i] = _tanks[i].transform.FindChild("Podium_Rot");

        ChangeTank(_actualTank);
    }

    public void ResetStats()
    {
        // Clears every PlayerPrefs key, including the rate-us answer kept by RateUsUIController.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Only tank 2 (15000 coins) and tank 1 (25000 coins) can be bought; any other index just
    /// refreshes the menu. A failed charge opens menu 6 and leaves the tank locked.
    /// </summary>
    public void BuyTank()
    {
        if (_actualTank == 2)
        {
            if (!Wallet.Buy(15000))
            {
                MenuManager.Instance.ShowMenu(6);
            }
            else
            {
                // Ownership is stored only after the charge succeeds; ChangeTank below then hides
                // the lock and shows the start-race window.
                Core.Tank.Balance.SetIsActive(_actualTank, true);
                EventManager.Instance
                    .RaiseOnBuyTank(_actualTank.ToString());
            }
        }
        else if (_actualTank == 1)
        {                    
            if (!Wallet.Buy(25000))
            {
                MenuManager.Instance.ShowMenu(6);
            }
            else
            {
                Core.Tank.Balance.SetIsActive(_actualTank, true);
                EventManager.Instance
                    .RaiseOnBuyTank(_actualTank.ToString());
            }
        }

        ChangeTank(_actualTank);
    }
    
    /// <summary>
    /// Prices match the amounts charged in BuyTank; for other tanks the label keeps whatever it
    /// showed before.
    /// </summary>
    public void ResetTankCost()
    {
        if (_actualTank == 2)
            _tankCostText.text = 15000.ToString();
        else if (_actualTank == 1)
            _tankCostText.text = 25000.ToString();
    }

    /// <summary>
    /// Sets the ad flag, not ownership, so after ChangeTank the tank stays locked but the
    /// start-race-after-watching button appears.
    /// </summary>
    public void BuyTankForWatch()
    {
        EventManager.Instance
                .RaiseWatchAdsForTank(_actualTank.ToString());
        Core.Tank.Balance.SetIsActiveAdd(_actualTank, true);
        ChangeTank(_actualTank);        
    }

    public void ChangeTank(int num)
    {
        _actualTank = num;
        
        for (int i = 0; i < _tanks.Length; i++)
            _tanks[i].SetActive((i == num) ? true : false);
        
        _targetAngle = 125;
        
        for (int i = 0; i < _locks.Length; i++)            
            _locks[i].SetActive(!Core.Tank.Balance.GetIsActive(i));
               
        for (int i = 0; i < _stats.Length; i++)
        {
            // StartSettings must run before ResetCost, because the cost tier is chosen from the
            // _value it loads.
            _stats[i].StartSettings(_actualTank);
            _stats[i].ResetCost();
        }

        _fullCells = 0;
        _maxCells = 0;
        _notFullStats = new System.Collections.Generic.List<Stat>();
        
        for (int i = 0; i < _stats.Length; i++)
        {
            if (_stats[i].GetValueSum() < _stats[i].GetMaxValue())
                _notFullStats.Add(_stats[i]);

            _fullCells += _stats[i].GetValueSum();
            _maxCells += _stats[i].GetMaxValue();
        }
                
        // The seed mixes the day of the month, the tank index and the fill ratio in thousandths,
        // so the same tank at the same progress repeats its pick all day. Example: day 10, tank 1,
        // 3 of 12 cells gives 10 + 250 = 260; for tank 0 the day term is zero.
        System.Random random = new System.Random(System.DateTime.Now.Day * _actualTank + Mathf.RoundToInt(1000.0f * ((float)_fullCells / _maxCells)) );
        
        _targetImage = null;
        // Only owned tanks get an ad-upgrade target; otherwise _targetImage stays null and nothing
        // blinks.
        if (_notFullStats.Count > 0 && Core.Tank.Balance.GetIsActive(_actualTank))
        {
            _actualAddState = random.Next(0, _notFullStats.Count);            
            _targetImage = _notFullStats[_actualAddState].SetAdd();           
        }
        
        // Stats are read by position, so the inspector order must be control, speed, acceleration,
        // damage, health for these levels to match.
        SocketConnect_Scr.Instance.SetControlLevel(_stats[0].GetValueSum());
        SocketConnect_Scr.Instance.SetSpeedLevel(_stats[1].GetValueSum());
        SocketConnect_Scr.Instance.SetAxelLevel(_stats[2].GetValueSum());
        SocketConnect_Scr.Instance.SetDamageLevel(_stats[3].GetValueSum());
        SocketConnect_Scr.Instance.SetHealthLevel(_stats[4].GetValueSum());

        
        // Exactly one start window shows, chosen by ownership; the after-watching button depends
        // only on the ad flag.
        _startRaceWindow.SetActive(Core.Tank.Balance.GetIsActive(_actualTank));
        _startRaceForWatchWindow.SetActive(!Core.Tank.Balance.GetIsActive(_actualTank));
        _startRaceAfterWatchingBtn.SetActive(Core.Tank.Balance.GetIsActiveAdd(_actualTank));

        ResetTankCost();
    }
    
    /// <summary>
    /// Indexes _rotations every frame, so OnEnable must have filled it first.
    /// </summary>
    void Update()
    {
        // While dragging, the target is the current angle plus the horizontal mouse delta times
        // _rotationSens; after release the podium keeps easing to the last target.
        if (_isFingerDown)
            _targetAngle = _rotations[_actualTank].localEulerAngles.z + Input.GetAxis("Mouse X") * _rotationSens;

        // LerpAngle takes the short way around 360 degrees; for example, 5 * 0.02 s closes a tenth
        // of the remaining gap per frame.
        _newAngle.z = Mathf.LerpAngle(_rotations[_actualTank].localEulerAngles.z, _targetAngle, _rotationSpeed * Time.deltaTime);
        _rotations[_actualTank].localRotation = Quaternion.Euler(_newAngle);

        if (_targetImage != null)
            FadeOfGreenCell();
    }

    /// <summary>
    /// Alpha follows sin(time * 10), a cycle of about 0.63 s, swinging between -1 and 1.
    /// </summary>
    public void FadeOfGreenCell()
    {
        var color = _targetImage.color;
        color.a = Mathf.Sin(Time.time * 10.0f);
        _targetImage.color = color;
    }

    public void OnFingerDown()
    {
        _isFingerDown = true;
    }

    public void OnFingerUp()
    {
        _isFingerDown = false;
    }

    /// <summary>
    /// One upgradeable stat bar. It caches the purchased level (_value), the ad-granted level
    /// (_valueAdd) and this tank's cap, and draws them as blue, green and empty cells.
    /// StartSettings is the only method that refreshes these caches.
    /// </summary>
    [System.Serializable]
    public class Stat
    {
        [SerializeField]
        string _name;
        [SerializeField]
        StatType _type;
        [SerializeField]
        int _cost;
        [SerializeField]
        Text _costText;

        int _maxValue;
        int _value;
        int _valueAdd;
        int _valueSum;    

        [SerializeField]
        GameObject[] _cellsEmpty;

        GameObject[] _cellsBlue;
        GameObject[] _cellsGreen;

        [SerializeField]
        Button _costButton;

        public StatType StatType
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// The cap check counts purchased and ad-granted levels. A failed charge opens menu 6 and
        /// returns false; on success the stored level goes up by one, while the cache stays stale
        /// until StartSettings.
        /// </summary>
        public bool BuyStat(int tankNum)
        {
            if (_valueSum >= _maxValue)
                return false;
            else if (!Wallet.Buy(_cost))
            {
                MenuManager.Instance.ShowMenu(6);
                return false;
            }

            switch (_type)
            {
                case StatType.Control:
                    Core.Tank.Balance.SetControl(tankNum, Core.Tank.Balance.GetControl(tankNum) + 1);
                    break;
                case StatType.Speed:
                    Core.Tank.Balance.SetSpeed(tankNum, Core.Tank.Balance.GetSpeed(tankNum) + 1);                    
                    break;
                case StatType.Axeleration:
                    Core.Tank.Balance.SetAxel(tankNum, Core.Tank.Balance.GetAxel(tankNum) + 1);
                    break;
                case StatType.Damage:
                    Core.Tank.Balance.SetDamage(tankNum, Core.Tank.Balance.GetDamage(tankNum) + 1);
                    break;
                case StatType.Health:
                    Core.Tank.Balance.SetHealth(tankNum, Core.Tank.Balance.GetHealth(tankNum) + 1);
                    break;
                default:
                    Debug.Log("Something wrong :(");
                    break;
            }

            return true;
        }

        /// <summary>
        /// Cost doubles per purchased level from a per-stat base (control 500, speed 400, the
        /// others 600); control at level 3 costs 4000. Levels above 4 keep the previous cost, and
        /// the label reads MAX at the cap.
        /// </summary>
        public void ResetCost()
        {
            switch (_type)
            {
                case StatType.Control:
                    if (_value == 0)
                        _cost = 500;
                    else if (_value == 1)
                        _cost = 1000;
                    else if (_value == 2)
                        _cost = 2000;
                    else if (_value == 3)
                        _cost = 4000;
                    else if (_value == 4)
                        _cost = 8000;

                    break;
                case StatType.Speed:
                    if (_value == 0)
                        _cost = 400;
                    else if (_value == 1)
                        _cost = 800;
                    else if (_value == 2)
                        _cost = 1600;
                    else if (_value == 3)
                        _cost = 3200;
                    else if (_value == 4)
                        _cost = 6400;

                    break;
                case StatType.Axeleration:
                    if (_value == 0)
                        _cost = 600;
                    else if (_value == 1)
                        _cost = 1200;
                    else if (_value == 2)
                        _cost = 2400;
                    else if (_value == 3)
                        _cost = 4800;
                    else if (_value == 4)
                        _cost = 9600;

                    break;
                case StatType.Damage:
                    if (_value == 0)
                        _cost = 600;
                    else if (_value == 1)
                        _cost = 1200;
                    else if (_value == 2)
                        _cost = 2400;
                    else if (_value == 3)
                        _cost = 4800;
                    else if (_value == 4)
                        _cost = 9600;
                    
                    break;
                case StatType.Health:
                    if (_value == 0)
                        _cost = 600;
                    else if (_value == 1)
                        _cost = 1200;
                    else if (_value == 2)
                        _cost = 2400;
                    else if (_value == 3)
                        _cost = 4800;
                    else if (_value == 4)
                        _cost = 9600;
                    
                    break;
                default:
                    Debug.Log("Something wrong :(");
                    break;
            }

            if (_valueSum < _maxValue)
                _costText.text = _cost.ToString();
            else
                _costText.text = "MAX";
        }


        /// <summary>
        /// Adds one ad-granted level for tankNum if the cached sum is still under the cap; the
        /// cache itself is not updated here.
        /// </summary>
        public void GetStatForWatch(int tankNum)
        {
            switch (_type)
            {
                case StatType.Control:
                    if(_valueSum < _maxValue)
                        Core.Tank.Balance.SetControlAdd(tankNum, Core.Tank.Balance.GetControlAdd(tankNum) + 1);
                    break;
                case StatType.Speed:
                    if (_valueSum < _maxValue)
                        Core.Tank.Balance.SetSpeedAdd(tankNum, Core.Tank.Balance.GetSpeedAdd(tankNum) + 1);
                    break;
                case StatType.Axeleration:
                    if (_valueSum < _maxValue)
                        Core.Tank.Balance.SetAxelAdd(tankNum, Core.Tank.Balance.GetAxelAdd(tankNum) + 1);
                    break;
                case StatType.Damage:
                    if (_valueSum < _maxValue)
                        Core.Tank.Balance.SetDamageAdd(tankNum, Core.Tank.Balance.GetDamageAdd(tankNum) + 1);
                    break;
                case StatType.Health:
                    if (_valueSum < _maxValue)
                        Core.Tank.Balance.SetHealthAdd(tankNum, Core.Tank.Balance.GetHealthAdd(tankNum) + 1);
                    break;
                default:
                    Debug.Log("Something wrong :(");
                    break;
            }
        }

        /// <summary>
        /// Loads purchased and ad levels from Balance and sets the cap from a per-tank table: tanks
        /// 0 and 2 have their own caps, and every other index takes the last branch. It then
        /// redraws the cells.
        /// </summary>
        public void StartSettings(int tankNum)
        {
            switch (_type)
            {
                case StatType.Control:
                    _value = Core.Tank.Balance.GetControl(tankNum);
                    _valueAdd = Core.Tank.Balance.GetControlAdd(tankNum);
                    if (tankNum == 0)
                        _maxValue = 2;
                    else if (tankNum == 2)
                        _maxValue = 2;
                    else
                        _maxValue = 3;
                    break;
                case StatType.Speed:
                    _value = Core.Tank.Balance.GetSpeed(tankNum);
                    _valueAdd = Core.Tank.Balance.GetSpeedAdd(tankNum);
                    if (tankNum == 0)
                        _maxValue = 3;
                    else if (tankNum == 2)
                        _maxValue = 1;
                    else
                        _maxValue = 3;
                    break;
                case StatType.Axeleration:
                    _value = Core.Tank.Balance.GetAxel(tankNum);
                    _valueAdd = Core.Tank.Balance.GetAxelAdd(tankNum);
                    if (tankNum == 0)
                        _maxValue = 2;
                    else if (tankNum == 2)
                        _maxValue = 2;
                    else
                        _maxValue = 3;
                    break;
                case StatType.Damage:
                    _value = Core.Tank.Balance.GetDamage(tankNum);
                    _valueAdd = Core.Tank.Balance.GetDamageAdd(tankNum);
                    if (tankNum == 0)
                        _maxValue = 2;
                    else if (tankNum == 2)
                        _maxValue = 2;
                    else
                        _maxValue = 4;
                    break;
                case StatType.Health:
                    _value = Core.Tank.Balance.GetHealth(tankNum);
                    _valueAdd = Core.Tank.Balance.GetHealthAdd(tankNum);
                    if (tankNum == 0)
                        _maxValue = 1;
                    else if (tankNum == 2)
                        _maxValue = 3;
                    else
                        _maxValue = 2;
                    break;
                default:
                    _value = 0;
                    _valueAdd = 0;
                    _maxValue = 0;
                    break;
            }

            _valueSum = _value + _valueAdd;
            // Cell i is blue when i <= _value, green when _value < i <= _valueSum, and framed only
            // when i <= _maxValue. Example: _value 1, _valueAdd 1 and cap 3 give cells 0 and 1
            // blue, 2 green, 3 empty, and 4 and up hidden.
            _cellsBlue = new GameObject[_cellsEmpty.Length];
            _cellsGreen = new GameObject[_cellsEmpty.Length];
            for (int i = 0; i < _cellsEmpty.Length; i++)
            {

                _cellsBlue[i] = _cellsEmpty[i].transform.FindChild("Cell_Blue").gameObject;
                _cellsBlue[i].SetActive(_value >= i);

                _cellsGreen[i] = _cellsEmpty[i].transform.FindChild("Cell_Green").gameObject;
                // Restores full alpha, since FadeOfGreenCell may have left a blinking cell partly
                // transparent.
                _cellsGreen[i].GetComponent<Image>().color = Color.white;
                _cellsGreen[i].SetActive(_value < i && !(_valueSum < i));
                
                _cellsEmpty[i].SetActive(_maxValue >= i);
            }

            _costButton.interactable = Core.Tank.Balance.GetIsActive(tankNum);
        }

        /// <summary>
        /// Shows the green cell one past the current sum, marking the next ad level, and returns
        /// its Image for blinking.
        /// </summary>
        public Image SetAdd()
        {
            _cellsGreen[_valueSum + 1].SetActive(true);
            return _cellsGreen[_valueSum + 1].GetComponent<Image>();
        }
        
        public int GetValueSum()
        {
            return _value + _valueAdd;
        }

        public int GetMaxValue()
        {
            return _maxValue;
        }
    }
}
