/*
 * Singleton that sets up races and links the client to a TCP game server. Offline,
 * StartGameOffline spawns the player and three bots locally. Online, StartGame connects and
 * registers; the server replies with an account ID, then a room, player ID and track, after which
 * the track loads and the player tank spawns. Incoming bytes are split at newlines into commands,
 * decrypted and handled, and work on Unity objects is dispatched to the main thread because
 * receive callbacks run on thread-pool threads. Tanks are kept by byte ID in three dictionaries
 * rebuilt for each race, and a failure counter ends the game once it passes its maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Core;
using Core.Tank;
using UnityEngine;
using GALMEZA.Services.Analytics;
using Random = UnityEngine.Random;

public class SocketConnect_Scr : SingletonMonoBehaviour<SocketConnect_Scr>
{
    public const string IP = "203.0.113.10";
    public const int PORT = 8090;
    [SerializeField] private string _serverAddress = IP;

    /// <summary>
    /// SearchProblem ends the game only when _failNum is above this; from zero, one
    /// AddFail(GetMaxFail()) gives 500 and does not end it, a second gives 1000 and does.
    /// </summary>
    private const int _failNumMax = 500;
    [SerializeField] private long _accountID;
    [SerializeField] private string _deviceID = "SomethingNameOfDevice";
    [SerializeField] private long _roomID;
    /// <summary>
    /// Tank IDs are compared by tens digit (ID / 10) to decide between local bots and remote tanks,
    /// and by ones digit (ID % 10) to pick start dots and return spots.
    /// </summary>
    [SerializeField] public byte _playerID;
    /// <summary>
    /// One-based track number, computed from the room reply in GetBytes.
    /// </summary>
    [SerializeField] public int _trassaNum;
    [SerializeField] private GameObject _warningText;
    private float _ping;
    private int _failNum;
    
    /// <summary>
    /// Shared target of every BeginReceive; ReceiveData copies the received part out before
    /// starting the next receive.
    /// </summary>
    private byte[] _recieveBuffer = new byte[8142];
    private Socket _clientSocket;

    /// <summary>
    /// Holds the bytes of a command whose newline has not arrived yet. _startPos is its fill
    /// length, _concatBufferUsed marks it as holding data, and _concatDiscard makes the next
    /// newline drop a command that outgrew the buffer.
    /// </summary>
    private byte[] _concatBuffer = new byte[8142];
    private int _startPos;
    private bool _concatBufferUsed;
    private bool _concatDiscard;

    /// <summary>
    /// All three are keyed by the same tank ID; CreatingTank adds to all three and CreateOpponent
    /// removes from all three, keeping them in step.
    /// </summary>
    private Dictionary<byte, GameObject> _tanksDict;
    private Dictionary<byte, TankMain_Scr> _scriptsDict;
    private Dictionary<byte, MasterObject> _masterObjectsDict;
    /// <summary>
    /// Scratch out-parameter for TryGetValue; CreateOpponent relies on it still holding the found
    /// old tank when it destroys it.
    /// </summary>
    private GameObject _gettedGO;
    
    
    [SerializeField] private int _tankType;
    /// <summary>
    /// Indexed by tank type; random types come from Random.Range(0, 3), so at least three prefabs
    /// must be assigned.
    /// </summary>
    [SerializeField] private GameObject[] _tankPrefs;
    

    [SerializeField] private int _controlLevel;
    [SerializeField] private int _speedLevel;
    [SerializeField] private int _axelLevel;
    [SerializeField] private int _damageLevel;
    [SerializeField] private int _healthLevel;
    
    
    public int GetMaxFail()
    {
        return _failNumMax;
    }

    public void AddFail(int num)
    {
        _failNum += num;
    }

    public void SearchProblem()
    {
        if (_failNum > _failNumMax)
        {
            // EndGame destroys GameObjects and switches menus, so it goes through the main-thread
            // dispatcher.
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                EndGame();
                MenuManager.Instance.ShowMenu(13);
            });
            
        }
    }
    
    
    public void ClearWatch()
    {
        Balance.CleadAds(0);
        Balance.CleadAds(1);
        Balance.CleadAds(2);
    }

    public void SetControlLevel(int level)
    {
        _controlLevel = level;
    }

    public int GetControlLevel()
    {
        return _controlLevel;
    }

    public void SetSpeedLevel(int level)
    {
        _speedLevel = level;
    }

    public int GetSpeedLevel()
    {
        return _speedLevel;
    }

    public void SetAxelLevel(int level)
    {
        _axelLevel = level;
    }

    public int GetAxelLevel()
    {
        return _axelLevel;
    }

    public void SetDamageLevel(int level)
    {
        _damageLevel = level;
    }

    public int GetDamageLevel()
    {
        return _damageLevel;
    }

    public void SetHealthLevel(int level)
    {
        _healthLevel = level;
    }

    public int GetHealthLevel()
    {
        return _healthLevel;
    }


    public void SetTypeOfTank(int num)
    {
        _tankType = num;
        // Besides storing the type, logs an Interface analytics event labelled with it, for
        // example "EquipTank 2".
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("action", "Tank");
        parameters.Add("label", "EquipTank " + _tankType.ToString());
        AnalyticsController.Instance.LogEvent("Interface", parameters);
    }

    public int GetTypeOfTank()
    {
        return _tankType;
    }

    public byte GetPlayerID()
    {
        return _playerID;
    }


    #region Конструкторы и много методов

    /// <summary>
    /// Spawns the prefab for TypeOfTank and registers it under ID in all three dictionaries;
    /// callers must pass an unused ID, which CreateOpponent checks first. The start dot is chosen
    /// by ID % 10, so ID 22 uses StartDot_2. Bot_Scr is enabled only for bots, and SetNewTankMain
    /// runs after every flag is set.
    /// </summary>
    public void CreatingTank(int TypeOfTank, byte ID, bool isPlayer, bool isMove, bool isBot, bool isOnline)
    {
        _tanksDict.Add(ID, Instantiate(_tankPrefs[TypeOfTank]));
        _scriptsDict.Add(ID, _tanksDict[ID].GetComponent<TankMain_Scr>());
        _masterObjectsDict.Add(ID, new MasterObject());
        
        _scriptsDict[ID].SetOpponentNum(ID);
        _scriptsDict[ID].SetReturnDot(GameObject.Find("StartDot_"+ID%10).transform);
        _scriptsDict[ID].SetPlayer(isPlayer);
        _scriptsDict[ID].SetMove(isMove);
        _scriptsDict[ID].SetOnline(isOnline);
        _tanksDict[ID].GetComponent<Bot_Scr>().enabled = (isBot);
        _scriptsDict[ID].SetNewTankMain();
    }

    /// <summary>
    /// Creates a tank for an ID first seen from the server. It looks for an old tank with the same
    /// ones digit under tens 1 to 4, so ID 23 checks 13, 23, 33 and 43, where 23 cannot match after
    /// the early return. The first one found is removed from all dictionaries and destroyed.
    /// </summary>
    private void CreateOpponent(byte ID, byte[] data)
    {
        if (_tanksDict.TryGetValue(ID, out _gettedGO))
            return;
        Transform oldCheckPoint = null;
        // Random type 0 to 2, used only for a local bot.
        byte newType = (byte)Random.Range(0, 3);
        Vector3 oldPosition = new Vector3();
        Quaternion oldRotation = new Quaternion();
        
        bool isEnemyChangeRoom = false;

        for (int i = 1; i < 5; i++)
        {
            
            byte oldID = (byte) (i*10 + ID % 10);
            
            if (_tanksDict.TryGetValue(oldID, out _gettedGO))
            {
                oldCheckPoint = _tanksDict[oldID].GetComponent<Bot_Scr>().GetCheckPoint();
                oldPosition = _tanksDict[oldID].transform.position;
                oldRotation = _tanksDict[oldID].transform.rotation;
                
                _tanksDict.Remove(oldID);
                _scriptsDict.Remove(oldID);
                _masterObjectsDict.Remove(oldID);
                
                
                Destroy(_gettedGO);
                isEnemyChangeRoom = true;
                break;
            }
        }

        // An ID in another tens group becomes a remote tank that does not move by itself, created
        // only when data is longer than 5 bytes and typed from the master object at offset 4.
        if (ID / 10 != _playerID / 10)
        {
            if (data.Length > 5)
                CreatingTank(Conversion.BytesToMasterObject(data, 4).Type, ID, false, false, false, true);
        }
        else
        {
            CreatingTank(newType, ID, false, true, true, true);
            // A bot replacing an old tank resumes its checkpoint and pose; otherwise it begins at
            // its start dot.
            if (isEnemyChangeRoom)
            {
                _tanksDict[ID].GetComponent<Bot_Scr>().SetCheckPoint(oldCheckPoint);
                _tanksDict[ID].transform.position = oldPosition;
                _tanksDict[ID].transform.rotation = oldRotation;
            }
            else
            {
                _scriptsDict[ID].ReturnToStart();
            }
        }        
    }

    public void StartGameOffline()
    {
        // Spends energy first; with none left it opens the energy popup and menu, and no race
        // starts.
        if (!EnergyManager.Instance.SetEnergy())
        {
            EventManager.Instance.RaisePopupEnergyOpen();
            MenuManager.Instance.ShowMenu(8);
            return;
        }
        // Keeps the screen awake during the race; EndGame restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        MenuManager.Instance.ShowMenu(5);
        SoundManager.Instance.OnRace(true);
        _failNum = 0;
        MenuManager.Instance.SetTrain(true);
        
        // New dictionaries drop every registration from an earlier race before any tank is
        // created.
        _tanksDict = new Dictionary<byte, GameObject>();
        _scriptsDict = new Dictionary<byte, TankMain_Scr>();
        _masterObjectsDict = new Dictionary<byte, MasterObject>();
        
        
        //Create main _tank
        CreatingTank(_tankType, 11, true, true, false, false);
        // The player is ID 11 and the bots 22, 33 and 44, whose ones digits 1 to 4 select
        // StartDot_1 to StartDot_4.
        _scriptsDict[11].ReturnToStart();
        
        //Create _tank 1
        CreatingTank(Random.Range(0, 3), 22, false, true, true, false);
        _scriptsDict[22].ReturnToStart();
        
        //Create _tank 2
        CreatingTank(Random.Range(0, 3), 33, false, true, true, false);
        _scriptsDict[33].ReturnToStart();
        
        //Create _tank 3
        CreatingTank(Random.Range(0, 3), 44, false, true, true, false);
        _scriptsDict[44].ReturnToStart();
    }
    #endregion

    /* СОКЕТНАЯ ЗОНА */
    #region Socket

    public void StartGame()
    {
        // Online start spawns no tanks here; the player tank appears in StartRace and others as
        // the server reports them.
        if (!EnergyManager.Instance.SetEnergy())
        {
            MenuManager.Instance.ShowMenu(8);
            return;
        }
        MenuManager.Instance.SetTrain(false);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        MenuManager.Instance.ShowMenu(5);
        
        SoundManager.Instance.OnRace(true);
        
        _failNum = 0;
        
        _tanksDict = new Dictionary<byte, GameObject>();
        _scriptsDict = new Dictionary<byte, TankMain_Scr>();
        _masterObjectsDict = new Dictionary<byte, MasterObject>();
        
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            Debug.Log("UnityThreadHelper is start");
        });
        
        // If connecting fails, EndGame has already run and cleared _clientSocket, so Register's
        // SendData sends nothing.
        SetupServer();
        Register();
    }

    private void SetupServer()
    {
        try
        {
            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _clientSocket.Connect(new IPEndPoint(IPAddress.Parse(_serverAddress), PORT));
        }
        catch (SocketException ex)
        {
            Debug.Log(ex.Message);
            EndGame();
            MenuManager.Instance.ShowMenu(13);
            return;
        }

        // Each ReceiveData call starts the next receive, so one chain runs per connection; a
        // zero-byte result ends the chain.
        _clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, _clientSocket);
    }

    /// <summary>
    /// Tears down a race of either kind. It destroys everything tagged Tank or Bullet, closes the
    /// socket, switches music back to menu mode and restores the screen timeout. It must run on the
    /// main thread.
    /// </summary>
    public void EndGame()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        
        var gmTanks = GameObject.FindGameObjectsWithTag("Tank");
        foreach (GameObject gmTank in gmTanks)
            Destroy(gmTank);
        var gmBullets = GameObject.FindGameObjectsWithTag("Bullet");
        foreach (GameObject gmBullet in gmBullets)
            Destroy(gmBullet);
        CloseSocket();
        SoundManager.Instance.OnRace(false);
        ClearWatch();
        MenuManager.Instance.ShowMenu(1);
        MenuManager.Instance.ShowMenu(10);
    }

    private void CloseSocket()
    {
        if (_clientSocket != null)
        {
            // The field is cleared before closing, so a receive that fails afterwards has an
            // AsyncState different from _clientSocket and ReceiveCallback does not log it.
            var socket = _clientSocket;
            _clientSocket = null;
            if (socket.Connected)
                socket.Shutdown(SocketShutdown.Both);
            socket.Close();
        }
    }


    private void ReceiveCallback(IAsyncResult AR)
    {
        try { ReceiveData(AR); }
        catch (Exception e) { if (AR.AsyncState == _clientSocket) Debug.LogException(e); }
    }

    /// <summary>
    /// Splits the received chunk at every newline. Each complete piece is decrypted and passed to
    /// GetBytes with its first byte as the command. A piece that began in an earlier chunk is first
    /// joined to the bytes kept in _concatBuffer. Bytes after the last newline are kept for the
    /// next chunk.
    /// </summary>
    private void ReceiveData(IAsyncResult AR)
    {
        var socket = (Socket) AR.AsyncState;
        int recieved = socket.EndReceive(AR);

        if (recieved <= 0)
        {
            return;
        }

        // Copied out because _recieveBuffer is refilled by the next receive.
        var dataBuffer = new byte[recieved];
        Buffer.BlockCopy(_recieveBuffer, 0, dataBuffer, 0, recieved);

        var start = 0;
        for (var i = 0; i < recieved; i++)
        {
            if (dataBuffer[i] != (byte) '\n') continue;
            var length = i - start;
            // The command that overflowed earlier ends at this newline and is dropped whole.
            if (_concatDiscard)
            {
                _concatDiscard = false;
                _concatBufferUsed = false;
                _startPos = 0;
            }
            else if (_concatBufferUsed == true)
            {
                // For example, 10 carried bytes plus a 6-byte piece before the newline give
                // tmpLength 16, and that 16-byte command is decrypted; a sum above 8142 drops the
                // command.
                var tmpLength = _startPos + length;
                if (tmpLength <= _concatBuffer.Length)
                {
                    Buffer.BlockCopy(dataBuffer, start, _concatBuffer, _startPos, length);
                    var cmdWithConcatData = new byte[tmpLength];
                    Buffer.BlockCopy(_concatBuffer, 0, cmdWithConcatData, 0, tmpLength);
                    _concatBufferUsed = false;
                    _startPos = 0;
                    cmdWithConcatData = Encrypt.DecryptCommand(cmdWithConcatData);
                    // Null or empty decryption results are skipped, so GetBytes always gets at
                    // least the command byte.
                    if (cmdWithConcatData != null && cmdWithConcatData.Length > 0)
                        GetBytes(cmdWithConcatData[0], cmdWithConcatData);
                }
                else
                {
                    _concatBufferUsed = false;
                    _startPos = 0;
                }
            }
            else
            {
                var cmdData = new byte[length];
                Buffer.BlockCopy(dataBuffer, start, cmdData, 0, length);
                cmdData = Encrypt.DecryptCommand(cmdData);
                if (cmdData != null && cmdData.Length > 0)
                    GetBytes(cmdData[0], cmdData);
            }
            start = i + 1;
        }

        // No newline in this chunk: it is appended to any carried bytes, or, if that would
        // overflow _concatBuffer, the command is marked for dropping up to its newline.
        if (start == 0)
        {
            if (!_concatDiscard)
            {
                var offset = _concatBufferUsed == true ? _startPos : 0;
                if (offset + recieved <= _concatBuffer.Length)
                {
                    Buffer.BlockCopy(dataBuffer, 0, _concatBuffer, offset, recieved);
                    _concatBufferUsed = true;
                    _startPos = offset + recieved;
                }
                else
                {
                    _concatDiscard = true;
                    _concatBufferUsed = false;
                    _startPos = 0;
                }
            }
        }
        else if (start < recieved)
        {
            // The tail after the last newline is copied to the start of _concatBuffer to begin a
            // new carried command.
            Buffer.BlockCopy(dataBuffer, start, _concatBuffer, 0, recieved - start);
            _concatBufferUsed = true;
            _startPos += recieved - start;
        }
        else _concatBufferUsed = false;

        // Re-arming only after the chunk is handled means chunks are processed one at a time and
        // in order.
        socket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, socket);
    }

    /// <summary>
    /// Handles a decrypted command whose byte 0 is inputCommand. Command 1 carries per-tank state,
    /// 2 the account ID and 3 the room assignment; other values are ignored. This runs on the
    /// receive thread, so Unity work is dispatched.
    /// </summary>
    private void GetBytes(byte inputCommand, byte[] cmdData)
    {
        if (inputCommand == 1)
        {
            if (cmdData.Length < 2)
                return;
            byte actID = cmdData[1];
            if (actID == 0)
                return;
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                // A new ID creates a tank. A known ID in another tens group has its master object
                // replaced from offset 4 when the command is longer than 4 bytes. Known IDs in the
                // player's own group are left alone.
                if (!_tanksDict.TryGetValue(actID, out _gettedGO))
                    CreateOpponent(actID, cmdData);
                else if (cmdData.Length > 4 && (actID / 10 != _playerID / 10))
                    _masterObjectsDict[actID] = Conversion.BytesToMasterObject(cmdData, 4);
            });
            return;
        }

        // Регистрация и отсылка UserID
        if (inputCommand == 2)
        {
            // Replies at once with command 3, carrying the account ID and the UTF-8 device ID.
            _accountID = Conversion.bytesToLong(Conversion.GetAccountID(cmdData));
            Debug.Log("Your accountID = " + _accountID);
            var encoding = Encoding.UTF8;
            SendStartGame(Conversion.longToBytes(_accountID), encoding.GetBytes(_deviceID));
            return;
        }

        // Получение RoomID и PlayerID
        if (inputCommand == 3)
        {
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                // _ping is stamped by SendAfter when it resends; the warning shows when this reply
                // arrives more than 0.075 s after that stamp.
                _warningText.SetActive((Time.time - _ping) > 0.075f);
                Debug.Log(Time.time - _ping);
            });
            _roomID = Conversion.bytesToLong(Conversion.GetRoomID(cmdData));
            _playerID = Conversion.GetPlayerID(cmdData);
            // A value of 255 gives round(1.99997) + 1 = 3, 128 gives round(1.0039) + 1 = 2, and 0
            // gives 1.
            _trassaNum = Mathf.RoundToInt((Conversion.GetTrassaNum(cmdData) * 0.007843f)) + 1;
            // A zero room or player ID means no room yet, so the request is resent after 0.2 s;
            // otherwise the race starts.
            if (_roomID == 0 || _playerID == 0)
            {
                UnityThreadHelper.Dispatcher.Dispatch(() =>
                {
                    var encoding = Encoding.UTF8;
                    StartCoroutine(SendAfter(Conversion.longToBytes(_accountID), encoding.GetBytes(_deviceID), 0.2f));
                });
            }
            else
            {
                Debug.Log("Your roomID = " + _roomID);
                Debug.Log("Your playerID = " + _playerID);
                Debug.Log("Your trassaNum = " + _trassaNum);
                UnityThreadHelper.Dispatcher.Dispatch(() =>
                {                    
                    StartCoroutine(StartRace());
                });
            }
        }
    }

    private IEnumerator StartRace()
    {
        // CreatingTank runs only after ChangeTrackEnum has finished.
        yield return TrackLoader.Instance.ChangeTrackEnum(_trassaNum);
        
        CreatingTank(_tankType, _playerID, true, true, false, true);
        _scriptsDict[_playerID].ReturnToStart();
    }

    /// <summary>
    /// Encrypts the whole stream contents as one message; MemoryStream.ToArray still works after
    /// Close, which callers rely on. With _clientSocket null, nothing is sent.
    /// </summary>
    private void SendData(MemoryStream stream)
    {
        var ase = new SocketAsyncEventArgs();
        var encryptBytes = Encrypt.EncryptCommand(stream.ToArray());
        ase.SetBuffer(encryptBytes, 0, encryptBytes.Length);
        if (_clientSocket != null)
            _clientSocket.SendAsync(ase);
    }

    /// <summary>
    /// Command 2 layout: byte 2, a length byte and the name, a length byte and the account string,
    /// then a 2-byte info length and the info bytes. The account string is random, for example
    /// "UserAcc12_0_99_7".
    /// </summary>
    public void Register()
    {
        var encoding = Encoding.UTF8;
        var userName = "UserName";
        var userNameBytes = encoding.GetBytes(userName);
        var userAcc = "UserAcc" + Random.Range(0,100) + "_" + Random.Range(0,100) + "_" + Random.Range(0,100) + "_" + Random.Range(0,100);
        var userAccBytes = encoding.GetBytes(userAcc);
        var userInfo = "UserInfo";
        var userInfoBytes = encoding.GetBytes(userInfo);
        var userInfoBytesLengthBytes = Conversion.shortToBytes((short) userInfoBytes.Length);
        var length = 2 + userNameBytes.Length + 1 + userAccBytes.Length + userInfoBytesLengthBytes.Length +
                     userInfoBytes.Length;
        MemoryStream stream = new MemoryStream(length);

        stream.WriteByte(2);//сообщаем серверу, что новый чел
        stream.WriteByte((byte) userNameBytes.Length);
        stream.Write(userNameBytes, 0, userNameBytes.Length);
        stream.WriteByte((byte) userAccBytes.Length);
        stream.Write(userAccBytes, 0, userAccBytes.Length);


        stream.Write(userInfoBytesLengthBytes, 0, userInfoBytesLengthBytes.Length);
        stream.Write(userInfoBytes, 0, userInfoBytes.Length);
        stream.Close();
        SendData(stream);
    }

    private IEnumerator SendAfter(byte[] accountID, byte[] deviceID, float timer)
    {
        // Runs as a coroutine so the resend waits timer seconds without blocking; the send time is
        // then stored in _ping.
        yield return new WaitForSeconds(timer);
        SendStartGame(accountID, deviceID);
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            _ping = Time.time;
        });
    }

    /// <summary>
    /// Command 3 layout: byte 3, the account ID bytes as given, a device-ID length byte, then the
    /// device ID.
    /// </summary>
    public void SendStartGame(byte[] accountID, byte[] deviceID)
    {
        MemoryStream stream = new MemoryStream(1 + accountID.Length + 1 + deviceID.Length);

        stream.WriteByte(3);
        stream.Write(accountID, 0, accountID.Length);
        stream.WriteByte((byte) deviceID.Length);
        stream.Write(deviceID, 0, deviceID.Length);

        SendData(stream);
    }

    /// <summary>
    /// Command 1 layout: byte 1, room ID, tank ID, a device-ID length byte and the device ID, a
    /// 2-byte master-object length, then the master-object bytes.
    /// </summary>
    public void SendingBytes(MasterObject masterObject, byte ID)
    {
        var masterBytes = Conversion.MaterObjectToBytes(masterObject);
        var roomId = Conversion.longToBytes(_roomID);
        var lengthBytes = Conversion.shortToBytes((short) masterBytes.Length);

        MemoryStream stream = new MemoryStream(1 + roomId.Length + 1 + lengthBytes.Length + masterBytes.Length);

        stream.WriteByte(1);
        stream.Write(roomId, 0, roomId.Length);
        stream.WriteByte(ID);
        var encoding = Encoding.UTF8;
        stream.WriteByte((byte) encoding.GetBytes(_deviceID).Length);
        stream.Write(encoding.GetBytes(_deviceID), 0, encoding.GetBytes(_deviceID).Length);
        stream.Write(lengthBytes, 0, lengthBytes.Length);
        stream.Write(masterBytes, 0, masterBytes.Length);
        stream.Close();
        SendData(stream);
    }

    /// <summary>
    /// Returns the latest master object stored for num; an unknown ID makes the Dictionary indexer
    /// throw KeyNotFoundException.
    /// </summary>
    public MasterObject Receiving(byte num)
    {
        return _masterObjectsDict[num];
    }

    #endregion
}
