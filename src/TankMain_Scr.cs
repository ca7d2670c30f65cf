/*
 * Drives one race tank, which is either simulated locally (the player's input, or a bot with
 * random stats) or mirrored from network snapshots when _isMove is false. Callers set the roles
 * first through SetPlayer, SetMove and SetOnline, then call SetNewTankMain. That call copies
 * _maxHealth into _health, caches components, configures the mover, shooting and camera helpers,
 * and for locally moved tanks starts a coroutine that sends state periodically. Update only
 * collects input into flags. FixedUpdate consumes those flags, handles death and the HUD, applies
 * received snapshots, and runs a start countdown that gates movement, power-ups and shooting.
 * Network state travels as shorts scaled by ACCURACY_VALUE and is packed in MasterObjectSettings
 * and unpacked in Receiving.
 */
using System.Collections;
using Core.Tank;
using UnityEngine;

// Класс-родитель для танков. Содержит 4 типа функций для них:
// -Настройки
// -Перемещения
// -Ввод данных IsAI / IsOnline
// -Основные команды
public class TankMain_Scr : MonoBehaviour, IDamageable
{
    #region Variables

    //-Вещественная переменная точности для преобразования чисел в short: Final = short(Num * 10)
    //-Вещественная переменная интерполяции для синхронизации позиции танка при онлайн-игре.
    protected const float ACCURACY_VALUE = 10f, TIME_FOR_SEND = 0.05f,
    		              INTERPOLATE_VALUE = 5f, TIME_SINCE_START = 3f,
                          TIME_SINCE_START_SHOOTING = 2f;

    //-Префаб разрушения танка.
    //-Бул флаг (является ли данный объект игроком или ботом).
    //-Бул флаг (должен ли данный управляться/двигаться).
    //-Бул флаг (выиграл ли данный объект).
    //-Бул флаг (умер ли данный объект).
    //-Бул флаг (Является ли данный объект для онлайн-игры/синхронизации).
    //-Бул флаг (Есть ли активная усиление у данного объекта)/
    //-Бул флаг (Стреляет ли объект (Является ли активное нажатие кнопки стрельбы))
    //-Бул флаг (Прыгает ли объект (Является ли активное нажатие кнопки возвращения к месту спавна))
    //-Цифра номера противника данного объекта.
    //-Цифра номера типа усиления.
    [Header("Audio")]
    [SerializeField] protected AudioClip _audioShoot;
    /// <summary>
    /// Tank class index passed to the mover, shooting and camera helpers and sent over the network
    /// as the snapshot Type.
    /// </summary>
    [SerializeField] protected byte _classOfTank;
    [SerializeField] protected GameObject _destroyedPref;
    /// <summary>
    /// _isMove marks a tank simulated on this machine; when it is false FixedUpdate drives the tank
    /// from received snapshots instead. _isDie and _isGhost are only copied into and out of
    /// snapshots here.
    /// </summary>
    protected bool _isPlayer, _isMove, _isWin, _isDie, _isGhost, _isOnline, _isPowerUp, _isShoot, _isJump;
    protected readonly Shooting _shooting = new Shooting();
    protected readonly Mover _mover = new Mover();
    protected readonly CameraClass _cameraClass = new CameraClass();
    /// <summary>
    /// _opponentNum is this tank's slot, used for socket receive/send and HUD placing;
    /// _classOfPowerUp is the byte form of _powerUpsEnum.
    /// </summary>
    [SerializeField] protected byte _opponentNum, _classOfPowerUp;

    /// <summary>
    /// Multiplies device tilt before InputGyro clamps it to [-1, 1].
    /// </summary>
    protected float _gyroAmplifier = 1f;

    //-Вещественная переменная жизни.
    //-Вещественная переменная максимальной жизни.
    protected float _health, _maxHealth, _damage;

    //-Трансформ точки возрождения.
    //-Цифра номера последней проверочной точки данного объекта.
    private Transform _returnDotTrans;
    /// <summary>
    /// Id of the checkpoint this tank must hit next; it starts at 0, so the first counted
    /// checkpoint must report id 0.
    /// </summary>
    private int _nextCheckPoint;
    //-Цифра номера проверочных точек данного объекта.
    protected int _collideCheckPoints;

    //-Нетрансформированная переменная для цели.
    protected Transform _targetTrans, _selfTrans;

    //-Ридбоди объекта.
    protected Rigidbody _selfRB;
    protected AudioSource _audioSource;

    //-Вектор2:на перемещение.
    protected Vector2 _moveVector;
    /// <summary>
    /// Chosen by SetInput and invoked each frame by HandleInput; it stays null until SetInput runs,
    /// and then no input is read.
    /// </summary>
    protected System.Action _inputStrategy;

    //-Мастер байт объект.
    private MasterObject _masterObject;
    //-Enum Функция активации усиления.
    //-Enum Функция уничтожения объекта.
    //-Enum Функция отправки байт объекта.
    private System.Collections.IEnumerator _powerUpFalser, _destroyEnum, _sendingEnum;
    //-Далай тайма - временная переменная между ВФИКС
    //-Буфер Вектор - временный вектор3
    private float _deltaTime;
    /// <summary>
    /// Reusable scratch vector for unpacking snapshot fields in Receiving.
    /// </summary>
    private Vector3 _bufferVector;
    //-Статистика для данного игрока
    private StatsOnTank _statsOnTank;
    #endregion
    /// <summary>
    /// Counts down from TIME_SINCE_START to 0 for the start countdown, then on to
    /// -TIME_SINCE_START_SHOOTING, after which shooting is enabled.
    /// </summary>
    protected float _inGameTimer;
    [Header("Power Ups")]
    [SerializeField]
    private PowerUps _powerUpsEnum;
    [SerializeField] private SpeedPU _speedPU;
    [SerializeField] private JumpPU _jumpPU;
    [SerializeField] private BombPU _bombPU;
    [SerializeField] private ShieldPU _shieldPU;

    /// <summary>
    /// Matches the subscription made in SetPlayer so a disabled player tank stops reacting to
    /// input-setting changes.
    /// </summary>
    private void OnDisable()
    {
        if(_isPlayer)
            Settings.Input.OnValueChanged -= SetInput;
    }

    #region Set and Start Functions
    /// <summary>
    /// Must run after SetPlayer/SetMove: with _maxHealth still 0, _health becomes 0 and the first
    /// FixedUpdate starts the death sequence.
    /// </summary>
    public void SetNewTankMain()
    {
        _audioSource = GetComponent<AudioSource>();
        _health = _maxHealth;
        _selfTrans = transform;
        _selfRB = GetComponent<Rigidbody>();

        // Aiming point handed to Shooting.Guidance each step and sent in every snapshot.
        _targetTrans = _selfTrans.FindChild("Target");

        _mover.StartSettings(_selfTrans, _selfRB, _classOfTank);
        _shooting.StartSettings(_selfTrans, this, _classOfTank);

        if (_isPlayer)
        {
            // Only the player's tank owns the main camera, starts the HUD countdown, hides the
            // track loader's waiting text and binds input.
            _cameraClass.StartSettings(transform, GameObject.FindGameObjectWithTag(
                "MainCamera").transform, _classOfTank);
            MenuManager.Instance.SetStartingSettings(TIME_SINCE_START);
            TrackLoader.Instance.SetSearchingText(false);
            SetInput();
            Debug.Log("Player");
        }

        // Only locally moved tanks broadcast; mirrored tanks get their state from Receiving. The
        // coroutine stops at once unless _isOnline was already set.
        if (_isMove)
        {
            //-Коллекция байт, которая будет отправляться для мастера.
            _masterObject = new MasterObject();
            // Stopping any earlier run keeps a repeated call from leaving two send loops running.
            if (_sendingEnum != null) StopCoroutine(_sendingEnum);
            _sendingEnum = SendingEnum();
            StartCoroutine(_sendingEnum);
        }
        //-Текущий тайм.
        //-Константное значение останавливающего текущего тайма.

        _inGameTimer = TIME_SINCE_START;
    }

    #endregion
    #region Fixed Update Functions
    /// <summary>
    /// Input is read per frame because button-down events last one frame; the flags it sets are
    /// consumed later in FixedUpdate.
    /// </summary>
    private void Update()
    {
        if (!_isWin && _isPlayer) HandleInput();
    }

    private void FixedUpdate()
    {
    	// A winning tank freezes: no aiming, damage check, movement or network apply.
    	if(_isWin) return;
    	_deltaTime = Time.fixedDeltaTime;

        _shooting.Guidance(_targetTrans, _deltaTime);
    	// Health at or below zero sends a last snapshot and starts DestroyEnum; its null check
    	// means repeated calls on later steps do nothing while it runs.
    	if (_health <= 0) { SendBytes(); Destroy(TIME_SINCE_START); }

    	if(_isPlayer)
        {
    		_cameraClass.CameraPur(_deltaTime);
            MenuManager.Instance.SetTimeRace(Time.fixedDeltaTime);
            MenuManager.Instance.SetRoundNum(_collideCheckPoints);
            MenuManager.Instance.GetPlace(_opponentNum);
        }

    	// A queued jump respawns a local tank once and is cleared; mirrored tanks instead move
    	// toward the latest snapshot by a Lerp factor of step × 5, e.g. 0.02 s × 5 = 10% of the
    	// gap per step.
    	if (_isMove)
        {
            if (_isJump) { _isJump = false; ReturnToStart(); }
        }
    	else Receiving(SocketConnect_Scr.Instance.Receiving(_opponentNum), _deltaTime * INTERPOLATE_VALUE);

        // Countdown phase: the tank cannot move, shoot or use power-ups until the timer reaches 0.
        if (_inGameTimer > 0f)
        {
            _inGameTimer -= Time.fixedDeltaTime;
            MenuManager.Instance.StartTime(_inGameTimer);
        }
        else
        {
            MenuManager.Instance.SetStartTimer(false);
            // After the countdown the timer keeps falling for 2 more seconds; only below -2 does a
            // held _isShoot fire on every physics step.
            if (_inGameTimer > -TIME_SINCE_START_SHOOTING)
                _inGameTimer -= Time.fixedDeltaTime;
            else
            {
                if (_isShoot)
                    _shooting.Shoot(_damage);
            }

            // Runs every step while _isPowerUp is set, but ActivatePowerUp applies the effect only
            // when no PowerUpFalser is pending.
            if (_isPowerUp) ActivatePowerUp();
            _mover.Move(_moveVector, _isMove, _deltaTime);
        }
    }
    #endregion
    #region PowerUp
    /// <summary>
    /// Applies the current power-up at most once per activation; while PowerUpFalser is pending,
    /// further calls return without effect. PowerUps.None and any unlisted value apply nothing but
    /// still start the one-second reset.
    /// </summary>
    public void ActivatePowerUp()
    {
        if (_powerUpFalser == null)
        {
            switch (_powerUpsEnum)
            {
                case PowerUps.Speed: _speedPU.SpeedBonusOn(this); break;
                case PowerUps.Jump: _jumpPU.Jump(_selfRB); break;
                case PowerUps.Bomb: _bombPU.Plant(); break;
                case PowerUps.Shield: _shieldPU.SetShield(this); break;
                default: break;
            }

            // Clears the HUD power-up slot for the player.
            if (_isPlayer)MenuManager.Instance.SetNewPowerUp(0);
            _powerUpFalser = PowerUpFalser();
            StartCoroutine(_powerUpFalser);
        }
    }

    /// <summary>
    /// After one second clears the activation flag, frees the guard and resets the type to None, so
    /// a new power-up must be assigned before the next use.
    /// </summary>
    private IEnumerator PowerUpFalser()
    {
        yield return new WaitForSeconds(1f);
        _isPowerUp = false;
        _powerUpFalser = null;
        // The byte cast selects the SetPowerUp(byte) overload, which also resets _powerUpsEnum.
        SetPowerUp((byte)PowerUps.None);
    }
    #endregion

    #region Gets and Sets Functions.

    public void SetOpponentNum(byte num) { _opponentNum = num; }
    public byte GetOpponentNum() { return _opponentNum; }

    public void PlayAudio(AudioClip clip)
    {
        _audioSource.clip = clip;
        _audioSource.Play();
    }

    //-"Фактически" присваивается звук выстрела через метод стрельбы танка.
    public void PlayAudioShot() { _audioSource.PlayOneShot(_audioShoot); }

    /// <summary>
    /// Negative damage heals. Health is capped at _maxHealth but has no lower bound; a value at or
    /// below zero is treated as death by FixedUpdate.
    /// </summary>
    public void Damage(float damageTaken)
    {
        _health -= damageTaken;
        if (_health > _maxHealth) _health = _maxHealth;
        // The HUD bar's x scale is the health fraction, e.g. 40/100 gives 0.4.
        if (_isPlayer) MenuManager.Instance.SetHealthBarScale(new Vector3(_health / _maxHealth, 1f, 1f));
    }

    /// <summary>
    /// Starts the death sequence only if none is running; the null guard makes repeated calls
    /// within lifeTime do nothing.
    /// </summary>
    public void Destroy(float lifeTime)
    {
        if (_destroyEnum == null)
        {
            _destroyEnum = DestroyEnum(lifeTime);
            StartCoroutine(_destroyEnum);
        }
    }

    /// <summary>
    /// The two-argument Destroy inside resolves to Unity's Object.Destroy, because this class's
    /// Destroy takes one argument.
    /// </summary>
    private IEnumerator DestroyEnum(float lifeTime)
    {
        Destroy(Instantiate(_destroyedPref, _selfTrans.position, _selfTrans.rotation), lifeTime);
        // Adds _maxHealth and then caps it: health -5 with max 100 becomes 95, and health 0
        // becomes 100.
        Damage(-_maxHealth);
        if(_isMove) ReturnToStart();
        // _destroyEnum stays set for lifeTime seconds, so another death in that window starts no
        // new sequence.
        yield return new WaitForSeconds(lifeTime);
        _destroyEnum = null;
    }

    //-Присваивает трансформу точки возрождения.
    public void SetReturnDot(Transform returnDotTrans) { _returnDotTrans = returnDotTrans; }

    //-При вызове, ставит танку последний трансформ.
    //-Удаляет движения всего что можно удалить.
    public void ReturnToStart()
    {
        // Requires SetReturnDot to have been called; rotation is restored as well as position so
        // the tank faces along the track again.
        _selfTrans.position = _returnDotTrans.position;
        _selfTrans.rotation = _returnDotTrans.rotation;
        // Zeroing both velocities stops the rigidbody carrying momentum from before the teleport.
        _selfRB.velocity = Vector3.zero;
        _selfRB.angularVelocity = Vector3.zero;
    }

    //-Присваивает бул переменную и для игрока подписывается 
    //на смену ввода и задаёт характеристики танка.
    public void SetPlayer(bool isPlayer)
    {
        // Stats come from the server's upgrade levels and overwrite the mover, health and damage
        // settings.
        _isPlayer = isPlayer;
        if(_isPlayer)
        {
            // Input is re-chosen whenever the input setting changes; OnDisable removes this
            // handler.
            Settings.Input.OnValueChanged += SetInput;

            _statsOnTank.SetStats(SocketConnect_Scr.Instance.GetControlLevel(),
            		              SocketConnect_Scr.Instance.GetSpeedLevel(),
            					  SocketConnect_Scr.Instance.GetAxelLevel(),
            					  SocketConnect_Scr.Instance.GetDamageLevel(),
            					  SocketConnect_Scr.Instance.GetHealthLevel());
            _mover.SetStats(_statsOnTank.MaxRotSpeed, _statsOnTank.MaxMoveSpeed,
                _statsOnTank.MaxMovePower, _statsOnTank.MaxRotPower);
            _maxHealth = _statsOnTank.Health;
            _health = _maxHealth;
            _damage = _statsOnTank.Damage;
        }
    }

    //-Присваивает бул переменную 
    //и включает в себя ИИ Ноль.
    public void SetMove(bool isMove)
    {
        _isMove = isMove;
        // Bots are tanks that are moved locally but are not the player; the check reads _isPlayer
        // as it is at call time. Random.Range with int bounds gives levels 0 to 3 for each stat.
        if (!_isPlayer && _isMove)
        {
            _statsOnTank.SetStats(Random.Range(0, 4), Random.Range(0, 4),
            		              Random.Range(0, 4), Random.Range(0, 4),
            					  Random.Range(0, 4));
            _mover.SetStats(_statsOnTank.MaxRotSpeed, _statsOnTank.MaxMoveSpeed,
                _statsOnTank.MaxMovePower, _statsOnTank.MaxRotPower);
            _maxHealth = _statsOnTank.Health;
            _health = _maxHealth;
            _damage = _statsOnTank.Damage;
        }
    }

    //-Присваивает бул переменную 
    public void SetWin(bool isWin) { _isWin = isWin; }

    //-Возвращает вещественную переменную.
    //-Присваивает вещественную переменную X::Axis
    public float GetHealth() { return _health; }
    /// <summary>
    /// Both input methods pass y = 1, so local tanks always throttle forward and only steer.
    /// </summary>
    public void SetMoveVector(float inputX, float inputY)
    {
        _moveVector.x = inputX;
        _moveVector.y = inputY;
    }

    //-Возвращает ригидбоди.
    //-Возвращает бул переменную 
    public Rigidbody GetRigidbody() { return _selfRB; }
    public bool GetMove() { return _isMove; }
    public bool GetPlayer() { return _isPlayer; }
    public bool GetWin() { return _isWin; }

    public void SetShoot(bool isShoot) { _isShoot = isShoot; }
    public void SetPowerUp(bool isPowerUp) { _isPowerUp = isPowerUp; }
    public void SetOnline(bool isOnline) { _isOnline = isOnline; }
    /// <summary>
    /// Maps the byte onto the PowerUps enum; Receiving calls it so a mirrored tank uses the remote
    /// power-up type.
    /// </summary>
    public void SetPowerUp(byte powerUpNum)
    {
        _classOfPowerUp = powerUpNum;
        _powerUpsEnum = (PowerUps)_classOfPowerUp;
    }

    public int GetCheckPoints() { return _collideCheckPoints; }
    #endregion

    /// <summary>
    /// Forwards a speed change to the mover.
    /// </summary>
    public void AddMove(float speedMoveMaxAdd, float speedMoveAdd)
    {
         _mover.AddMove(speedMoveMaxAdd, speedMoveAdd);
    }

    //-Добавляет значение чекпоинта данному объекту и создаёт 
    //новую проверочную точку для нового чекпоинта
    public void AddCheckPoint(int actCheckPoint, int nextCheckPoint)
    {
        // Only the expected checkpoint counts, so repeated or out-of-order triggers are ignored.
        // For example, with _nextCheckPoint 0, hitting 0 with next 1 raises the count to 1 and
        // then expects 1. The level time is reported for HUD placing.
        if (_nextCheckPoint == actCheckPoint)
        {
            _collideCheckPoints += 1;
            _nextCheckPoint = nextCheckPoint;
            MenuManager.Instance.SetPlace(_opponentNum, _collideCheckPoints, Time.timeSinceLevelLoad);
        }
    }

    #region Byte Functions (somebody can delete)
    ///-Отправление байт
    private IEnumerator SendingEnum()
    {
        //-Метод ожидания времени.
        var waitTime = new WaitForSeconds(TIME_FOR_SEND);
        // Sends a snapshot every 0.05 s (20 per second) and ends for good once _isOnline is false;
        // only SetNewTankMain starts it again.
        while (_isOnline)
        {
            SendBytes();
            yield return waitTime;
        }
    }

    //-Функция отправки.
    public void SendBytes()
    {
    	// Besides the timer loop, it is called at once on fire or power-up presses and on death,
    	// so remote machines see these without waiting for the next tick.
    	if(!_isOnline || !_isMove) return;
        //-Метод настроек байт.
        MasterObjectSettings();
        //-Метод отправки байт для данного объекта.
        SocketConnect_Scr.Instance.SendingBytes(_masterObject, _opponentNum);
    }


    //-Настройка мастер байта. 
    //-Присваивается все значения поряду.
    private void MasterObjectSettings()
    {
        if (!_isOnline) return;
    	// Each float below is multiplied by 10 and rounded, keeping one decimal: e.g. x = 12.34
    	// gives 123, which decodes to 12.3. After scaling, a short holds values within ±3276.7.
    	_masterObject.Type = _classOfTank;

        _masterObject.IsShoot = _isShoot;

    	//Pos
    	_masterObject.PositionX = (short)Mathf.RoundToInt(_selfRB.position.x * ACCURACY_VALUE);
    	_masterObject.PositionY = (short)Mathf.RoundToInt(_selfRB.position.y * ACCURACY_VALUE);
    	_masterObject.PositionZ = (short)Mathf.RoundToInt(_selfRB.position.z * ACCURACY_VALUE);

    	//Rot
    	_masterObject.RotationX = (short)Mathf.RoundToInt(_selfRB.rotation.eulerAngles.x * ACCURACY_VALUE);
    	// Euler angles lie in 0–360, so the scaled values stay within 0–3600.
    	_masterObject.RotationY = (short)Mathf.RoundToInt(_selfRB.rotation.eulerAngles.y * ACCURACY_VALUE);
    	_masterObject.RotationZ = (short)Mathf.RoundToInt(_selfRB.rotation.eulerAngles.z * ACCURACY_VALUE);

    	//Vel
    	_masterObject.VelocityX = (short)Mathf.RoundToInt(_selfRB.velocity.x * ACCURACY_VALUE);
    	_masterObject.VelocityY = (short)Mathf.RoundToInt(_selfRB.velocity.y * ACCURACY_VALUE);
    	_masterObject.VelocityZ = (short)Mathf.RoundToInt(_selfRB.velocity.z * ACCURACY_VALUE);

    	//AngVel
    	_masterObject.AngularVelocityX = (short)Mathf.RoundToInt(_selfRB.angularVelocity.x * ACCURACY_VALUE);
    	_masterObject.AngularVelocityY = (short)Mathf.RoundToInt(_selfRB.angularVelocity.y * ACCURACY_VALUE);
    	_masterObject.AngularVelocityZ = (short)Mathf.RoundToInt(_selfRB.angularVelocity.z * ACCURACY_VALUE);

    	//Target
        _masterObject.TargetPositionX = (short)Mathf.RoundToInt(_targetTrans.position.x * ACCURACY_VALUE);
        _masterObject.TargetPositionY = (short)Mathf.RoundToInt(_targetTrans.position.y * ACCURACY_VALUE);
        _masterObject.TargetPositionZ = (short)Mathf.RoundToInt(_targetTrans.position.z * ACCURACY_VALUE);

        //Input
        _masterObject.InputAxisX = (short)Mathf.RoundToInt(_moveVector.x * ACCURACY_VALUE);
        // Stick axes in [-1, 1] travel as -10 to 10.
        _masterObject.InputAxisY = (short)Mathf.RoundToInt(_moveVector.y * ACCURACY_VALUE);

        //Other
        _masterObject.IsDie = _isDie;
        _masterObject.IsGhost = _isGhost;
        _masterObject.PowerUpType = _classOfPowerUp;
        _masterObject.IsPowerUp = _isPowerUp;

        // Health values use the same ×10 scaling; Receiving reads back MaxHealt and Damage.
        _masterObject.MaxHealt = (short)Mathf.RoundToInt(_maxHealth * ACCURACY_VALUE);
        _masterObject.Damage = (short)Mathf.RoundToInt(_damage * ACCURACY_VALUE);
        _masterObject.Health = (short)Mathf.RoundToInt(_health * ACCURACY_VALUE);
    }

    //-Метод, через который собралась вся информация
    protected void Receiving(MasterObject masterObject, float deltaTime)
    {
        // Position and rotation are eased toward the snapshot, while velocity, angular velocity,
        // target and input are set outright.
        if(!_isOnline) return;
        //IsShoot
        _isShoot = masterObject.IsShoot;
    	
    	//Pos
    	_bufferVector = new Vector3(
    		masterObject.PositionX, masterObject.PositionY, masterObject.PositionZ);
    	// E.g. a received 123 becomes 12.3 before the Lerp.
    	_bufferVector /= ACCURACY_VALUE;
    	_selfRB.position = Vector3.Lerp(_selfRB.position, _bufferVector,
    		deltaTime);

    	//Rot
		_bufferVector = new Vector3(
    		masterObject.RotationX, masterObject.RotationY, masterObject.RotationZ);
    	_bufferVector /= ACCURACY_VALUE;
    	// Rotation eases by the same factor as position, from the decoded Euler angles.
    	_selfRB.rotation = Quaternion.Lerp(_selfRB.rotation, 
    		Quaternion.Euler(_bufferVector), deltaTime);

    	//Vel
		_bufferVector = new Vector3(
    		masterObject.VelocityX, masterObject.VelocityY, masterObject.VelocityZ);
    	// Velocity is set directly so the physics step extrapolates between snapshots.
    	_selfRB.velocity = _bufferVector / ACCURACY_VALUE;

    	//AngVel
		_bufferVector = new Vector3(
    		masterObject.AngularVelocityX, masterObject.AngularVelocityY,
    																masterObject.AngularVelocityZ);
    	_selfRB.angularVelocity = _bufferVector / ACCURACY_VALUE;

    	//TarPos
		_bufferVector = new Vector3(
    		masterObject.TargetPositionX, masterObject.TargetPositionY,
    														masterObject.TargetPositionZ);
        // The aiming target snaps, so Guidance aims at the remote tank's target.
        _targetTrans.position = _bufferVector / ACCURACY_VALUE;

        //Input
        _moveVector = new Vector2(masterObject.InputAxisX, masterObject.InputAxisY) / ACCURACY_VALUE;

        _isDie = masterObject.IsDie;
        _isGhost = masterObject.IsGhost;
        _isPowerUp = masterObject.IsPowerUp;
        _classOfPowerUp = masterObject.PowerUpType;

        // Keeps _powerUpsEnum in step with the received type so ActivatePowerUp applies the remote
        // effect.
        SetPowerUp(_classOfPowerUp);

        _maxHealth = masterObject.MaxHealt / ACCURACY_VALUE;
        _damage = masterObject.Damage / ACCURACY_VALUE;
    }
    #endregion

    #region Input System
    /// <summary>
    /// Nothing happens until SetInput has chosen a strategy.
    /// </summary>
    protected void HandleInput()
    {
        if (_inputStrategy != null)
            _inputStrategy();
    }

    /// <summary>
    /// Steering is the sum of the keyboard axis and the on-screen axis.
    /// </summary>
    protected void InputButtons()
    {
        SetMoveVector(Input.GetAxis("Horizontal") +
                      UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"),
                      1f);
        // The non-short-circuit | evaluates both sources every frame.
        if (Input.GetButtonDown("Fire") |
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Fire"))
        {
            // A local press is sent at once so remote copies start shooting without waiting for
            // the next tick.
            _isShoot = true;
            if (_isMove)
                SendBytes();
        }
        if (Input.GetButtonDown("PowerUp") |
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("PowerUp"))
        {
            _isPowerUp = true;
            if (_isMove)
                SendBytes();
        }
        // |= keeps a press queued until FixedUpdate consumes it, even if several frames pass
        // before the next physics step.
        _isJump |= Input.GetButtonDown("Jump") |
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Jump");
    }

    /// <summary>
    /// Steers by device tilt: acceleration.x times _gyroAmplifier, clamped, so 0.6 stays 0.6 and
    /// 1.4 becomes 1. Only the on-screen buttons are read here.
    /// </summary>
    protected void InputGyro()
    {
        SetMoveVector(Mathf.Clamp(Input.acceleration.x * _gyroAmplifier, -1f, 1f), 1f);
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Fire"))
        {
            _isShoot = true;
            if (_isMove)
                SendBytes();
        }
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("PowerUp"))
        {
            _isPowerUp = true;
            if (_isMove)
                SendBytes();
        }
        _isJump |= UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("Jump");
    }

    /// <summary>
    /// Input types not listed leave the previous strategy in place; the HUD control layout switches
    /// in any case.
    /// </summary>
    protected void SetInput()
    {
        var inputType = Settings.Input.CurrentInput;
        switch (inputType)
        {
            case InputSettings.InputType.Buttons: _inputStrategy = InputButtons; break;
            case InputSettings.InputType.Gyro: _inputStrategy = InputGyro; break;
        }

        MenuManager.Instance.ChangeControlGUI(inputType);
    }
    #endregion
}
