/*
 * Keeps one TCP connection to the game server and converts between game actions and a binary frame
 * protocol. Each sender builds a frame in the shared byteList: a big-endian payload length, a
 * command number, then the fields. It then hands the frame to Send. The receive loop started in
 * ConnectAsyncCompleted passes each received chunk to SplitPackage, which cuts out whole frames
 * and gives each one to DispatchCommand. DispatchCommand decodes the payload by command number,
 * writes the values into PlayerData, GateData and related stores, fires the matching public
 * callback, and often sends follow-up requests for achievements or day tasks. Several replies
 * carry no id and rely on a field the sender stored beforehand, such as tempGameResult or
 * tempPlaneUpgradeId, so the request must precede its reply and must not be overtaken by another
 * of the same kind.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// One object holds all connection and protocol state: the socket, the partial-frame buffer
/// recvRest, the shared send buffer byteList, and the temp fields that link a request to its reply.
/// It is reached through the static Instance property, which creates it lazily.
/// </summary>
public class FJSocket2
{
    /// <summary>
    /// Read from the PROGRAM_SERVER environment variable when that is set, otherwise from the
    /// built-in default. CreateConnection passes it to IPAddress.Parse on an IPv4 stream socket, so
    /// it must be a literal IPv4 address. A host name throws there, and the catch only prints the
    /// error.
    /// </summary>
    public String serverIp = (System.Environment.GetEnvironmentVariable("PROGRAM_SERVER") ?? "203.0.113.10");
    /// <summary>
    /// Read together with serverIp each time CreateConnection runs, so a change to either takes
    /// effect on the next connection attempt and not on the current socket.
    /// </summary>
    public int serverPort = 3001;
    /*****************************************************/
    //是否处于调试状态
    private const bool DEBUG = true;
    //通讯线程
    private Thread thread;
    //通讯socket
    private Socket mSocket;
    //远程地址
    private IPEndPoint ipEndpoint;

    /// <summary>
    /// Callback signatures for server replies. Parameters carry a result code, an id or a string
    /// decoded from the reply payload. Most parameterless ones are fired after DispatchCommand has
    /// already written the decoded values into PlayerData, so handlers read the new state from
    /// there.
    /// </summary>
    public delegate void LoginResult(int result);
    public delegate void RegistResult(int result);
    public delegate void NickNameResult(int result);
    public delegate void TiliResult();
    public delegate void DayRewardResult(string items);
    public delegate void GQBattleBegin(int result);
    public delegate void GQBattleEnd();
    public delegate void YQBattleBegin(int result);
    public delegate void YQBattleEnd();
    public delegate void XLBattleBegin(int result);
    public delegate void XLBattleEnd();
    public delegate void SelfPowerRank();
    public delegate void SelfXLRank();
    public delegate void FriendPowerRank();
    public delegate void FriendXLRank();
    public delegate void StrangerPowerRank();
    public delegate void AddFriend();
    public delegate void PowerRank();
    public delegate void XLRank();
    public delegate void SetHelper();
    public delegate void SetGenius();
    public delegate void ResetGenius();
    public delegate void AIUpgrade();
    public delegate void HelpUpgrade();
    public delegate void PlaneUpgrade();
    public delegate void EquipUpgrade();
    public delegate void AssistantUpgrade();
    public delegate void GetTili();
    public delegate void ShopList();
    public delegate void BuyAssistant();
    public delegate void Recharge(ushort vipLv);
    public delegate void SaleItem(ushort id, ushort count);
    public delegate void BuyGoods(ushort id);
    public delegate void BuyResetSuccess();
    public delegate void BuyDaoju(int id);
    public delegate void BuyPlane(int id);
    public delegate void GetAchieveSuccess(int id, string content);
    public delegate void AchieveFinish(int id);
    public delegate void GetDayTaskReward(int id);
    public delegate void GetVipItem(string items);
    public delegate void Reconnect();
    public delegate void ConnectFail();
    public delegate void ConnectSucc();
    public delegate void PlayerInfo();
    public delegate void ForceUnlock(int result);

    /// <summary>
    /// Each callback field stays null until a caller assigns it. Every invocation in
    /// DispatchCommand and in the connect handlers checks for null first, so an unassigned callback
    /// is skipped. Assigning with = replaces earlier subscribers, while += adds to them.
    /// </summary>
    public LoginResult onLoginResult;
    public RegistResult onRegistResult;
    public NickNameResult onNickNameResult;
    public TiliResult onTiliResult;
    public DayRewardResult onDayRewardResult;
    public GQBattleBegin onGQBattleBegin;
    public GQBattleEnd onGQBattleEnd;
    public YQBattleBegin onYQBattleBegin;
    public YQBattleEnd onYQBattleEnd;
    public XLBattleBegin onXLBattleBegin;
    public XLBattleEnd onXLBattleEnd;
    public SelfPowerRank onSelfPowerRank;
    public SelfXLRank onSelfXLRank;
    public FriendPowerRank onFriendPowerRank;
    public FriendXLRank onFriendXLRank;
    public StrangerPowerRank onStrangerPowerRank;
    public AddFriend onAddFriend;
    public PowerRank onPowerRank;
    public XLRank onXLRank;
    public SetHelper onSetHelper;
    public SetGenius onSetGenius;
    public ResetGenius onResetGenius;
    public AIUpgrade onAIUpgrade;
    public HelpUpgrade onHelpUpgrade;
    public PlaneUpgrade onPlaneUpgrade;
    public EquipUpgrade onEquipUpgrade;
    public AssistantUpgrade onAssistantUpgrade;
    public GetTili onGetTili;
    public ShopList onShopList;
    public BuyAssistant onBuyAssistant;
    public Recharge onRecharge;
    public SaleItem onSaleItem;
    public BuyGoods onBuyGoods;
    public BuyResetSuccess onBuyResetSuccess;
    public BuyDaoju onBuyDaoju;
    public BuyDaoju onBuyPlane;
    public GetAchieveSuccess onGetAchieveSuccess;
    public AchieveFinish onAchieveFinish;
    public GetDayTaskReward onGetDayTaskReward;
    public GetVipItem onGetVipItem;
    public Reconnect onReconnect;
    public ConnectFail onConnectFail;
    public ConnectSucc onConnectSucc;
    public PlayerInfo onPlayerInfo;
    public ForceUnlock onForceUnlock;
    public string onlyId;

    /// <summary>
    /// Scratch buffer shared by every sender. Each sender clears it, appends the big-endian length,
    /// the command and its fields through the Write helpers, then passes a copy made by ToArray to
    /// Send. The list can be cleared for the next frame without touching the bytes already handed
    /// over.
    /// </summary>
    private List<Byte> byteList = new List<Byte>();
    /// <summary>
    /// initialized and instance are static, so the process holds one socket object. Initialize
    /// fills them the first time Instance is read while the game is playing.
    /// </summary>
    private static bool initialized;
    private static FJSocket2 instance = null;
    public static FJSocket2 Instance
    {
        get
        {
            // Outside play mode Initialize returns early, so Instance yields null until
            // Application.isPlaying is true. After that, every read returns the same object.
            FJSocket2.Initialize();
            return FJSocket2.instance;
        }
    }
    private static void Initialize()
    {
        if (!FJSocket2.initialized)
        {
            // This check comes before initialized is set, so a read in edit mode leaves both
            // static fields untouched and a later read during play still creates the instance.
            if (!Application.isPlaying)
            {
                return;
            }

            FJSocket2.initialized = true;
            FJSocket2.instance = new FJSocket2();
        }
    }
    /*****************************连接管理***********************/
    private void Log(string str)
    {
        Debug.Log(str);
    }
    private void LogError(string str)
    {
        Debug.LogError(str);
    }
    /// <summary>
    /// 关闭连接
    /// </summary>
    public void Closed()
    {
        // Tears down in a fixed order. It aborts the thread if one is running, then shuts down and
        // closes the socket when it reports Connected. It clears mSocket in every case, so
        // isConnection returns false and SendLogin or SendRegist will open a fresh connection next
        // time.
        if (thread != null && thread.IsAlive)
            thread.Abort();
        if (mSocket != null && mSocket.Connected)
        {
            mSocket.Shutdown(SocketShutdown.Both);
            mSocket.Close();
        }
        // Clearing the reference is what ReceiveAsyncCompleted relies on after an error, and what
        // makes the login and register senders take their reconnect branch.
        mSocket = null;
    }

    /// <summary>
    /// Static flag set true at the end of the first 102 reply. The cumulative VIP perks in that
    /// case are added only while it is false, so a repeated 102 in the same session does not add
    /// them a second time. It also survives reconnects, since nothing here resets it.
    /// </summary>
    public static bool hasPlayerInfo = false;

    /// <summary>
    /// 判断是否连接正常
    /// </summary>
    /// <returns>The connection.</returns>
    public bool isConnection()
    {
        // mSocket is null before the first CreateConnection and after Closed; otherwise Connected
        // reports the socket's state as of its last operation.
        if (mSocket == null)
            return false;
        return mSocket.Connected;
    }
    /// <summary>
    /// 线程是否在运行
    /// </summary>
    /// <returns>The thread run.</returns>
    public bool isThreadRun()
    {
        return thread.IsAlive;
    }
    /// <summary>
    /// Pending request saved when SendRegist or SendLogin runs without a live socket.
    /// ConnectAsyncCompleted replays it once the new connection succeeds and clears its flag. If
    /// the connection fails, the flags and credentials stay set and the request goes out on the
    /// next successful connect.
    /// </summary>
    private bool isRegist;
    private bool isLogin;
    private string nameRegist;
    private string passwordRegist;
    private string nameLogin;
    private string passwordLogin;
    /// <summary>
    /// 创建连接
    /// </summary>
    public void CreateConnection()
    {

        // An already connected socket is shut down and closed first, so at most one connected
        // socket is held. A socket object that exists but is not connected is simply replaced by
        // the new one.
        if (mSocket != null && mSocket.Connected)
        {
            mSocket.Shutdown(SocketShutdown.Both);
            mSocket.Close();
        }
        SocketAsyncEventArgs connargs = null;
        try
        {
            //初始化socket对象
            mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            //初始化ip对象
            IPAddress ipAdress = IPAddress.Parse(serverIp);
            // IPAddress.Parse throws on anything that is not a literal address. The catch below
            // only prints the exception, so neither onConnectSucc nor onConnectFail fires and no
            // connection is attempted.
            ipEndpoint = new IPEndPoint(ipAdress, serverPort);
            //通过connargs绑定ip对象
            if (connargs == null) connargs = new SocketAsyncEventArgs();
            // The endpoint is kept in ipEndpoint and copied onto every receive and send argument
            // object created later.
            connargs.RemoteEndPoint = ipEndpoint;

            // The handler is attached before ConnectAsync starts. When ConnectAsync returns false
            // the connect has already finished and the Completed event will not be raised, so the
            // next line calls the handler directly in that case.
            connargs.Completed += new EventHandler<SocketAsyncEventArgs>(ConnectAsyncCompleted);

            //开始连接
            if (!mSocket.ConnectAsync(connargs)) ConnectAsyncCompleted(mSocket, connargs);
        }
        catch (Exception e)
        {
            MonoBehaviour.print(e.ToString());
        }
    }

    /// <summary>
    /// 连接回调
    /// </summary>
    /// <param name="o"></param>
    /// <param name="e"></param>
    private void ConnectAsyncCompleted(object o, SocketAsyncEventArgs e)
    {
        //获取连接返回状态
        Log("SocketConnection:" + e.SocketError);
        // Runs either on a socket I/O thread, when the connect completes asynchronously, or inside
        // CreateConnection, when it completed at once. The callbacks it fires, and everything
        // DispatchCommand does later, may therefore run off Unity's main thread.
        if (e.SocketError == SocketError.Success)
        {
            // On success, the order is: arm the first receive, replay a queued login or register,
            // then notify listeners.
            Log("connect server success");
            SocketAsyncEventArgs recvArgs = new SocketAsyncEventArgs();
            // Each receive gets its own 1024-byte buffer. A frame longer than one read delivers is
            // reassembled by SplitPackage through recvRest across several reads.
            recvArgs.SetBuffer(new Byte[1024], 0, 1024);
            recvArgs.RemoteEndPoint = ipEndpoint;
            recvArgs.Completed += new EventHandler<SocketAsyncEventArgs>(ReceiveAsyncCompleted);
            // recvRest is emptied for each new connection, so bytes left from a previous socket
            // are not glued onto the first frame of this one.
            recvRest = new byte[0];

            // The receive loop is armed before any queued login or register goes out. A false
            // return means data was already available and Completed will not be raised, so the
            // handler is called directly.
            if (!mSocket.ReceiveAsync(recvArgs)) ReceiveAsyncCompleted(mSocket, recvArgs);
            // Login takes precedence when both are pending. In that case isRegist stays true and
            // its saved request is sent on the following successful connect.
            if (isLogin)
            {
                isLogin = false;
                SendLogin(nameLogin, passwordLogin);
            }
            else if (isRegist)
            {
                isRegist = false;
                SendRegist(nameRegist, passwordRegist);
            }
            if (onConnectSucc != null)
            {
                // Fired after the queued request has been written to the socket, so a handler that
                // sends its own request is queued behind the login or register.
                onConnectSucc();
            }
        }
        else
        {
            // Every connect error ends here. onConnectFail receives no detail; only the log line
            // above carries e.SocketError.
            LogError("not network");
            if (onConnectFail != null)
            {
                onConnectFail();
            }
        }
    }
    Queue<byte[]> recvQueue = new Queue<byte[]>();
    //上次接收中未收全的帧, 接在下次接收的数据前
    byte[] recvRest = new byte[0];
    /// <summary>
    /// One step of the receive loop. A successful read copies just the received bytes out of the
    /// 1024-byte buffer, hands them to SplitPackage, then starts a fresh receive. A read of zero
    /// bytes means the peer closed the connection. That case and any socket error close the
    /// connection and fire onReconnect without arming another receive.
    /// </summary>
    private void ReceiveAsyncCompleted(object o, SocketAsyncEventArgs e)
    {
        // Both conditions are needed: a Success status with zero bytes is how an orderly close by
        // the server is reported.
        if (e.SocketError == SocketError.Success && e.BytesTransferred > 0)
        {
            byte[] tempBytes = new byte[e.BytesTransferred];
            // Copying exactly BytesTransferred bytes, for example 37 out of 1024, keeps stale
            // bytes from earlier reads out of the parser.
            Buffer.BlockCopy(e.Buffer, e.Offset, tempBytes, 0, e.BytesTransferred);
            // Nothing in this path catches exceptions. An exception thrown while decoding, for
            // example by BlockCopy reading past the end of a payload or by a Parse call, leaves
            // this method before the next receive below is started.
            SplitPackage(tempBytes);
        }
        else
        {
            LogError("not network");
            // Closed sets mSocket to null, so the return that follows is required: falling through
            // would call ReceiveAsync on a null socket.
            Closed();
            if (onReconnect != null)
            {
                onReconnect();
            }
            return;
        }
        //继续开始接受数据
        SocketAsyncEventArgs recvArgs = new SocketAsyncEventArgs();
        // A new SocketAsyncEventArgs and buffer are made for every read; the previous ones are not
        // reused. A synchronous completion calls this handler recursively, so a burst of already
        // buffered data nests one call per read.
        recvArgs.SetBuffer(new Byte[1024], 0, 1024);
        recvArgs.RemoteEndPoint = ipEndpoint;
        recvArgs.Completed += new EventHandler<SocketAsyncEventArgs>(ReceiveAsyncCompleted);
        if (!mSocket.ReceiveAsync(recvArgs)) ReceiveAsyncCompleted(mSocket, recvArgs);

    }
    /// <summary>
    /// 解析收到的数据
    /// </summary>
    /// <param name="bytes">Bytes.</param>
    private void SplitPackage(byte[] bytes)
    {
        // Bytes held back from the previous call go in front. For example, 3 saved bytes plus 10
        // new ones give a 13-byte buffer parsed from offset 0.
        if (recvRest.Length > 0)
        {
            byte[] all = new byte[recvRest.Length + bytes.Length];
            Buffer.BlockCopy(recvRest, 0, all, 0, recvRest.Length);
            Buffer.BlockCopy(bytes, 0, all, recvRest.Length, bytes.Length);
            bytes = all;
        }
        // bytesLen is the combined length, so the bounds checks below cover the saved bytes and
        // the new ones together.
        int bytesLen = bytes.Length;

        byte[] temp = new byte[2];
        int index = 0;
        // Loops while a whole 4-byte header fits. With fewer than 4 bytes remaining, the loop ends
        // and those bytes go to recvRest.
        while (index + 4 <= bytesLen)
        {
            //得到第index的两个字节的整数为长度
            Buffer.BlockCopy(bytes, index, temp, 0, 2);
            Array.Reverse(temp);
            // The reversal turns the big-endian length into platform order for BitConverter. The
            // command read two lines later is not reversed, matching WriteUShort on the sending
            // side.
            UInt16 retLen = BitConverter.ToUInt16(temp, 0);
            //帧未收全, 等下次接收
            if (index + 4 + retLen > bytesLen) break;
            index += 2;
            //下两个字节为命令字
            Buffer.BlockCopy(bytes, index, temp, 0, 2);
            // Read in platform order, the same way senders write their command with WriteUShort.
            UInt16 retCmd = BitConverter.ToUInt16(temp, 0);
            index += 2;
            Log("a(length)=" + retLen + ",b(command)=" + retCmd);
            //得到数据
            byte[] retBytes = new byte[retLen];
            // retBytes holds exactly one payload, so the decoder's offsets start at 0 regardless
            // of where the frame sat in the received chunk.
            Buffer.BlockCopy(bytes, index, retBytes, 0, retLen);
            index += retLen;
            //处理接受过的数据
            DispatchCommand(retCmd, retBytes);
        }
        // Whatever follows the last complete frame, possibly zero bytes, is kept for the next
        // call. index never passes bytesLen, because each frame was checked to fit before it was
        // consumed.
        recvRest = new byte[bytesLen - index];
        Buffer.BlockCopy(bytes, index, recvRest, 0, recvRest.Length);
    }
    /*****************规定-处理收到过的命令***************************/
    private void DispatchCommand(ushort cmd, byte[] bytes)
    {
        // Decodes one payload by command number. Every multi-byte field is read at the running
        // index in platform byte order; temp and temp4 are reused for 2-byte and 4-byte fields.
        // Fields are read strictly in sequence, so one extra or missing field on either side
        // shifts every later field. Commands 2, 4 and 169, and any number not listed, are ignored.
        // Most replies seen here use the request's command number plus one, for example login 52
        // answered by 53.
        byte[] temp = new byte[2];
        byte[] temp4 = new byte[4];

        int index = 0;
        switch (cmd)
        {
            case 4://返回结果
                break;
            case 2://聊天广播
                break;
            case 51://注册结果
                // Registration reply carrying one 2-byte result code, passed to onRegistResult.
                // The meaning of each code is left to the handler.
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 registResult = BitConverter.ToUInt16(temp, 0);
                Debug.Log("regist result=" + registResult);
                if (onRegistResult != null)
                {
                    onRegistResult(registResult);
                }
                break;
            // Login reply, 8 bytes: result at offset 0, helpBoxCount at 2, mysticalBoxCount at 4,
            // mGuideNo at 6. The three counts are stored in PlayerData before onLoginResult runs,
            // whatever the result code.
            case 53://登陆结果
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 loginResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Debug.Log("login result=" + loginResult);

                // Read even when loginResult reports failure, so the payload is expected to hold
                // all four fields in every case.
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                PlayerData.Instance.helpBoxCount = BitConverter.ToUInt16(temp, 0);
                index += 2;

                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                PlayerData.Instance.mysticalBoxCount = BitConverter.ToUInt16(temp, 0);
                index += 2;

                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                PlayerData.Instance.mGuideNo = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Log("help box:" + PlayerData.Instance.helpBoxCount + ",mystical box:"
                    + PlayerData.Instance.mysticalBoxCount + ",guide no:" + PlayerData.Instance.mGuideNo);
                if (onLoginResult != null)
                {
                    onLoginResult(loginResult);
                }
                break;
            // Full player snapshot, answering SendPlayerInfo. Fixed offsets at the start: money 0,
            // gem 4, tili 8 and saoDang 12 (4 bytes each), loginDay 16, getDayReward 18,
            // resetGeniusCount 20, VIP level 22, player level 24, exp 26 (4 bytes), then the
            // nickname length at 30. From the nickname on, length-prefixed strings make every
            // later offset depend on the data.
            case 102://返回信息
                {
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint money = BitConverter.ToUInt32(temp4, 0);
                    // The unsigned wire value is cast to int, so a value above int.MaxValue would
                    // become negative here.
                    PlayerData.Instance.money = (int)money;
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint gem = BitConverter.ToUInt32(temp4, 0);
                    PlayerData.Instance.gem = (int)gem;
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint tili = BitConverter.ToUInt32(temp4, 0);
                    PlayerData.Instance.tili = (int)tili;
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint sd = BitConverter.ToUInt32(temp4, 0);
                    PlayerData.Instance.saoDang = (int)sd;
                    index += 4;

                    // loginDay and getDayReward are static members of PlayerData, unlike most
                    // fields written in this case, which go through Instance.
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort loginDay = BitConverter.ToUInt16(temp, 0);
                    PlayerData.loginDay = loginDay;
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort hasGetDayReward = BitConverter.ToUInt16(temp, 0);
                    PlayerData.getDayReward = hasGetDayReward;
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort resetCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.resetGeniusCount = resetCount;

                    // The reset count is read before index moves on, like every other field; only
                    // the statement order differs from its neighbours.
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort vipLv = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.playerVipLevel = vipLv;
                    // VIP perks are cumulative and applied once per session: each threshold at or
                    // below the level adds its bonus. Example: VIP 5 gives hasXLCount +1, tiliMax
                    // +20, canBuyTiliCount +2 and one AddBossATimes call. VIP 9 adds all six
                    // steps: hasXLCount +2, tiliMax +100, canBuyTiliCount +4.
                    if (!hasPlayerInfo)
                    {
                        // The checks are independent ifs, not else-ifs, which is what makes the
                        // bonuses add up across levels.
                        if (vipLv >= 1)
                        {
                            PlayerData.Instance.hasXLCount += 1;
                        }
                        if (vipLv >= 2)
                        {
                            PlayerData.Instance.tiliMax += 20;
                            PlayerData.Instance.canBuyTiliCount += 1;
                        }
                        if (vipLv >= 4)
                        {
                            PlayerData.Instance.canBuyTiliCount += 1;
                        }
                        // GateData.AddBossATimes is called once per session here when the level is
                        // 5 or more; reply 178 calls it again when a recharge reaches exactly
                        // level 5.
                        if (vipLv >= 5)
                        {
                            GateData.AddBossATimes();
                        }
                        if (vipLv >= 8)
                        {
                            PlayerData.Instance.hasXLCount += 1;
                        }
                        if (vipLv >= 9)
                        {
                            PlayerData.Instance.tiliMax += 80;
                            PlayerData.Instance.canBuyTiliCount += 2;
                        }
                    }
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort playerLv = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.playerLevel = playerLv;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint exp = BitConverter.ToUInt32(temp4, 0);
                    PlayerData.Instance.playerExp = (int)exp;
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    // Nickname length is a UTF-8 byte count, matching what WriteString produces on
                    // the sending side.
                    ushort nickNameLength = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    // GetString decodes exactly nickNameLength bytes, and index then skips the
                    // same count, so multibyte characters keep later fields aligned.
                    string nick = Encoding.UTF8.GetString(bytes, index, nickNameLength);
                    PlayerData.Instance.nickName = nick;
                    index += nickNameLength;

                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort usedXLCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.usedXLCount = usedXLCount;

                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort helpLevel = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.helpLevel = helpLevel;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    // The helper name uses the same 2-byte-length-then-bytes format as the
                    // nickname.
                    ushort helperNameLength = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    string helperName = Encoding.UTF8.GetString(bytes, index, helperNameLength);
                    PlayerData.Instance.helperName = helperName;
                    index += helperNameLength;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort assistant = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.assistant = assistant;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort equip1 = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.equip1Lv = equip1;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort equip2 = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.equip2Lv = equip2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort equip3 = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.equip3Lv = equip3;

                    // A run of 2-byte fields follows, each stored directly into PlayerData in wire
                    // order.
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort tiliReward = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.tiliReward = tiliReward;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort aiLevel = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.aiLevel = aiLevel;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort helperHelpLevel = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.helperHelpLevel = helperHelpLevel;

                    // Scores are stored as uint, without the int cast used for money and gem.
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    PlayerData.Instance.selfYQScore = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    PlayerData.Instance.selfXLScore = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    // lastPlane is also logged on its own, separate from the summary log at the
                    // end of this case.
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort lastPlane = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    PlayerData.Instance.lastPlane = lastPlane;
                    Log("my last plane:" + lastPlane);
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.YQTopLevel = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.XLTopLevel = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    UInt16 len = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    // Comma-separated 'gateId-value' pairs, for example '3-1,5-0' sets
                    // gateAssistantCard[3] = 1 and gateAssistantCard[5] = 0. An empty string
                    // leaves the dictionary as it is. Existing keys are overwritten, not summed.
                    string gacStr = Encoding.UTF8.GetString(bytes, index, len);
                    index += len;
                    if (!gacStr.Equals(string.Empty))
                    {
                        // Each part is expected to hold exactly one number on each side of a '-',
                        // since both sides go through ushort.Parse.
                        string[] strParts = gacStr.Split(',');
                        Log("gacStr:" + gacStr + ",len:" + strParts.Length);
                        for (int i = 0; i < strParts.Length; i++)
                        {
                            string[] idCountStr = strParts[i].Split('-');
                            ushort gateId = ushort.Parse(idCountStr[0]);
                            ushort isUsed = ushort.Parse(idCountStr[1]);
                            // Keys present before this reply and absent from it are kept, so the
                            // dictionary is merged rather than replaced.
                            if (!PlayerData.Instance.gateAssistantCard.ContainsKey(gateId))
                            {
                                PlayerData.Instance.gateAssistantCard.Add(gateId, isUsed);
                            }
                            else
                            {
                                PlayerData.Instance.gateAssistantCard[gateId] = isUsed;
                            }
                        }
                    }
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    len = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    // Same 'key-value' list format, here for xlAssistantCard keyed by rank level,
                    // merged the same way.
                    string xacStr = Encoding.UTF8.GetString(bytes, index, len);
                    index += len;
                    if (!xacStr.Equals(string.Empty))
                    {
                        Log("xacStr:" + xacStr + ",len:" + xacStr.Length);
                        string[] strParts = xacStr.Split(',');
                        for (int i = 0; i < strParts.Length; i++)
                        {
                            string[] idCountStr = strParts[i].Split('-');
                            Log("idCountStr.len:" + idCountStr.Length);
                            Log(idCountStr[0] + "-" + idCountStr[1]);
                            ushort xlRankLv = ushort.Parse(idCountStr[0]);
                            ushort count = ushort.Parse(idCountStr[1]);
                            if (!PlayerData.Instance.xlAssistantCard.ContainsKey(xlRankLv))
                            {
                                PlayerData.Instance.xlAssistantCard.Add(xlRankLv, count);
                            }
                            else
                            {
                                PlayerData.Instance.xlAssistantCard[xlRankLv] = count;
                            }
                        }
                    }
                    // getXLReward from the server; reply 212 may later set it to 1 locally after a
                    // first XL ranking.
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.getXLReward = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.helpBoxCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;

                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    PlayerData.Instance.rmbRecord = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    // This server value replaces canBuyTiliCount, including any increments the VIP
                    // block above made to it on the first snapshot.
                    PlayerData.Instance.canBuyTiliCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    PlayerData.Instance.selfPower = BitConverter.ToUInt32(temp4, 0);
                    index += 4;

                    // mysticalBoxCount and helpBoxCount were also set by the login reply 53; the
                    // values here replace them.
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.mysticalBoxCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.hasBuyTiliCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;

                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    len = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    // The loop below skips the last element of the split, which matches a
                    // comma-terminated list. For example '1,3,' splits to '1', '3' and '', and
                    // only 1 and 3 are parsed. An empty string splits to one empty element and
                    // adds nothing.
                    string usedDjStr = Encoding.UTF8.GetString(bytes, index, len);
                    index += len;
                    string[] djs = usedDjStr.Split(',');
                    if (djs.Length != 0)
                    {
                        // Ids are added to usedDj without a duplicate check, unlike reply 188,
                        // which checks Contains first.
                        for (int i = 0; i < djs.Length - 1; i++)
                        {
                            PlayerData.Instance.usedDj.Add(int.Parse(djs[i]));
                        }
                    }

                    // helperPower and helperPlane describe the current helper; SendAddFriend later
                    // copies helperPlane into friendList.
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    PlayerData.Instance.helperPower = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.helperPlane = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    // This 2-byte field is read but not stored. Advancing index still keeps every
                    // field after it aligned.
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    // A block of 2-byte feature and first-time flags, stored as read; the log
                    // below prints four of them.
                    PlayerData.Instance.firstSocial = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.activityEnable = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.yueqianEnable = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.jinjieEnable = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.shopEnable = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.firstGateReady = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.firstYQXLReady = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.firstXiuZheng = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    PlayerData.Instance.firstChenZhang = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("4 enable:" + PlayerData.Instance.activityEnable + "," + PlayerData.Instance.yueqianEnable + ","
                        + PlayerData.Instance.jinjieEnable + "," + PlayerData.Instance.shopEnable);
                    // Any getDayReward value other than 1 tells the menu to show the daily reward.
                    if (PlayerData.getDayReward != 1)
                    {
                        MenuController.showDayReward = true;
                    }
                    // onTiliResult runs first so currency and stamina displays refresh, then
                    // onPlayerInfo. hasPlayerInfo is set afterwards, so handlers still see false
                    // during the first snapshot.
                    if (onTiliResult != null)
                    {
                        onTiliResult();
                    }
                    if (onPlayerInfo != null)
                    {
                        onPlayerInfo();
                    }
                    hasPlayerInfo = true;
                    // guideNo is tested here; the login reply fills mGuideNo.
                    if (PlayerData.Instance.guideNo == 1)
                    {
                        // When the test holds, a battle on gate 1-1 is requested right away.
                        // SendGQBattleBegin writes zero money and gem whatever is passed.
                        FJSocket2.Instance.SendGQBattleBegin(1, 1, 0, 0);//guide flag
                    }
                    Log("player info money:" + money + ",gem:" + gem + ",tili:" + tili + ",sd:" + sd + ",loginday:" + loginDay +
                        ",getreward:" + hasGetDayReward + ",resetCount:" + resetCount);
                    Log("vip:" + vipLv + ",lv:" + playerLv + ",exp:" + exp + ",nick:" + PlayerData.Instance.nickName +
                        ",use xl count:" + PlayerData.Instance.usedXLCount +
                        ",helpLevel:" + helpLevel + ",helper:" + helperName + ",assistant:" + assistant + ",equip1 lv:" + PlayerData.Instance.equip1Lv
                        + ",equip2 lv:" + PlayerData.Instance.equip2Lv + ",equip3 lv:" + PlayerData.Instance.equip3Lv + ",tiliReward:" +
                        PlayerData.Instance.tiliReward + ",aiLevel:" + PlayerData.Instance.aiLevel
                        + "\n,helperhelplv:" + PlayerData.Instance.helperHelpLevel + ",slef yq score:" + PlayerData.Instance.selfYQScore
                        + ",self xl score:" + PlayerData.Instance.selfXLScore + ",lastplane:" + PlayerData.Instance.lastPlane
                        + ",yq toplv:" + PlayerData.Instance.YQTopLevel + ",xl toplv:" + PlayerData.Instance.XLTopLevel
                        + ",xl reward:" + PlayerData.Instance.getXLReward + ",helpboxcount:" + PlayerData.Instance.helpBoxCount +
                        ",rmb record:" + PlayerData.Instance.rmbRecord + ",can buy tili count:" + PlayerData.Instance.canBuyTiliCount +
                        ",self power:" + PlayerData.Instance.selfPower + ",mysticalBoxCount:" + PlayerData.Instance.mysticalBoxCount + 
                        ",hasBuyTiliCount:" + PlayerData.Instance.hasBuyTiliCount + ",useDjs:" + djs + ",helperPower:" + PlayerData.Instance.helperPower 
                        + ",helperPlane:" + PlayerData.Instance.helperPlane+",guideNo:"+PlayerData.Instance.guideNo + ",firstSocial:"+PlayerData.Instance.firstSocial);
                    break;
                }
            // Stamina-only update: one 4-byte value replaces tili, then onTiliResult runs so
            // listeners can refresh.
            case 103:
                {
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint tili = BitConverter.ToUInt32(temp4, 0);
                    PlayerData.Instance.tili = (int)tili;
                    if (onTiliResult != null)
                    {
                        onTiliResult();
                    }
                    break;
                }

            // Daily reward reply. Result 0 is followed by a length-prefixed item string for
            // onDayRewardResult. Any other result carries nothing further and fires no callback.
            case 106://返回每日奖励
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort result = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Log("day reward result:" + result);
                if (result == 0)
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort rewardLen = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    string items = Encoding.UTF8.GetString(bytes, index, rewardLen);
                    index += rewardLen;
                    Log("reward len:" + rewardLen + ",items:" + items);
                    if (onDayRewardResult != null)
                    {
                        onDayRewardResult(items);
                    }
                }
                Log("day reward result:" + result);
                break;
            // Item deltas as 8-byte records: a 4-byte id, then a signed 4-byte amount. The record
            // count is the payload length divided by 8; for example, 20 bytes give 2 records and
            // the last 4 bytes are ignored. A zero-length payload changes nothing.
            case 104://返回更新后的道具信息
                {
                    int count = bytes.Length / 8;
                    for (int i = 0; i < count; i++)
                    {
                        Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                        uint itemId = BitConverter.ToUInt32(temp4, 0);
                        index += 4;
                        Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                        int num = BitConverter.ToInt32(temp4, 0);
                        index += 4;
                        Log("update items id:" + itemId + ",count:" + num);
                        // Id 1 adds to money and id 2 to gem, each followed by onTiliResult. A
                        // negative amount subtracts.
                        if (itemId == 1)
                        {
                            PlayerData.Instance.money += num;
                            if (onTiliResult != null)
                            {
                                onTiliResult();
                            }
                        }
                        else if (itemId == 2)
                        {
                            PlayerData.Instance.gem += num;
                            if (onTiliResult != null)
                            {
                                onTiliResult();
                            }
                        }
                        else
                        {
                            // Every other id goes to PlayerData.AdjustItem with the signed delta.
                            PlayerData.Instance.AdjustItem(itemId, num);

                        }
                    }
                    break;
                }

            // Gate progress list: a count, then 12 bytes per gate (big id, small id, stars,
            // remaining count, force-unlock flag, guide flag, 2 bytes each). Big ids above 100 use
            // xqHardTopRank at bigId - 101, the others xqTopRank at bigId - 1.
            case 134:
                {

                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort gateCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("gateCountResult:" + gateCount);
                    for (int i = 0; i < gateCount; i++)
                    {
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort bigId = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort smallId = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort stars = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort count2 = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort forceUnlock = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort gateGuideFlag = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Log("id:" + bigId + "-" + smallId + "," + stars + "," + count2 + "," + forceUnlock + "," + gateGuideFlag);
                        string gateId = bigId + "-" + smallId;
                        // topXq follows the highest chapter under 100 that has any stars;
                        // hard-mode ids do not move it.
                        if (stars > 0)
                        {
                            if (bigId < 100 && bigId > PlayerData.Instance.topXq)
                            {
                                PlayerData.Instance.topXq = bigId;
                            }
                        }
                        // GateData.GetData is looked up by the 'big-small' string, for example
                        // '2-7'.
                        GateData gd = GateData.GetData(gateId);
                        gd.starCount = stars;
                        // Stars are added to the chapter total rather than assigned, so a list
                        // received twice counts its stars twice until something recomputes
                        // xqStars.
                        PlayerData.Instance.xqStars[bigId - 1] += stars;
                        gd.remainCount = count2;
                        gd.forceUnlock = forceUnlock == 1 ? true : false;
                        gd.guideFlag = gateGuideFlag;
                        // A chapter's top rank rises only for gates with at least one star, and
                        // only upward.
                        if (bigId > 100)
                        {
                            if (stars > 0 && gd.rank > PlayerData.Instance.xqHardTopRank[bigId - 101])
                            {
                                PlayerData.Instance.xqHardTopRank[bigId - 101] = (ushort)gd.rank;
                            }
                        }
                        else
                        {
                            if (stars > 0 && gd.rank > PlayerData.Instance.xqTopRank[bigId - 1])
                            {
                                PlayerData.Instance.xqTopRank[bigId - 1] = (ushort)gd.rank;
                                Log("xq " + bigId + " top rank:" + gd.rank);
                            }
                        }
                    }
                    // After the list, topXqRank is read from the current top chapter; topXq must
                    // be at least 1, because index topXq - 1 is used. The loop then unlocks
                    // chapters: if chapter i's top rank has reached its total and the next chapter
                    // is 0, the next starts at 1.
                    if (gateCount > 0)
                    {
                        PlayerData.Instance.topXqRank = PlayerData.Instance.xqTopRank[PlayerData.Instance.topXq - 1];
                        // Example: xqTotalRank[0] = 20, xqTopRank[0] = 20 and xqTopRank[1] = 0 set
                        // xqTopRank[1] to 1 and raise topXq to at least 2. topXqRank was set
                        // before this loop, so it does not reflect a chapter unlocked here.
                        for (int i = 0; i < PlayerData.Instance.xqTopRank.Length; i++)
                        {
                            if (PlayerData.Instance.xqTopRank[i] >= PlayerData.Instance.xqTotalRank[i] &&
                                i < PlayerData.Instance.xqTopRank.Length - 1 &&
                                PlayerData.Instance.xqTopRank[i + 1] == 0)
                            {
                                PlayerData.Instance.xqTopRank[i + 1] = 1;
                                if (PlayerData.Instance.topXq < i + 2)
                                {
                                    PlayerData.Instance.topXq = (ushort)(i + 2);
                                }
                            }
                        }
                    }
                    // Totals are recomputed once, after every gate has been applied, rather than
                    // per gate.
                    PlayerData.Instance.CalculateAllStars();
                    PlayerData.Instance.CalculatePower();
                    break;
                }

            // Owned planes: a count, then 24 bytes per plane (id, level, remaining genius, nine
            // genius levels, all 2 bytes). Plane ids are 1-based, so id 3 fills index 2 of
            // hasPlane, planeLevels and remainGenius, and row 2 of planeGenius.
            case 136:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort count1 = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("plane count " + count1);
                    // Planes not listed keep their current values; this reply only sets entries.
                    for (int i = 0; i < count1; i++)
                    {
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort id = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        PlayerData.Instance.hasPlane[id - 1] = 1;

                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort lv = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        PlayerData.Instance.planeLevels[id - 1] = lv;

                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort rGenius = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        PlayerData.Instance.remainGenius[id - 1] = rGenius;

                        // The genius row is always nine 2-byte values, so any other count on the
                        // wire misaligns the next plane.
                        for (int j = 0; j < 9; j++)
                        {
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort geniusLv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            PlayerData.Instance.planeGenius[id - 1, j] = geniusLv;
                        }
                        Log("planeId:" + id + ",planeLv:" + lv + ",planeRemainGenius:" + rGenius);
                    }
                    break;
                }
            // Buy-plane reply: a result, then a plane id. On result 0, a plane not yet owned is
            // set to level 1 with no remaining genius and a default genius layout. onBuyPlane
            // fires on success even when the plane was already owned.
            case 126:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort result1 = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort planeId = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Debug.Log("buyPlaneResult:" + result1);
                    if (result1 == 0)
                    {
                        // An owned plane is left untouched, so a repeated success does not reset
                        // its level or genius.
                        if (PlayerData.Instance.hasPlane[planeId - 1] == 0)
                        {
                            PlayerData.Instance.hasPlane[planeId - 1] = 1;
                            PlayerData.Instance.planeLevels[planeId - 1] = 1;
                            PlayerData.Instance.remainGenius[planeId - 1] = 0;
                            for (int j = 0; j < 9; j++)
                            {
                                // Default genius: planes 2 and 3 start with slots 0, 3 and 6 at
                                // level 1; every other plane starts with slots 0, 2 and 5. All
                                // remaining slots start at 0.
                                if (planeId == 2 || planeId == 3)
                                {
                                    if (j == 0 || j == 3 || j == 6)
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 1;
                                    }
                                    else
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 0;
                                    }
                                }
                                else
                                {
                                    if (j == 0 || j == 2 || j == 5)
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 1;
                                    }
                                    else
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 0;
                                    }
                                }
                            }

                        }
                        if (onBuyPlane != null)
                        {
                            onBuyPlane(planeId);
                        }
                    }
                    break;
                }
            // Gate battle start reply; only the result code is read and passed on.
            case 202:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort battleResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("gq begin result:" + battleResult);
                    if (onGQBattleBegin != null)
                    {
                        onGQBattleBegin(battleResult);
                    }
                    break;
                }
            // Gate battle end reply. The battle data comes from tempGameResult, saved by
            // SendGQBattleEnd, not from this payload, and is applied only when its gameMode is 0.
            // The follow-up achievement, day-task and item checks run whatever the mode.
            case 204:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort battleResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("gq end result:" + battleResult);
                    if (tempGameResult.gameMode == 0)
                    {
                        ushort bigId = tempGameResult.bigId;
                        ushort smallId = tempGameResult.smallId;
                        string gateId = bigId + "-" + smallId;
                        // The chapter of the finished gate can raise topXq directly; for ids of
                        // 100 and above it does not.
                        if (bigId < 100 && bigId > PlayerData.Instance.topXq)
                        {
                            PlayerData.Instance.topXq = bigId;
                        }
                        GateData gd = GateData.GetData(gateId);
                        Log("data before star:" + gd.starCount + ",temp star:" + tempGameResult.stars);
                        // Only an improvement counts. For example, a stored 1 star and a new
                        // result of 3 add 2 to the chapter total. A worse or equal result leaves
                        // both unchanged.
                        if (gd.starCount < tempGameResult.stars)
                        {
                            PlayerData.Instance.xqStars[bigId - 1] += (ushort)(tempGameResult.stars - gd.starCount);
                            Log("--add star:" + (tempGameResult.stars - gd.starCount) + ",now:" + PlayerData.Instance.xqStars[bigId - 1]);
                            gd.starCount = tempGameResult.stars;
                            PlayerData.Instance.CalculateAllStars();
                        }
                        // Each finished gate battle lowers the gate's remaining attempts by one
                        // locally.
                        gd.remainCount--;
                        // Hard-mode chapters (over 100) track their top rank in a separate array
                        // offset by 101.
                        if (bigId > 100)
                        {
                            if (gd.rank > PlayerData.Instance.xqHardTopRank[bigId - 101])
                            {
                                PlayerData.Instance.xqHardTopRank[bigId - 101] = (ushort)gd.rank;
                            }
                        }
                        else
                        {
                            if (gd.rank > PlayerData.Instance.xqTopRank[bigId - 1])
                            {
                                PlayerData.Instance.xqTopRank[bigId - 1] = (ushort)gd.rank;
                            }
                        }
                        PlayerData.Instance.topXqRank = PlayerData.Instance.xqTopRank[PlayerData.Instance.topXq - 1];
                        // Finishing the last gate of a chapter unlocks the next one: if this
                        // chapter's top rank reaches its total and the next chapter is 0, the next
                        // starts at 1 and topXq rises. The first condition keeps bigId inside the
                        // array, since the next chapter is read at index bigId.
                        if (bigId - 1 < PlayerData.Instance.xqTopRank.Length - 1 &&
                            PlayerData.Instance.xqTopRank[bigId - 1] >= PlayerData.Instance.xqTotalRank[bigId - 1] &&
                            PlayerData.Instance.xqTopRank[bigId] == 0)
                        {
                            PlayerData.Instance.xqTopRank[bigId] = 1;
                            if (PlayerData.Instance.topXq < bigId + 1)
                            {
                                PlayerData.Instance.topXq = (ushort)(bigId + 1);
                            }
                        }
                        PlayerData.Instance.CalculatePower();
                        // Level and experience come from the values the client sent in
                        // SendGQBattleEnd.
                        PlayerData.Instance.playerLevel = (ushort)tempGameResult.lv;
                        PlayerData.Instance.playerExp = (int)tempGameResult.exp;
                    }


                    // Chapter achievements use PlayerData's bigGateId and smallGateId, not
                    // tempGameResult. Gates 1 to N of the chapter are checked for at least one
                    // star, skipping the gate equal to smallGateId so it counts as cleared. Sizes
                    // and achievement ids: chapter 1 has 20 gates (4), chapter 2 has 27 (11),
                    // chapter 3 has 36 (21), chapters 4 and 5 have 37 (31, 41), chapter 6 has 40
                    // (56).
                    if (PlayerData.Instance.bigGateId == 1)
                    {
                        if (PlayerData.Instance.smallGateId == 11)
                        {
                            // Gate 1-11 also grants achievement 1, and gate 6-13 grants 51, each
                            // once its state is still 0.
                            if (PlayerData.Instance.achieveList[1].state == 0)
                            {
                                instance.SendSetAchieve(1);
                            }
                        }
                        if (PlayerData.Instance.achieveList[4].state == 0)
                        {
                            bool allPass = true;
                            for (int i = 0; i < 20; i++)
                            {
                                // Excluding the current gate means the check passes the first time
                                // every other gate has a star, even if this gate's own stars were
                                // not recorded in GateData.
                                if (i + 1 != PlayerData.Instance.smallGateId)
                                {
                                    string gateId = "1-" + (i + 1);
                                    GateData gd = GateData.GetData(gateId);
                                    if (gd.starCount == 0)
                                    {
                                        allPass = false;
                                        break;
                                    }
                                }
                            }
                            Log("1 allPass:" + allPass);
                            if (allPass)
                            {
                                instance.SendSetAchieve(4);
                            }
                        }
                    }
                    else if (PlayerData.Instance.bigGateId == 2)
                    {
                        if (PlayerData.Instance.achieveList[11].state == 0)
                        {
                            bool allPass = true;
                            for (int i = 0; i < 27; i++)
                            {
                                if (i + 1 != PlayerData.Instance.smallGateId)
                                {
                                    string gateId = "2-" + (i + 1);
                                    GateData gd = GateData.GetData(gateId);
                                    if (gd.starCount == 0)
                                    {
                                        allPass = false;
                                        break;
                                    }
                                }
                            }
                            if (allPass)
                            {
                                instance.SendSetAchieve(11);
                            }
                        }
                    }
                    else if (PlayerData.Instance.bigGateId == 3)
                    {
                        if (PlayerData.Instance.achieveList[21].state == 0)
                        {
                            bool allPass = true;
                            for (int i = 0; i < 36; i++)
                            {
                                if (i + 1 != PlayerData.Instance.smallGateId)
                                {
                                    string gateId = "3-" + (i + 1);
                                    GateData gd = GateData.GetData(gateId);
                                    if (gd.starCount == 0)
                                    {
                                        allPass = false;
                                        break;
                                    }
                                }
                            }
                            if (allPass)
                            {
                                instance.SendSetAchieve(21);
                            }
                        }
                    }
                    else if (PlayerData.Instance.bigGateId == 4)
                    {
                        if (PlayerData.Instance.achieveList[31].state == 0)
                        {
                            bool allPass = true;
                            for (int i = 0; i < 37; i++)
                            {
                                if (i + 1 != PlayerData.Instance.smallGateId)
                                {
                                    string gateId = "4-" + (i + 1);
                                    GateData gd = GateData.GetData(gateId);
                                    if (gd.starCount == 0)
                                    {
                                        allPass = false;
                                        break;
                                    }
                                }
                            }
                            if (allPass)
                            {
                                instance.SendSetAchieve(31);
                            }
                        }
                    }
                    else if (PlayerData.Instance.bigGateId == 5)
                    {
                        if (PlayerData.Instance.achieveList[41].state == 0)
                        {
                            bool allPass = true;
                            for (int i = 0; i < 37; i++)
                            {
                                if (i + 1 != PlayerData.Instance.smallGateId)
                                {
                                    string gateId = "5-" + (i + 1);
                                    GateData gd = GateData.GetData(gateId);
                                    if (gd.starCount == 0)
                                    {
                                        allPass = false;
                                        break;
                                    }
                                }
                            }
                            if (allPass)
                            {
                                instance.SendSetAchieve(41);
                            }
                        }
                    }
                    else if (PlayerData.Instance.bigGateId == 6)
                    {
                        if (PlayerData.Instance.smallGateId == 13)
                        {
                            if (PlayerData.Instance.achieveList[51].state == 0)
                            {
                                instance.SendSetAchieve(51);
                            }
                        }
                        if (PlayerData.Instance.achieveList[56].state == 0)
                        {
                            bool allPass = true;
                            for (int i = 0; i < 40; i++)
                            {
                                if (i + 1 != PlayerData.Instance.smallGateId)
                                {
                                    string gateId = "6-" + (i + 1);
                                    GateData gd = GateData.GetData(gateId);
                                    if (gd.starCount == 0)
                                    {
                                        allPass = false;
                                        break;
                                    }
                                }
                            }
                            if (allPass)
                            {
                                instance.SendSetAchieve(56);
                            }
                        }
                    }

                    // Day task 1 is bumped while its progress is below 5, its target in the
                    // day-task score table.
                    if (PlayerData.Instance.dayTask[1] < 5)
                    {
                        SendSetDayTask(1);
                    }

                    // Day task 5 has a target of 2 item uses. From 0 it is bumped once, or twice
                    // when more than one item was used; from 1 it is bumped once. Example:
                    // dayTask[5] = 0 with two items used sends two requests, reaching 2 after both
                    // 164 replies.
                    if (PlayerData.Instance.useDaoju.Count > 0)
                    {
                        if (PlayerData.Instance.dayTask[5] == 0)
                        {
                            SendSetDayTask(5);
                            if (PlayerData.Instance.useDaoju.Count > 1)
                            {
                                SendSetDayTask(5);
                            }
                        }
                        else if (PlayerData.Instance.dayTask[5] == 1)
                        {
                            SendSetDayTask(5);
                        }
                    }

                    // Item-kind achievement 17: builds a comma-terminated list of item kinds first
                    // used in this battle and sends it with SendUseDaoju. Kind 1 is any item id
                    // from 1 to 11; kinds 2, 3 and 4 are ids 12, 13 and 14. Example: useDaoju {3,
                    // 12} with usedDj empty gives '1,2,'. Kinds already in usedDj are left out;
                    // reply 188 records the rest.
                    if (PlayerData.Instance.achieveList[17].state == 0)
                    {
                        string str = string.Empty;
                        // The inner loop stops at the first match, so several ids in 1 to 11 still
                        // add kind 1 only once.
                        if (!PlayerData.Instance.usedDj.Contains(1))
                        {
                            for (int i = 1; i < 12; i++)
                            {
                                if (PlayerData.Instance.useDaoju.Contains(i))
                                {
                                    str += "1,";
                                    break;
                                }
                            }
                        }
                        if (!PlayerData.Instance.usedDj.Contains(2)
                            && PlayerData.Instance.useDaoju.Contains(12))
                        {
                            str += "2,";
                        }
                        if (!PlayerData.Instance.usedDj.Contains(3)
                            && PlayerData.Instance.useDaoju.Contains(13))
                        {
                            str += "3,";
                        }
                        if (!PlayerData.Instance.usedDj.Contains(4)
                            && PlayerData.Instance.useDaoju.Contains(14))
                        {
                            str += "4,";
                        }
                        if (str.Length != 0)
                        {
                            SendUseDaoju(str);
                        }
                    }
                    // Cleared after every check above, so the next battle starts with an empty
                    // list.
                    PlayerData.Instance.useDaoju.Clear();

                    // onGQBattleEnd runs after every request triggered above has been sent.
                    if (onGQBattleEnd != null)
                    {
                        onGQBattleEnd();
                    }
                    break;
                }

            // YQ battle start reply; only the result code is read and passed on.
            case 206:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort battleResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("yq begin result:" + battleResult);
                    if (onYQBattleBegin != null)
                    {
                        onYQBattleBegin(battleResult);
                    }
                    break;
                }
            // YQ battle end reply. tempGameResult from SendYQBattleEnd is applied when its
            // gameMode is 1; the day-task, item and score checks below run regardless.
            case 208:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort battleResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("yq end result:" + battleResult);
                    if (tempGameResult.gameMode == 1)
                    {
                        PlayerData.Instance.playerLevel = (ushort)tempGameResult.lv;
                        PlayerData.Instance.playerExp = (int)tempGameResult.exp;
                        // Score and top level keep the higher of the stored and new values, so a
                        // worse run does not lower them.
                        if (tempGameResult.score > PlayerData.Instance.selfYQScore)
                        {
                            PlayerData.Instance.selfYQScore = tempGameResult.score;
                        }
                        if (tempGameResult.ceng > PlayerData.Instance.YQTopLevel)
                        {
                            PlayerData.Instance.YQTopLevel = tempGameResult.ceng;
                        }
                    }

                    // Day task 2 targets 2 YQ battles. Task 4 is bumped once when a helper is set,
                    // that is when helperId is above 0.
                    if (PlayerData.Instance.dayTask[2] < 2)
                    {
                        SendSetDayTask(2);
                    }
                    if (PlayerData.Instance.helperId > 0)
                    {
                        if (PlayerData.Instance.dayTask[4] < 1)
                        {
                            SendSetDayTask(4);
                        }
                    }

                    // Same item-use handling for day task 5 and achievement 17 as after a gate
                    // battle.
                    if (PlayerData.Instance.useDaoju.Count > 0)
                    {
                        if (PlayerData.Instance.dayTask[5] == 0)
                        {
                            SendSetDayTask(5);
                            if (PlayerData.Instance.useDaoju.Count > 1)
                            {
                                SendSetDayTask(5);
                            }
                        }
                        else if (PlayerData.Instance.dayTask[5] == 1)
                        {
                            SendSetDayTask(5);
                        }
                    }
                    if (PlayerData.Instance.achieveList[17].state == 0)
                    {
                        string str = string.Empty;
                        if (!PlayerData.Instance.usedDj.Contains(1))
                        {
                            for (int i = 1; i < 12; i++)
                            {
                                if (PlayerData.Instance.useDaoju.Contains(i))
                                {
                                    str += "1,";
                                    break;
                                }
                            }
                        }
                        if (!PlayerData.Instance.usedDj.Contains(2)
                            && PlayerData.Instance.useDaoju.Contains(12))
                        {
                            str += "2,";
                        }
                        if (!PlayerData.Instance.usedDj.Contains(3)
                            && PlayerData.Instance.useDaoju.Contains(13))
                        {
                            str += "3,";
                        }
                        if (!PlayerData.Instance.usedDj.Contains(4)
                            && PlayerData.Instance.useDaoju.Contains(14))
                        {
                            str += "4,";
                        }
                        if (str.Length != 0)
                        {
                            SendUseDaoju(str);
                        }
                    }
                    PlayerData.Instance.useDaoju.Clear();
                    // spendMoney is reset to 0 after each YQ and XL battle end.
                    PlayerData.spendMoney = 0;
                    // Score achievements form a chain and only the first unreached one is
                    // examined. Example: with 6 reached and 12 not, a score of 200000 sends only
                    // 12; 22 waits for a later battle. Thresholds use tempYQScore saved by
                    // SendYQBattleEnd: 40000, 150000, 300000, 600000, 1000000, 1400000, 2000000.
                    // Achievement 6 is requested after any finished YQ battle while it is
                    // unreached.
                    if (PlayerData.Instance.achieveList[6].state == 0)
                    {
                        instance.SendSetAchieve(6);
                    }
                    else if (PlayerData.Instance.achieveList[12].state == 0)
                    {
                        if (tempYQScore >= 40000)
                        {
                            instance.SendSetAchieve(12);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[22].state == 0)
                    {
                        if (tempYQScore >= 150000)
                        {
                            instance.SendSetAchieve(22);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[32].state == 0)
                    {
                        if (tempYQScore >= 300000)
                        {
                            instance.SendSetAchieve(32);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[42].state == 0)
                    {
                        if (tempYQScore >= 600000)
                        {
                            instance.SendSetAchieve(42);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[52].state == 0)
                    {
                        if (tempYQScore >= 1000000)
                        {
                            instance.SendSetAchieve(52);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[57].state == 0)
                    {
                        if (tempYQScore >= 1400000)
                        {
                            instance.SendSetAchieve(57);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[61].state == 0)
                    {
                        if (tempYQScore >= 2000000)
                        {
                            instance.SendSetAchieve(61);
                        }
                    }
                    if (onYQBattleEnd != null)
                    {
                        onYQBattleEnd();
                    }
                    break;
                }

            // XL battle start reply; only the result code is read and passed on.
            case 210:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort battleResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("xl begin result:" + battleResult);
                    if (onXLBattleBegin != null)
                    {
                        onXLBattleBegin(battleResult);
                    }
                    break;
                }
            // XL battle end reply. It mirrors 208 with mode-2 data and XL thresholds, and also
            // counts usedXLCount locally.
            case 212:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort battleResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("yq end result:" + battleResult);
                    //新纪录: 在下面更新最高分之前判断
                    bool xlBest = tempXLScore > PlayerData.Instance.selfXLScore;
                    // The best-score test above reads selfXLScore before this block can raise it;
                    // reversing the order would make a new best compare against itself.
                    if (tempGameResult.gameMode == 2)
                    {
                        PlayerData.Instance.playerLevel = (ushort)tempGameResult.lv;
                        PlayerData.Instance.playerExp = (int)tempGameResult.exp;
                        if (tempGameResult.score > PlayerData.Instance.selfXLScore)
                        {
                            PlayerData.Instance.selfXLScore = tempGameResult.score;
                        }
                        if (tempGameResult.ceng > PlayerData.Instance.XLTopLevel)
                        {
                            PlayerData.Instance.XLTopLevel = tempGameResult.ceng;
                        }
                        // usedXLCount rises by one for each XL battle end that carries mode-2
                        // data.
                        PlayerData.Instance.usedXLCount++;
                    }
                    // Day task 3 targets 3 XL battles; task 4 follows the same helper rule as
                    // after YQ.
                    if (PlayerData.Instance.dayTask[3] < 3)
                    {
                        SendSetDayTask(3);
                    }
                    if (PlayerData.Instance.helperId > 0)
                    {
                        if (PlayerData.Instance.dayTask[4] < 1)
                        {
                            SendSetDayTask(4);
                        }
                    }
                    // Same item-use handling as after gate and YQ battles.
                    if (PlayerData.Instance.useDaoju.Count > 0)
                    {
                        if (PlayerData.Instance.dayTask[5] == 0)
                        {
                            SendSetDayTask(5);
                            if (PlayerData.Instance.useDaoju.Count > 1)
                            {
                                SendSetDayTask(5);
                            }
                        }
                        else if (PlayerData.Instance.dayTask[5] == 1)
                        {
                            SendSetDayTask(5);
                        }
                    }
                    if (PlayerData.Instance.achieveList[17].state == 0)
                    {
                        string str = string.Empty;
                        if (!PlayerData.Instance.usedDj.Contains(1))
                        {
                            for (int i = 1; i < 12; i++)
                            {
                                if (PlayerData.Instance.useDaoju.Contains(i))
                                {
                                    str += "1,";
                                    break;
                                }
                            }
                        }
                        if (!PlayerData.Instance.usedDj.Contains(2)
                            && PlayerData.Instance.useDaoju.Contains(12))
                        {
                            str += "2,";
                        }
                        if (!PlayerData.Instance.usedDj.Contains(3)
                            && PlayerData.Instance.useDaoju.Contains(13))
                        {
                            str += "3,";
                        }
                        if (!PlayerData.Instance.usedDj.Contains(4)
                            && PlayerData.Instance.useDaoju.Contains(14))
                        {
                            str += "4,";
                        }
                        if (str.Length != 0)
                        {
                            SendUseDaoju(str);
                        }
                    }
                    PlayerData.Instance.useDaoju.Clear();
                    PlayerData.spendMoney = 0;
                    // Same first-unreached chain as the YQ scores, using tempXLScore: 80000,
                    // 300000, 800000, 1350000, 2000000, 2500000, 3500000. Achievement 7 is
                    // requested after any finished XL battle while it is unreached.
                    if (PlayerData.Instance.achieveList[7].state == 0)
                    {
                        instance.SendSetAchieve(7);
                    }
                    else if (PlayerData.Instance.achieveList[13].state == 0)
                    {
                        if (tempXLScore >= 80000)
                        {
                            instance.SendSetAchieve(13);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[23].state == 0)
                    {
                        if (tempXLScore >= 300000)
                        {
                            instance.SendSetAchieve(23);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[33].state == 0)
                    {
                        if (tempXLScore >= 800000)
                        {
                            instance.SendSetAchieve(33);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[43].state == 0)
                    {
                        if (tempXLScore >= 1350000)
                        {
                            instance.SendSetAchieve(43);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[53].state == 0)
                    {
                        if (tempXLScore >= 2000000)
                        {
                            instance.SendSetAchieve(53);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[58].state == 0)
                    {
                        if (tempXLScore >= 2500000)
                        {
                            instance.SendSetAchieve(58);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[62].state == 0)
                    {
                        if (tempXLScore >= 3500000)
                        {
                            instance.SendSetAchieve(62);
                        }
                    }
                    if (onXLBattleEnd != null)
                    {
                        onXLBattleEnd();
                    }
                    // A new personal best requests the player's XL rank (145 with type 2),
                    // answered by 146. If selfXLRank is still 0 at this point, getXLReward is set
                    // to 1 without waiting for that reply.
                    if (xlBest)
                    {
                        SendMyXL();
                        if (PlayerData.Instance.selfXLRank == 0)
                        {
                            Log("--first get xl rank, set getXLReward 1.");
                            PlayerData.Instance.getXLReward = 1;
                        }
                    }
                    break;
                }

            // Inventory list: a count, then 8 bytes per item (4-byte id, 4-byte amount), each
            // passed to AdjustItem with the amount cast to int.
            case 137:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort itemCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    for (int i = 0; i < itemCount; i++)
                    {
                        Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                        uint id = BitConverter.ToUInt32(temp4, 0);
                        index += 4;
                        Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                        uint val = BitConverter.ToUInt32(temp4, 0);
                        index += 4;
                        PlayerData.Instance.AdjustItem(id, (int)val);
                        Log("--has item " + id + "-" + val);
                    }
                    break;
                }
            // Own-rank reply: a type, a 4-byte score and a 4-byte rank. Type 1 updates power
            // fields and type 2 XL fields; other types are ignored.
            case 146:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort rankType = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint myScore = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint rank = BitConverter.ToUInt32(temp4, 0);
                    index += 4;

                    // The callback runs before UpdateMyPowerRankData or UpdateMyXLRankData is
                    // called, so handlers see the new score and rank fields first.
                    if (rankType == 1)
                    {
                        PlayerData.Instance.selfPower = myScore;
                        PlayerData.Instance.selfPowerRank = rank;
                        if (onSelfPowerRank != null)
                        {
                            onSelfPowerRank();
                        }
                        PlayerData.Instance.UpdateMyPowerRankData();
                    }
                    else if (rankType == 2)
                    {
                        PlayerData.Instance.selfXLScore = myScore;
                        PlayerData.Instance.selfXLRank = rank;
                        Log("my xl rank:" + rank);
                        if (onSelfXLRank != null)
                        {
                            onSelfXLRank();
                        }
                        PlayerData.Instance.UpdateMyXLRankData();
                    }
                    break;
                }
            // Friend ranking: a type and a count, then per player a length-prefixed name, score
            // (4), plane (2), rank (4), id (4), level (2), power (4) and help level (2), which is
            // 22 bytes plus the name. The list for that type is cleared first and rebuilt keyed by
            // rank.
            case 148:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort rankType = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort playCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;

                    Log("friend rank type:" + rankType + ",count:" + playCount);
                    if (rankType == 1)
                    {
                        PlayerData.Instance.friendPowerRank.Clear();
                        for (int i = 0; i < playCount; i++)
                        {
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort len = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            string name = Encoding.UTF8.GetString(bytes, index, len);
                            index += len;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint score = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort plane = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint rank = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint id = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort lv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint power = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort helpLv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            // Two records with the same rank leave the later one in place.
                            if (PlayerData.Instance.friendPowerRank.ContainsKey(rank))
                            {
                                PlayerData.Instance.friendPowerRank[rank] = new RankItemData(id, plane, name, score, rank, lv, power, helpLv);
                            }
                            else
                            {
                                PlayerData.Instance.friendPowerRank.Add(rank, new RankItemData(id, plane, name, score, rank, lv, power, helpLv));
                            }
                        }
                        if (onFriendPowerRank != null)
                        {
                            Log("onFriendPowerRank not null");
                            onFriendPowerRank();
                        }
                        else
                        {
                            Log("onFriendPowerRank null");
                        }
                    }
                    else if (rankType == 2)
                    {
                        // The XL list follows the same record layout and clearing rule as the
                        // power list.
                        PlayerData.Instance.friendXLRank.Clear();
                        for (int i = 0; i < playCount; i++)
                        {
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort len = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            string name = Encoding.UTF8.GetString(bytes, index, len);
                            index += len;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint score = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort plane = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint rank = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint id = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort lv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint power = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort helpLv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            if (PlayerData.Instance.friendXLRank.ContainsKey(rank))
                            {
                                PlayerData.Instance.friendXLRank[rank] = new RankItemData(id, plane, name, score, rank, lv, power, helpLv);
                            }
                            else
                            {
                                PlayerData.Instance.friendXLRank.Add(rank, new RankItemData(id, plane, name, score, rank, lv, power, helpLv));
                            }
                        }
                        if (onFriendXLRank != null)
                        {
                            onFriendXLRank();
                        }
                    }
                    break;
                }
            // Stranger power list with the same record layout as 148. Only type 1 is handled, and
            // that list is replaced as a whole.
            case 150:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort rankType = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort playCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    if (rankType == 1)
                    {
                        PlayerData.Instance.strangerPowerRank.Clear();
                        for (int i = 0; i < playCount; i++)
                        {
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort len = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            string name = Encoding.UTF8.GetString(bytes, index, len);
                            index += len;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint score = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort plane = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint rank = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint id = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort lv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint power = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort helpLv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Log("fNameLen:" + len + ",Name:" + name);
                            if (PlayerData.Instance.strangerPowerRank.ContainsKey(rank))
                            {
                                PlayerData.Instance.strangerPowerRank[rank] = new RankItemData(id, plane, name, score, rank, lv, power, helpLv);
                            }
                            else
                            {
                                PlayerData.Instance.strangerPowerRank.Add(rank, new RankItemData(id, plane, name, score, rank, lv, power, helpLv));
                            }
                        }
                        if (onStrangerPowerRank != null)
                        {
                            onStrangerPowerRank();
                        }
                    }
                    break;
                }

            // Found player: a 4-byte id, a length-prefixed name and a plane. It is stored in
            // addFriends keyed by name, so a second result with the same name keeps the first
            // entry. onAddFriend fires either way.
            case 118://find friend
                {
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint id = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort len = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    string name = Encoding.UTF8.GetString(bytes, index, len);
                    index += len;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort plane = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    if (!PlayerData.Instance.addFriends.ContainsKey(name))
                    {
                        PlayerData.Instance.addFriends.Add(name, new FriendData((int)id, name, plane, 0));
                    }
                    Log("---add friend:" + id + "," + name + "," + plane);
                    if (onAddFriend != null)
                    {
                        onAddFriend();
                    }
                }
                break;
            // World ranking page answering SendRank, with the same record layout as 148. These
            // dictionaries are not cleared, so pages requested with different begin values
            // accumulate, and a record at an existing rank overwrites it.
            case 144://世界排行
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort rankType = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort playCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("rankType:" + rankType + ",count:" + playCount);
                    if (rankType == 1)//战力排名
                    {
                        for (int i = 0; i < playCount; i++)
                        {
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort len = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            string name = Encoding.UTF8.GetString(bytes, index, len);
                            index += len;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint score = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort plane = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint rank = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint id = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort lv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint power = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort helpLv = BitConverter.ToUInt16(temp, 0);
                            index += 2;

                            if (PlayerData.Instance.allPowerRank.ContainsKey(rank))
                            {
                                PlayerData.Instance.allPowerRank[rank] = new RankItemData(id, plane, name, score, rank, lv, power, helpLv);
                            }
                            else
                            {
                                PlayerData.Instance.allPowerRank.Add(rank, new RankItemData(id, plane, name, score, rank, lv, power, helpLv));
                            }
                        }
                        if (onPowerRank != null)
                        {
                            onPowerRank();
                        }
                    }
                    else if (rankType == 2)
                    {
                        for (int i = 0; i < playCount; i++)
                        {
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort len = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            string name = Encoding.UTF8.GetString(bytes, index, len);
                            index += len;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint score = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort plane = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint rank = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint id = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort lv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                            uint power = BitConverter.ToUInt32(temp4, 0);
                            index += 4;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort helpLv = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            if (PlayerData.Instance.allXLRank.ContainsKey(rank))
                            {
                                PlayerData.Instance.allXLRank[rank] = new RankItemData(id, plane, name, score, rank, lv, power, helpLv);
                            }
                            else
                            {
                                Debug.Log("add rank:" + rank);
                                PlayerData.Instance.allXLRank.Add(rank, new RankItemData(id, plane, name, score, rank, lv, power, helpLv));
                            }
                        }
                        if (onXLRank != null)
                        {
                            onXLRank();
                        }
                    }
                }
                break;
            // Assistant lineup: a count, then id and level pairs (2 bytes each), added to
            // assistantList or overwriting existing entries.
            case 153://获取玩家阵容信息
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort count3 = BitConverter.ToUInt16(temp, 0);
                index += 2;
                for (int i = 0; i < count3; i++)
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort assistantId = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort assistantLv = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("assistantList id:" + assistantId + ",lv:" + assistantLv);
                    if (!PlayerData.Instance.assistantList.ContainsKey(assistantId))
                    {
                        PlayerData.Instance.assistantList.Add(assistantId, assistantLv);
                    }
                    else
                    {
                        PlayerData.Instance.assistantList[assistantId] = assistantLv;
                    }
                }
                break;
            // Friend list: a count, then per friend a length-prefixed name, level (2) and power
            // (4). Only unknown names are added, so existing entries are not refreshed by this
            // reply.
            case 138://返回好友列表
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort friendCount = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("friendCount:" + friendCount);

                    for (int i = 0; i < friendCount; i++)
                    {
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort nameLen = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        string name = Encoding.UTF8.GetString(bytes, index, nameLen);
                        index += nameLen;
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort lv = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                        uint power = BitConverter.ToUInt32(temp4, 0);
                        index += 4;
                        Log("has friend:" + name);
                        if (!PlayerData.Instance.friendList.ContainsKey(name))
                        {
                            PlayerData.Instance.friendList.Add(name, new FriendData(0, name, lv, power));
                        }
                    }
                    // Achievement 19 is requested at one friend and 27 at ten, each while still
                    // unreached.
                    if (PlayerData.Instance.friendList.Count >= 1)
                    {
                        if (PlayerData.Instance.achieveList[19].state == 0)
                        {
                            instance.SendSetAchieve(19);
                        }
                        if (PlayerData.Instance.friendList.Count >= 10)
                        {
                            if (PlayerData.Instance.achieveList[27].state == 0)
                            {
                                instance.SendSetAchieve(27);
                            }
                        }
                    }
                    break;
                }

            // Helper reply. Result 0 carries the helper's 4-byte id, stored as helperId; day task
            // 4 after YQ and XL battles depends on it being above 0.
            case 152://回复设置助战玩家
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 result2 = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (result2 == 0)
                {
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint id = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    PlayerData.Instance.helperId = id;
                    if (onSetHelper != null)
                    {
                        Log(" on set helper");
                        onSetHelper();
                    }

                }
                break;
            case 169:
                break;
            // Nickname reply answering SendNickName or SendSetNickname, which both use command 54.
            case 55://返回修改玩家名字的结果
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 result3 = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (onNickNameResult != null)
                {
                    onNickNameResult(result3);
                }
                break;
            // Genius upgrade reply. Result 0 fires onSetGenius; PlayerData is not changed here.
            case 130://升级天赋处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 setGeniusResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (setGeniusResult == 0)
                {
                    if (onSetGenius != null)
                    {
                        onSetGenius();
                    }
                }
                break;
            // Genius reset reply. onResetGenius fires on result 0, while achievement 3 is
            // requested whatever the result.
            case 132://重置天赋处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 resetGeniusResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (resetGeniusResult == 0)
                {
                    if (onResetGenius != null)
                    {
                        onResetGenius();
                    }
                }
                if (PlayerData.Instance.achieveList[3].state == 0)
                {
                    instance.SendSetAchieve(3);
                }
                break;
            // AI upgrade reply; result 0 raises aiLevel by one locally.
            case 122://升级AI处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 aiUpgradeResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (aiUpgradeResult == 0)
                {
                    PlayerData.Instance.aiLevel += 1;
                    if (onAIUpgrade != null)
                    {
                        onAIUpgrade();
                    }
                }
                break;
            // Help upgrade reply. Result 0 raises helpLevel by one, then tests the first unreached
            // achievement in the chain 18, 26, 38, 49, 64 against levels 1, 2, 3, 4 and 6.
            case 161://助爆力进度升级处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 upgradeBoosterResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (upgradeBoosterResult == 0)
                {
                    PlayerData.Instance.helpLevel += 1;
                    if (PlayerData.Instance.achieveList[18].state == 0)
                    {
                        if (PlayerData.Instance.helpLevel >= 1)
                        {
                            instance.SendSetAchieve(18);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[26].state == 0)
                    {
                        if (PlayerData.Instance.helpLevel >= 2)
                        {
                            instance.SendSetAchieve(26);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[38].state == 0)
                    {
                        if (PlayerData.Instance.helpLevel >= 3)
                        {
                            instance.SendSetAchieve(38);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[49].state == 0)
                    {
                        if (PlayerData.Instance.helpLevel >= 4)
                        {
                            instance.SendSetAchieve(49);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[64].state == 0)
                    {
                        if (PlayerData.Instance.helpLevel >= 6)
                        {
                            instance.SendSetAchieve(64);
                        }
                    }
                    if (onHelpUpgrade != null)
                    {
                        onHelpUpgrade();
                    }
                }
                break;
            // Plane upgrade reply. It carries no plane id, so the id saved by SendPlaneUpgrade in
            // tempPlaneUpgradeId gets one more level. Another SendPlaneUpgrade before this reply
            // arrives would change which plane is raised.
            case 128://升级飞机处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 upgradePlaneResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (upgradePlaneResult == 0)
                {
                    PlayerData.Instance.planeLevels[tempPlaneUpgradeId - 1] += 1;
                    // Level-4 achievement chain, testing only the first unreached one: 16 when the
                    // upgraded plane reaches 4; 29 when at least one other plane is also at 4; 39
                    // when exactly two others are; 47 when exactly four are; 54 when exactly five
                    // are. Example: a third plane reaching 4 with two others already there
                    // satisfies 39.
                    if (PlayerData.Instance.achieveList[16].state == 0)
                    {
                        if (PlayerData.Instance.planeLevels[tempPlaneUpgradeId - 1] == 4)
                        {
                            instance.SendSetAchieve(16);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[29].state == 0)
                    {
                        if (PlayerData.Instance.planeLevels[tempPlaneUpgradeId - 1] == 4)
                        {
                            // Each test runs only on the upgrade that lands exactly on level 4,
                            // because the upgraded plane is compared with == 4.
                            for (int j = 0; j < PlayerData.Instance.planeLevels.Length; j++)
                            {
                                if (j != tempPlaneUpgradeId - 1)
                                {
                                    if (PlayerData.Instance.planeLevels[j] == 4)
                                    {
                                        instance.SendSetAchieve(29);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (PlayerData.Instance.achieveList[39].state == 0)
                    {
                        if (PlayerData.Instance.planeLevels[tempPlaneUpgradeId - 1] == 4)
                        {
                            int count = 0;
                            for (int j = 0; j < PlayerData.Instance.planeLevels.Length; j++)
                            {
                                if (j != tempPlaneUpgradeId - 1)
                                {
                                    if (PlayerData.Instance.planeLevels[j] == 4)
                                    {
                                        count++;
                                    }
                                }
                            }
                            if (count == 2)
                            {
                                instance.SendSetAchieve(39);
                            }
                        }
                    }
                    else if (PlayerData.Instance.achieveList[47].state == 0)
                    {
                        if (PlayerData.Instance.planeLevels[tempPlaneUpgradeId - 1] == 4)
                        {
                            int count = 0;
                            for (int j = 0; j < PlayerData.Instance.planeLevels.Length; j++)
                            {
                                if (j != tempPlaneUpgradeId - 1)
                                {
                                    if (PlayerData.Instance.planeLevels[j] == 4)
                                    {
                                        count++;
                                    }
                                }
                            }
                            if (count == 4)
                            {
                                instance.SendSetAchieve(47);
                            }
                        }
                    }
                    else if (PlayerData.Instance.achieveList[54].state == 0)
                    {
                        if (PlayerData.Instance.planeLevels[tempPlaneUpgradeId - 1] == 4)
                        {
                            int count = 0;
                            for (int j = 0; j < PlayerData.Instance.planeLevels.Length; j++)
                            {
                                if (j != tempPlaneUpgradeId - 1)
                                {
                                    if (PlayerData.Instance.planeLevels[j] == 4)
                                    {
                                        count++;
                                    }
                                }
                            }
                            if (count == 5)
                            {
                                instance.SendSetAchieve(54);
                            }
                        }
                    }
                    if (onPlaneUpgrade != null)
                    {
                        onPlaneUpgrade();
                    }
                }
                break;
            // Equipment upgrade reply carrying the equipment id, 1 to 3. Result 0 raises that
            // level, bumps day task 6 while it is below 1, and tests achievements.
            case 124://升级装备处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 upgradeEquipResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 equipId = BitConverter.ToUInt16(temp, 0);
                index += 2;

                Log(equipId + " equipUpgradeResult:" + upgradeEquipResult);
                if (upgradeEquipResult == 0)
                {
                    if (equipId == 1)
                    {
                        PlayerData.Instance.equip1Lv++;
                    }
                    else if (equipId == 2)
                    {
                        PlayerData.Instance.equip2Lv++;
                    }
                    else if (equipId == 3)
                    {
                        PlayerData.Instance.equip3Lv++;
                    }
                    if (PlayerData.Instance.dayTask[6] < 1)
                    {
                        SendSetDayTask(6);
                    }

                    // Equipment achievements need all three items at the same exact level, in
                    // steps of 5 from 5 to 60; each achievement id equals its level. Only the
                    // first unreached step is tested. For example, levels 10/10/10 with
                    // achievement 5 already reached send 10.
                    if (PlayerData.Instance.achieveList[5].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 5 && PlayerData.Instance.equip2Lv == 5
                            && PlayerData.Instance.equip3Lv == 5)
                        {
                            instance.SendSetAchieve(5);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[10].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 10 && PlayerData.Instance.equip2Lv == 10
                            && PlayerData.Instance.equip3Lv == 10)
                        {
                            instance.SendSetAchieve(10);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[15].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 15 && PlayerData.Instance.equip2Lv == 15
                            && PlayerData.Instance.equip3Lv == 15)
                        {
                            instance.SendSetAchieve(15);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[20].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 20 && PlayerData.Instance.equip2Lv == 20
                            && PlayerData.Instance.equip3Lv == 20)
                        {
                            instance.SendSetAchieve(20);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[25].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 25 && PlayerData.Instance.equip2Lv == 25
                            && PlayerData.Instance.equip3Lv == 25)
                        {
                            instance.SendSetAchieve(25);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[30].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 30 && PlayerData.Instance.equip2Lv == 30
                            && PlayerData.Instance.equip3Lv == 30)
                        {
                            instance.SendSetAchieve(30);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[35].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 35 && PlayerData.Instance.equip2Lv == 35
                            && PlayerData.Instance.equip3Lv == 35)
                        {
                            instance.SendSetAchieve(35);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[40].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 40 && PlayerData.Instance.equip2Lv == 40
                            && PlayerData.Instance.equip3Lv == 40)
                        {
                            instance.SendSetAchieve(40);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[45].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 45 && PlayerData.Instance.equip2Lv == 45
                            && PlayerData.Instance.equip3Lv == 45)
                        {
                            instance.SendSetAchieve(45);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[50].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 50 && PlayerData.Instance.equip2Lv == 50
                            && PlayerData.Instance.equip3Lv == 50)
                        {
                            instance.SendSetAchieve(50);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[55].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 55 && PlayerData.Instance.equip2Lv == 55
                            && PlayerData.Instance.equip3Lv == 55)
                        {
                            instance.SendSetAchieve(55);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[60].state == 0)
                    {
                        if (PlayerData.Instance.equip1Lv == 60 && PlayerData.Instance.equip2Lv == 60
                            && PlayerData.Instance.equip3Lv == 60)
                        {
                            instance.SendSetAchieve(60);
                        }
                    }
                    if (onEquipUpgrade != null)
                    {
                        onEquipUpgrade();
                    }
                }
                break;
            // Assistant upgrade reply. It names no assistant, so the entry raised is
            // tempAssistantUpgradeId from SendSetAssistantLevel, and that key must already be in
            // assistantList.
            case 159://升级助战阵容处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 upgradeTeamResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (upgradeTeamResult == 0)
                {
                    PlayerData.Instance.assistantList[tempAssistantUpgradeId] += 1;
                    // Assistant achievement chain, testing only the first unreached one: 9 at
                    // level 2; 28 at 3 when another is at 3 or more; 37 at 4; 44 at 4 when another
                    // is at 4 or more; 46 at 5; 58 at 5 with exactly four others at 5 or more; 63
                    // with exactly seven others. Example: upgrading to 5 with four others at 5
                    // sends 58.
                    if (PlayerData.Instance.achieveList[9].state == 0)
                    {
                        if (PlayerData.Instance.assistantList[tempAssistantUpgradeId] >= 2)
                        {
                            instance.SendSetAchieve(9);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[28].state == 0)
                    {
                        if (PlayerData.Instance.assistantList[tempAssistantUpgradeId] >= 3)
                        {
                            bool pass = false;
                            // Keys are compared with the upgraded id so that the upgraded
                            // assistant is not counted as one of the others.
                            foreach (ushort key in PlayerData.Instance.assistantList.Keys)
                            {
                                if (key != tempAssistantUpgradeId)
                                {
                                    if (PlayerData.Instance.assistantList[key] >= 3)
                                    {
                                        pass = true;
                                        break;
                                    }
                                }
                            }
                            if (pass)
                            {
                                instance.SendSetAchieve(28);
                            }
                        }
                    }
                    else if (PlayerData.Instance.achieveList[37].state == 0)
                    {
                        if (PlayerData.Instance.assistantList[tempAssistantUpgradeId] >= 4)
                        {
                            instance.SendSetAchieve(37);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[44].state == 0)
                    {
                        if (PlayerData.Instance.assistantList[tempAssistantUpgradeId] >= 4)
                        {
                            bool pass = false;
                            foreach (ushort key in PlayerData.Instance.assistantList.Keys)
                            {
                                if (key != tempAssistantUpgradeId)
                                {
                                    if (PlayerData.Instance.assistantList[key] >= 4)
                                    {
                                        pass = true;
                                        break;
                                    }
                                }
                            }
                            if (pass)
                            {
                                instance.SendSetAchieve(44);
                            }
                        }
                    }
                    else if (PlayerData.Instance.achieveList[46].state == 0)
                    {
                        if (PlayerData.Instance.assistantList[tempAssistantUpgradeId] >= 5)
                        {
                            instance.SendSetAchieve(46);
                        }
                    }
                    else if (PlayerData.Instance.achieveList[58].state == 0)
                    {
                        if (PlayerData.Instance.assistantList[tempAssistantUpgradeId] >= 5)
                        {
                            int count = 0;
                            foreach (ushort key in PlayerData.Instance.assistantList.Keys)
                            {
                                if (key != tempAssistantUpgradeId)
                                {
                                    if (PlayerData.Instance.assistantList[key] >= 5)
                                    {
                                        count++;
                                    }
                                }
                            }
                            if (count == 4)
                            {
                                instance.SendSetAchieve(58);
                            }
                        }
                    }
                    else if (PlayerData.Instance.achieveList[63].state == 0)
                    {
                        if (PlayerData.Instance.assistantList[tempAssistantUpgradeId] >= 5)
                        {
                            int count = 0;
                            foreach (ushort key in PlayerData.Instance.assistantList.Keys)
                            {
                                if (key != tempAssistantUpgradeId)
                                {
                                    if (PlayerData.Instance.assistantList[key] >= 5)
                                    {
                                        count++;
                                    }
                                }
                            }
                            if (count == 7)
                            {
                                instance.SendSetAchieve(63);
                            }
                        }
                    }
                    if (onAssistantUpgrade != null)
                    {
                        onAssistantUpgrade();
                    }
                }
                break;
            // Stamina purchase reply. Result 0 fires onGetTili; no values are read here.
            case 108://购买体力处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                UInt16 buyTiliResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (buyTiliResult == 0)
                {
                    if (onGetTili != null)
                    {
                        onGetTili();
                    }
                }

                break;
            // Shop contents: a count, then 14 bytes per item (id 4, number 2, price type 2, price
            // 4, buy type 2), then a 4-byte number of seconds until refresh. The list is cleared
            // first.
            case 167://返回商店信息
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort shopCount = BitConverter.ToUInt16(temp, 0);
                index += 2;
                PlayerData.Instance.shopList.Clear();
                for (int i = 0; i < shopCount; i++)
                {
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint goodsId = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort num = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort priceType = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                    uint price = BitConverter.ToUInt32(temp4, 0);
                    index += 4;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort buyType = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    GoodsItemData gid = new GoodsItemData(goodsId, num, priceType, price, buyType);
                    // Goods ids are used as keys, so each id is expected once per list.
                    PlayerData.Instance.shopList.Add(goodsId, gid);
                    Log("Shop goods,id:" + goodsId + ",priceType:" + priceType + ",price:" + price);
                }
                Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                uint time = BitConverter.ToUInt32(temp4, 0);
                index += 4;
                Log("---shopRemainTime:" + time);
                // shopRefreshTime becomes the local clock plus the remaining seconds; for example,
                // 3600 means one hour after receipt.
                PlayerData.Instance.shopRefreshTime = System.DateTime.Now.AddSeconds(time);
                if (onShopList != null)
                {
                    onShopList();
                }
                break;
            // Assistant purchase reply. Result 0 carries the id, which is added at level 1 when
            // new. Achievement 2 is requested once three or more assistants are owned.
            case 155://购买助战处理返回
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort buyAssistantResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (buyAssistantResult == 0)
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort assistantId = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    if (!PlayerData.Instance.assistantList.ContainsKey(assistantId))
                    {
                        PlayerData.Instance.assistantList.Add(assistantId, 1);
                    }
                    if (onBuyAssistant != null)
                    {
                        onBuyAssistant();
                    }
                    if (PlayerData.Instance.assistantList.Count >= 3)
                    {
                        if (PlayerData.Instance.achieveList[2].state == 0)
                        {
                            instance.SendSetAchieve(2);
                        }
                    }
                    Log("buy assistant " + assistantId);
                }
                break;
            // Day-task snapshot: a count, then task id and progress pairs, followed by four reward
            // flags stored in getTaskReward[0] to [3].
            case 162://返回每日任务信息
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort taskLen = BitConverter.ToUInt16(temp, 0);
                index += 2;
                PlayerData.Instance.dayTask.Clear();
                // taskTotalScore is rebuilt from scratch. Tasks 1 to 6 add their weight when
                // progress meets the targets 5, 2, 3, 1, 2 and 1; the weights are 20, 20, 30, 20,
                // 10 and 10, for at most 110. Example: task 1 at 5 and task 3 at 2 give 20.
                PlayerData.Instance.taskTotalScore = 0;
                for (int i = 0; i < taskLen; i++)
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort taskId = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort taskValue = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    // dayTask was cleared just above, so the overwrite branch is taken only for an
                    // id repeated within this reply.
                    if (!PlayerData.Instance.dayTask.ContainsKey(taskId))
                    {
                        PlayerData.Instance.dayTask.Add(taskId, taskValue);
                    }
                    else
                    {
                        PlayerData.Instance.dayTask[taskId] = taskValue;
                    }
                    switch (taskId)
                    {
                        case 1:
                            if (taskValue >= 5)
                            {
                                PlayerData.Instance.taskTotalScore += 20;
                            }
                            break;
                        case 2:
                            if (taskValue >= 2)
                            {
                                PlayerData.Instance.taskTotalScore += 20;
                            }
                            break;
                        case 3:
                            if (taskValue >= 3)
                            {
                                PlayerData.Instance.taskTotalScore += 30;
                            }
                            break;
                        case 4:
                            if (taskValue >= 1)
                            {
                                PlayerData.Instance.taskTotalScore += 20;
                            }
                            break;
                        case 5:
                            if (taskValue >= 2)
                            {
                                PlayerData.Instance.taskTotalScore += 10;
                            }
                            break;
                        case 6:
                            if (taskValue >= 1)
                            {
                                PlayerData.Instance.taskTotalScore += 10;
                            }
                            break;
                    }
                }
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort reward20 = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort reward40 = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort reward70 = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort reward100 = BitConverter.ToUInt16(temp, 0);
                index += 2;
                PlayerData.Instance.getTaskReward[0] = reward20;
                PlayerData.Instance.getTaskReward[1] = reward40;
                PlayerData.Instance.getTaskReward[2] = reward70;
                PlayerData.Instance.getTaskReward[3] = reward100;
                break;
            // Power update reply. On success the value stashed in PlayerData.tempPower becomes
            // selfPower, and the power rank is requested (145 with type 1).
            case 142:
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort setPowerResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Log("updatePowerResult:" + setPowerResult);
                if (setPowerResult == 0)
                {
                    PlayerData.Instance.selfPower = PlayerData.Instance.tempPower;
                    SendMyPower();
                }
                break;
            // Absolute money and gem values, replacing rather than adding, then onTiliResult.
            case 176:
                Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                PlayerData.Instance.money = (int)BitConverter.ToUInt32(temp4, 0);
                index += 4;
                Buffer.BlockCopy(bytes, index, temp4, 0, 4);
                PlayerData.Instance.gem = (int)BitConverter.ToUInt32(temp4, 0);
                index += 4;
                if (onTiliResult != null)
                {
                    onTiliResult();
                }
                break;
            // Recharge reply carrying the new VIP level. When it is above the stored level, only
            // the perk for that exact level is added, so levels skipped in one jump get no perk
            // here. For example, going from 2 to 4 adds only the level-4 extra stamina purchase.
            case 178:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort vipLv = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    if (PlayerData.Instance.playerVipLevel < vipLv)
                    {
                        if (vipLv == 1) { PlayerData.Instance.hasXLCount += 1; }
                        if (vipLv == 2)
                        {
                            PlayerData.Instance.tiliMax += 20;
                            PlayerData.Instance.canBuyTiliCount += 1;
                            if (onTiliResult != null)
                            {
                                onTiliResult();
                            }
                        }
                        if (vipLv == 3)
                        {
                            PlayerData.Instance.mysticalBoxCount++;
                        }
                        if (vipLv == 4) { PlayerData.Instance.canBuyTiliCount += 1; }
                        if (vipLv == 5) { GateData.AddBossATimes(); }
                        // Levels 6 and 7 carry an extra length-prefixed string for onGetVipItem,
                        // so the payload layout depends on the level.
                        if (vipLv == 6)
                        {
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort len = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            string id = Encoding.UTF8.GetString(bytes, index, len);
                            index += len;
                            if (onGetVipItem != null)
                            {
                                onGetVipItem(id);
                            }
                        }
                        if (vipLv == 7)
                        {
                            PlayerData.Instance.mysticalBoxCount++;
                            Buffer.BlockCopy(bytes, index, temp, 0, 2);
                            ushort len = BitConverter.ToUInt16(temp, 0);
                            index += 2;
                            string id = Encoding.UTF8.GetString(bytes, index, len);
                            index += len;
                            if (onGetVipItem != null)
                            {
                                onGetVipItem(id);
                            }
                        }
                        if (vipLv == 8) { PlayerData.Instance.hasXLCount += 1; }
                        if (vipLv == 9)
                        {
                            PlayerData.Instance.tiliMax += 80;
                            PlayerData.Instance.canBuyTiliCount += 2;
                            if (onTiliResult != null)
                            {
                                onTiliResult();
                            }
                        }
                    }

                    Log("rechargeResult:" + vipLv);
                    // Stored after the comparison above, which needs the old level.
                    PlayerData.Instance.playerVipLevel = vipLv;
                    if (onRecharge != null)
                    {
                        onRecharge(vipLv);
                    }
                    break;
                }
            // Sale reply: item id and count are forwarded to onSaleItem; the inventory is not
            // changed here.
            case 175:
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort saleItemId = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort saleItemCount = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Log("--sale item " + saleItemId + "-" + saleItemCount);
                if (onSaleItem != null)
                {
                    onSaleItem(saleItemId, saleItemCount);
                }
                break;
            // Goods purchase reply: a result and a goods type; on success onBuyGoods receives the
            // type.
            case 116:
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort buyGoodsResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort goodsType = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (buyGoodsResult == 0)
                {
                    if (onBuyGoods != null)
                    {
                        onBuyGoods(goodsType);
                    }
                }
                break;
            // Achievement snapshot: id and state pairs, then the ids of packages already claimed,
            // which get state 2. achieveList must contain every id from 1 to five times the
            // package count.
            case 181://成就系统
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort achieveLen = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    for (int i = 0; i < achieveLen; i++)
                    {
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort id = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort state = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        PlayerData.Instance.achieveList[id].state = state;
                    }
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort packageLen = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    for (int i = 0; i < packageLen; i++)
                    {
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort id = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        PlayerData.Instance.achievePackageList[id].state = 2;
                    }
                    // Package n covers achievements 5n - 4 to 5n; for example, package 2 covers 6
                    // to 10. If none of them has state 0, the package becomes claimable (state 1)
                    // unless it is already claimed.
                    for (int i = 0; i < PlayerData.Instance.achievePackageList.Count; i++)
                    {
                        ushort pId = (ushort)(i + 1);
                        bool pass = true;
                        for (int j = 0; j < 5; j++)
                        {
                            ushort aId = (ushort)(i * 5 + j + 1);
                            if (PlayerData.Instance.achieveList[aId].state == 0)
                            {
                                pass = false;
                                break;
                            }
                        }
                        if (pass && PlayerData.Instance.achievePackageList[pId].state != 2)
                        {
                            PlayerData.Instance.achievePackageList[pId].state = 1;
                        }
                    }
                }
                break;
            // Achievement reached: its state becomes 1 and the id is added to
            // GetAchieve.hasAchieves before onAchieveFinish runs. achieveList must contain the id.
            case 112://成就完成
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort finishAchvId = BitConverter.ToUInt16(temp, 0);
                index += 2;

                Log("achieveId=" + finishAchvId
                    + ",contains:" + PlayerData.Instance.achieveList.ContainsKey(finishAchvId)
                    + ",len:" + PlayerData.Instance.achieveList.Count);
                PlayerData.Instance.achieveList[finishAchvId].state = 1;
                GetAchieve.hasAchieves.Add(finishAchvId);
                if (onAchieveFinish != null)
                {
                    onAchieveFinish(finishAchvId);
                }
                break;
            // On result 0, hasBuyTiliCount rises by one, and achievement 34 is requested once it
            // reaches 5.
            case 187:
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort resetResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (resetResult == 0)
                {
                    PlayerData.Instance.hasBuyTiliCount++;
                    if (PlayerData.Instance.achieveList[34].state == 0)
                    {
                        if (PlayerData.Instance.hasBuyTiliCount >= 5)
                        {
                            instance.SendSetAchieve(34);
                        }
                    }
                }
                break;
            // Reply to SendUseDaoju. The kinds come from tempUseDaojuStr, split on commas with the
            // trailing empty part skipped, and new ones join usedDj. Achievement 17 is requested
            // when usedDj holds exactly four entries.
            case 188:
                Buffer.BlockCopy(bytes, index, temp, 0, 2);
                ushort useDjResult = BitConverter.ToUInt16(temp, 0);
                index += 2;
                if (useDjResult == 0)
                {
                    string[] djs = tempUseDaojuStr.Split(',');
                    if (djs.Length != 0)
                    {
                        for (int i = 0; i < djs.Length - 1; i++)
                        {
                            int id = int.Parse(djs[i]);
                            if (!PlayerData.Instance.usedDj.Contains(id))
                            {
                                PlayerData.Instance.usedDj.Add(id);
                            }
                        }
                    }
                    if (PlayerData.Instance.achieveList[17].state == 0)
                    {
                        if (PlayerData.Instance.usedDj.Count == 4)
                        {
                            instance.SendSetAchieve(17);
                        }
                    }
                }
                break;
            // Day-task increment confirmed: progress rises by one, or starts at 1 for an unknown
            // id. sc is the task's weight whenever the new progress meets its target, so each
            // confirmed step at or past the target adds the weight again.
            case 164:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort id = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    if (PlayerData.Instance.dayTask.ContainsKey(id))
                    {
                        PlayerData.Instance.dayTask[id]++;
                    }
                    else
                    {
                        PlayerData.Instance.dayTask.Add(id, 1);
                    }
                    ushort sc = 0;
                    switch (id)
                    {
                        case 1:
                            if (PlayerData.Instance.dayTask[id] >= 5)
                            {
                                sc += 20;
                            }
                            break;
                        case 2:
                            if (PlayerData.Instance.dayTask[id] >= 2)
                            {
                                sc += 20;
                            }
                            break;
                        case 3:
                            if (PlayerData.Instance.dayTask[id] >= 3)
                            {
                                sc += 30;
                            }
                            break;
                        case 4:
                            if (PlayerData.Instance.dayTask[id] >= 1)
                            {
                                sc += 20;
                            }
                            break;
                        case 5:
                            if (PlayerData.Instance.dayTask[id] >= 2)
                            {
                                sc += 10;
                            }
                            break;
                        case 6:
                            if (PlayerData.Instance.dayTask[id] >= 1)
                            {
                                sc += 10;
                            }
                            break;
                    }
                    // Achievement 14 is requested when this step carries taskTotalScore from below
                    // 100 to 100 or more. For example, 90 plus task 6's weight of 10 gives 100.
                    if (PlayerData.Instance.taskTotalScore < 100 && PlayerData.Instance.taskTotalScore + sc >= 100)
                    {
                        if (PlayerData.Instance.achieveList[14].state == 0)
                        {
                            instance.SendSetAchieve(14);
                        }
                    }
                    PlayerData.Instance.taskTotalScore += sc;
                }
                break;
            // Add-friend reply: a name, a reply code and a plane. Reply 0 adds the name to
            // friendList if absent and tests friend-count achievements 19 and 27 as reply 138
            // does.
            case 120:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort len = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    string name = Encoding.UTF8.GetString(bytes, index, len);
                    index += len;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort reply = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort plane = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("add friend reply:" + name + "," + reply);
                    if (reply == 0)
                    {
                        if (!PlayerData.Instance.friendList.ContainsKey(name))
                        {
                            PlayerData.Instance.friendList.Add(name, new FriendData(0, name, plane, 0));
                        }
                        if (PlayerData.Instance.friendList.Count >= 1)
                        {
                            if (PlayerData.Instance.achieveList[19].state == 0)
                            {
                                instance.SendSetAchieve(19);
                            }
                            if (PlayerData.Instance.friendList.Count >= 10)
                            {
                                if (PlayerData.Instance.achieveList[27].state == 0)
                                {
                                    instance.SendSetAchieve(27);
                                }
                            }
                        }
                    }
                }
                break;
            // Achievement reward. Type 1 is an 'id-count' string for AdjustItem, for example
            // '5-3'. Type 2 is a plane id, granted with the same defaults as reply 126. Type 3 is
            // a number added to resetGeniusCount.
            case 183:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort achieveId = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort rewardType = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    UInt16 len = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    string reward = Encoding.UTF8.GetString(bytes, index, len);
                    index += len;
                    Log("achieve id:" + achieveId + ",achieveReward1:" + rewardType + ",str.len:" + len + ",achieveReward2:" + reward);
                    if (rewardType == 1)
                    {
                        string[] strParts = reward.Split('-');
                        PlayerData.Instance.AdjustItem(uint.Parse(strParts[0]), int.Parse(strParts[1]));
                    }
                    else if (rewardType == 2)
                    {
                        int planeId = int.Parse(reward);
                        if (PlayerData.Instance.hasPlane[planeId - 1] == 0)
                        {
                            PlayerData.Instance.hasPlane[planeId - 1] = 1;
                            PlayerData.Instance.planeLevels[planeId - 1] = 1;
                            PlayerData.Instance.remainGenius[planeId - 1] = 0;
                            for (int j = 0; j < 9; j++)
                            {
                                if (planeId == 2 || planeId == 3)
                                {
                                    if (j == 0 || j == 3 || j == 6)
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 1;
                                    }
                                    else
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 0;
                                    }
                                }
                                else
                                {
                                    if (j == 0 || j == 2 || j == 5)
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 1;
                                    }
                                    else
                                    {
                                        PlayerData.Instance.planeGenius[planeId - 1, j] = 0;
                                    }
                                }
                            }

                        }
                    }
                    else if (rewardType == 3)
                    {
                        PlayerData.Instance.resetGeniusCount += int.Parse(reward);
                    }

                    // The achievement marked as claimed is tempAchieveRewardId, stored by
                    // SendGetAchieveReward or SendGetAchievePackageReward, not the id read from
                    // this payload.
                    PlayerData.Instance.achieveList[tempAchieveRewardId].state = 2;
                    if (onGetAchieveSuccess != null)
                    {
                        onGetAchieveSuccess(rewardType, reward);
                    }
                }
                break;
            // Day-task reward reply. Result 0 passes the reward id to onGetDayTaskReward.
            case 166:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort rewardResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort id = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    if (rewardResult == 0)
                    {
                        Log("---get day reward success!");
                        if (onGetDayTaskReward != null)
                        {
                            onGetDayTaskReward(id);
                        }
                    }
                }
                break;
            // Reset-count purchase reply. Result 0 carries the new absolute resetGeniusCount.
            case 190:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort buyResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    if (buyResult == 0)
                    {
                        Log("---buy reset success!");
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        PlayerData.Instance.resetGeniusCount = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        if (onBuyResetSuccess != null)
                        {
                            onBuyResetSuccess();
                        }
                    }
                }
                break;


            // Item purchase reply. Result 0 carries the item id for onBuyDaoju; inventory changes
            // are not read here.
            case 195:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort buyResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("---buy daoju result:" + buyResult);
                    if (buyResult == 0)
                    {
                        Buffer.BlockCopy(bytes, index, temp, 0, 2);
                        ushort id = BitConverter.ToUInt16(temp, 0);
                        index += 2;
                        if (onBuyDaoju != null)
                        {
                            onBuyDaoju(id);
                        }
                    }
                }
                break;

            case 197:
                {

                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort buyResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("---get vip tili result:" + buyResult);
                    if (buyResult == 0)
                    {
                    }
                }
                break;
            // Force-unlock reply. The result reaches onForceUnlock on success and on failure
            // alike.
            case 221:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort unlockResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("---force unlock result:" + unlockResult);
                    if (unlockResult == 0)
                    {
                    }
                    if (onForceUnlock != null)
                    {
                        onForceUnlock(unlockResult);
                    }
                }
                break;

            case 223:
                {
                    Buffer.BlockCopy(bytes, index, temp, 0, 2);
                    ushort buyResult = BitConverter.ToUInt16(temp, 0);
                    index += 2;
                    Log("---use gem result:" + buyResult);
                    if (buyResult == 0)
                    {
                    }
                }
                break;
            default:
                break;
        }
    }
    /**********************发送命令*********************/
    /// <summary>
    /// 发送注册命令
    /// </summary>
    /// <param name="name">name</param>
    /// <param name="password">password</param>
    public void SendRegist(String name, String password)
    {
        // Without a live socket, the name and password are saved, a connection is opened and the
        // method returns; ConnectAsyncCompleted calls it again after connecting. The payload is
        // two length-prefixed strings, so wordLen is both byte lengths plus 4. For example, name
        // 'ab' and password 'xyz' give 2 + 3 + 4 = 9. The reply is 51.
        if (mSocket == null || !mSocket.Connected)
        {
            isRegist = true;
            nameRegist = name;
            passwordRegist = password;
            CreateConnection();
            return;
        }
        Debug.Log("Send regist");
        try
        {
            UInt16 cmd = 50;
            UInt16 wordLen = (UInt16)(GetUTF8Length(name) + GetUTF8Length(password) + 4);//2+2
            byteList.Clear();
            WriteUShortOrder(wordLen);
            WriteUShort(cmd);
            WriteString(name);
            WriteString(password);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            Debug.Log("send regist error:" + e);
        }

    }
    /// <summary>
    /// 发送登陆命令 发送 用户名和密码的字节码
    /// </summary>
    /// <param name="name">name</param>
    /// <param name="password">password</param>
    public void SendLogin(String name, String password)
    {
        // Same deferred connect and framing as SendRegist, with command 52; the reply is 53.
        // Calling it again while a connection is pending overwrites the saved credentials.
        if (mSocket == null || !mSocket.Connected)
        {
            isLogin = true;
            nameLogin = name;
            passwordLogin = password;
            Debug.Log("Send login 1");
            CreateConnection();
            return;
        }
        Debug.Log("Send login 2");
        try
        {
            UInt16 cmd = 52;
            UInt16 wordLen = (UInt16)(GetUTF8Length(name) + GetUTF8Length(password) + 4);//2+2
            byteList.Clear();
            WriteUShortOrder(wordLen);
            WriteUShort(cmd);
            WriteString(name);
            WriteString(password);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            Debug.Log("send regist error:" + e);
        }
    }
    /// <summary>
    /// Command 54 with one length-prefixed name, so the length is its UTF-8 byte count plus 2. It
    /// does not reconnect first; with no socket, Send throws and the catch logs the error.
    /// </summary>
    public void SendNickName(String name)
    {
        Debug.Log("Send nick name");
        try
        {
            UInt16 cmd = 54;
            UInt16 wordLen = (UInt16)(GetUTF8Length(name) + 2);
            byteList.Clear();
            WriteUShortOrder(wordLen);
            WriteUShort(cmd);
            WriteString(name);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send nick name error:" + e);
        }
    }
    /// <summary>
    /// 发送加载用户数据命令
    /// </summary>
    public void SendPlayerInfo()
    {
        // Command 101 with a 2-byte zero payload; the full snapshot arrives as reply 102.
        Debug.Log("Send player info");
        try
        {
            UInt16 cmd = 101;//读取玩家信息
            Debug.Log("Send 2," + cmd);
            byteList.Clear();
            WriteUShortOrder(2);
            WriteUShort(cmd);
            WriteUShort(0);
            Send(byteList.ToArray());
            Debug.Log("Send 0,");
        }
        catch (Exception e)
        {
            LogError("send player info error:" + e);
        }
    }
    /// <summary>
    /// Command 105 with an empty payload, so the frame is only the 4-byte header; the reply is 106.
    /// </summary>
    public void SendDayReward()
    {
        Debug.Log("Send day reward");
        try
        {
            UInt16 cmd = 105;//发送每日奖励
            byteList.Clear();
            WriteUShortOrder(0);
            WriteUShort(cmd);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send day reward error:" + e);
        }
    }
    /// <summary>
    /// Command 201 with 12 payload bytes: big id, small id, money and gem. money and gem are set to
    /// 0 before writing, whatever the caller passes. The reply is 202.
    /// </summary>
    public void SendGQBattleBegin(ushort bigId, ushort smallId, uint money, uint gem)
    {
        money = 0;
        gem = 0;
        Debug.Log("Send GateBattleBegin");
        try
        {
            UInt16 cmd = 201;
            byteList.Clear();
            WriteUShortOrder(12);//2+2+4+4
            WriteUShort(cmd);
            WriteUShort(bigId);
            WriteUShort(smallId);
            WriteUInt(money);
            WriteUInt(gem);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send GateBattleBegin error:" + e);
        }
    }

    /// <summary>
    /// Battle result saved by the battle-end senders and read by replies 204, 208 and 212. A reply
    /// uses whichever result was saved last, which is why each reply tests gameMode first.
    /// </summary>
    public GameResultData tempGameResult;
    public void SendGQBattleEnd(ushort bigId, ushort smallId, ushort stars, string items,
        uint lv, uint exp, uint money, uint gem)
    {
        // Saved before the try block, so it is in place for reply 204 even if building or sending
        // the frame throws.
        tempGameResult = new GameResultData(bigId, smallId, stars, items, lv, exp, money, gem);
        Debug.Log("Send GateBattle end");
        try
        {
            UInt16 cmd = 203;
            byteList.Clear();
            // Payload: big id, small id and stars (2 bytes each), the item string with its 2-byte
            // length, then lv, exp, money and gem (4 bytes each). That is 6 + 2 + 16 = 24 plus the
            // item bytes.
            UInt16 len = (UInt16)(GetUTF8Length(items) + 24);
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(bigId);
            WriteUShort(smallId);
            WriteUShort(stars);
            WriteString(items);
            WriteUInt(lv);
            WriteUInt(exp);
            WriteUInt(money);
            WriteUInt(gem);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send GateBattle end error:" + e);
        }
    }
    /// <summary>
    /// Command 205: money and gem (4 bytes each) and plane (2), 10 bytes in all; the reply is 206.
    /// </summary>
    public void SendYQBattleBegin(uint money, uint gem, ushort plane)
    {
        Debug.Log("Send yq BattleBegin");
        try
        {
            UInt16 cmd = 205;
            byteList.Clear();
            WriteUShortOrder(10);
            WriteUShort(cmd);
            WriteUInt(money);
            WriteUInt(gem);
            WriteUShort(plane);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send yq BattleBegin error:" + e);
        }
    }
    /// <summary>
    /// Scores of the last YQ and XL battles sent, used by replies 208 and 212 for score
    /// achievements and the XL best-score test.
    /// </summary>
    private uint tempYQScore = 0;
    private uint tempXLScore = 0;
    public void SendYQBattleEnd(uint score, string items, uint lv, uint exp, ushort count, uint money, uint gem)
    {
        // Mode 1 marks a YQ result so that reply 208 applies it. Payload: score 4, item string 2 +
        // n, lv 4, exp 4, count 2, money 4 and gem 4, which is 24 + n.
        tempGameResult = new GameResultData(1, score, items, lv, exp, count, money, gem);
        tempYQScore = score;
        Debug.Log("Send yq Battle end");
        try
        {
            UInt16 cmd = 207;
            byteList.Clear();
            UInt16 len = (UInt16)(GetUTF8Length(items) + 24);
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUInt(score);
            WriteString(items);
            WriteUInt(lv);
            WriteUInt(exp);
            WriteUShort(count);
            WriteUInt(money);
            WriteUInt(gem);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send yq Battle end error:" + e);
        }
    }
    /// <summary>
    /// Same layout as SendYQBattleBegin with command 209; the reply is 210.
    /// </summary>
    public void SendXLBattleBegin(uint money, uint gem, ushort plane)
    {
        Debug.Log("Send xl BattleBegin");
        try
        {
            UInt16 cmd = 209;
            byteList.Clear();
            WriteUShortOrder(10);
            WriteUShort(cmd);
            WriteUInt(money);
            WriteUInt(gem);
            WriteUShort(plane);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send xl BattleBegin error:" + e);
        }
    }
    public void SendXLBattleEnd(uint score, string items, uint lv, uint exp, ushort count, uint money, uint gem)
    {
        // Mode 2 marks an XL result for reply 212. The payload has the same 24 + n layout as the
        // YQ end, with command 211.
        tempGameResult = new GameResultData(2, score, items, lv, exp, count, money, gem);
        tempXLScore = score;
        Debug.Log("Send xl Battle end");
        try
        {
            UInt16 cmd = 211;
            byteList.Clear();
            UInt16 len = (UInt16)(GetUTF8Length(items) + 24);
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUInt(score);
            WriteString(items);
            WriteUInt(lv);
            WriteUInt(exp);
            WriteUShort(count);
            WriteUInt(money);
            WriteUInt(gem);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send xl Battle end error:" + e);
        }
    }
    /// <summary>
    /// Requests the player's own rank with command 145: type 1 for power, 2 for XL. Reply 146 fills
    /// the self rank fields.
    /// </summary>
    public void SendMyPower()
    {
        SendMyRank(1);
    }
    public void SendMyXL()
    {
        SendMyRank(2);
    }

    private void SendMyRank(ushort type)
    {
        Debug.Log("Send MyRank " + type);
        try
        {
            UInt16 cmd = 145;//发送
            byteList.Clear();
            UInt16 len = 2;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(type);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send MyRank " + type + " error:" + e);
        }
    }
    //请求陌生人列表信息
    public void SendStrangerPower()
    {
        // Command 149 with type 1; reply 150 replaces strangerPowerRank.
        Debug.Log("Send Stranger Power Rank ");
        try
        {
            UInt16 cmd = 149;//发送
            byteList.Clear();
            UInt16 len = 2;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(1);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send Stranger Power Rank error:" + e);
        }
    }
    /// <summary>
    /// Friend ranking of type 2 (XL) or 1 (power) for count players; reply 148 rebuilds the
    /// matching list.
    /// </summary>
    public void SendFriendXL(ushort count)
    {
        SendFriendRank(2, count);
    }
    public void SendFriendPower(ushort count)
    {
        SendFriendRank(1, count);
    }

    //请求好友列表
    private void SendFriendRank(ushort type, ushort count)
    {
        // Payload is 4 bytes: the type, then the count.
        Debug.Log("Send Friend Rank " + type);
        try
        {
            UInt16 cmd = 147;//发送
            byteList.Clear();
            UInt16 len = 4;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(type);
            WriteUShort(count);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send Friend Rank " + type + " error:" + e);
        }
    }

    /// <summary>
    /// Command 117 with the 4-byte id; the reply is 118. After sending, the current helper from
    /// PlayerData is put into friendList if its name is absent. That entry uses helperName,
    /// helperId and helperPlane, not the id argument.
    /// </summary>
    public void SendAddFriend(uint id)
    {
        Debug.Log("Send Add Friend " + id);
        try
        {
            UInt16 cmd = 117;//发送
            byteList.Clear();
            UInt16 len = 4;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUInt(id);
            Send(byteList.ToArray());
            if (!PlayerData.Instance.friendList.ContainsKey(PlayerData.Instance.helperName))
            {
                PlayerData.Instance.friendList.Add(PlayerData.Instance.helperName,
                    new FriendData((int)PlayerData.Instance.helperId, PlayerData.Instance.helperName,
                        PlayerData.Instance.helperPlane, 0));
            }
        }
        catch (Exception e)
        {
            LogError("send Add Friend error:" + e);
        }
    }
    /// <summary>
    /// Command 119: the id and a 2-byte reply code, 6 bytes in all.
    /// </summary>
    public void SendAddFriendReply(uint id, ushort reply)
    {
        Debug.Log("Send Add Friend Reply " + id + "," + reply);
        try
        {
            UInt16 cmd = 119;
            byteList.Clear();
            UInt16 len = 6;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUInt(id);
            WriteUShort(reply);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send Add Friend Reply error:" + e);
        }
    }
    /// <summary>
    /// 发送请求世界排行
    /// </summary>
    public void SendXLRank(uint begin, uint count)
    {
        // World ranking pages: type 2 for XL or 1 for power, count entries from begin. Reply 144
        // merges them into allXLRank or allPowerRank.
        SendRank(2, begin, count);
    }
    public void SendPowerRank(uint begin, uint count)
    {
        SendRank(1, begin, count);
    }
    //请求世界排行信息
    private void SendRank(ushort type, uint begin, uint count)
    {
        // Payload is 10 bytes: type 2, begin 4, count 4.
        Debug.Log("Send  Rank " + type);
        try
        {
            UInt16 cmd = 143;//发送
            byteList.Clear();
            UInt16 len = 10;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(type);
            WriteUInt(begin);
            WriteUInt(count);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  Rank " + type + " error:" + e);
        }
    }
    private uint tempHelpId = 0;
    private uint tempHelpCost = 0;
    /// <summary>
    /// Command 151: helper id and money, 4 bytes each. Reply 152 stores helperId on success.
    /// </summary>
    public void SendSetHelper(uint id, uint money)
    {
        tempHelpId = id; tempHelpCost = money;
        Debug.Log("Send  Set helper " + id);
        try
        {
            UInt16 cmd = 151;//发送
            byteList.Clear();
            UInt16 len = 8;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUInt(id);
            WriteUInt(money);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  Set helper error:" + e);
        }
    }
    public void SendGetHelpLv(uint id)
    {
    }
    /// <summary>
    /// Command 154: assistant id (2) and gem (4); the reply is 155.
    /// </summary>
    public void SendBuyAssistant(ushort id, uint gem)
    {
        Debug.Log("Send  Buy Assistant " + id);
        try
        {
            UInt16 cmd = 154;//发送
            byteList.Clear();
            UInt16 len = 6;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(id);
            WriteUInt(gem);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  Buy Assistant error:" + e);
        }
    }
    public void SendSetAssistant(ushort id)
    {
        // Command 156 with the 2-byte assistant id.
        Debug.Log("Send  Set Assistant " + id);
        try
        {
            UInt16 cmd = 156;//发送
            byteList.Clear();
            UInt16 len = 2;//2
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(id);//2
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  Set Assistant error:" + e);
        }
    }
    /// <summary>
    /// The assistant being upgraded, read by reply 159 to know which assistantList entry to raise.
    /// </summary>
    private ushort tempAssistantUpgradeId = 0;
    /// <summary>
    /// Command 158: the id, then the item string, for 2 + 2 + n bytes.
    /// </summary>
    public void SendSetAssistantLevel(ushort id, string items)
    {
        Debug.Log("Send  Set Assistant level " + id);
        tempAssistantUpgradeId = id;
        try
        {
            UInt16 cmd = 158;//发送
            byteList.Clear();
            UInt16 len = (UInt16)(4 + GetUTF8Length(items));
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(id);
            WriteString(items);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  Set Assistant error:" + e);
        }
    }
    /// <summary>
    /// Builds the same frame as SendEquipUpgrade: command 123 with the id and item string. Reply
    /// 124 carries the id back, so no temp field is needed here.
    /// </summary>
    public void SendUpgradeEquip(ushort id, string items)
    {
        Debug.Log("Send  upgraed equip" + id);
        try
        {
            UInt16 cmd = 123;//发送
            byteList.Clear();
            UInt16 len = (UInt16)(4 + GetUTF8Length(items));
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(id);
            WriteString(items);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  Supgraed equip error:" + e);
        }

    }
    /// <summary>
    /// Command 141 with the 4-byte power. Reply 142 copies PlayerData.tempPower, not this argument,
    /// into selfPower.
    /// </summary>
    public void SendUpdatePower(uint power)
    {
        Debug.Log("Send  set power " + power);
        try
        {
            UInt16 cmd = 141;//发送
            byteList.Clear();
            UInt16 len = 4;
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUInt(power);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  update power error:" + e);
        }
    }
    /// <summary>
    /// Same frame as SendNickName; the reply is 55.
    /// </summary>
    public void SendSetNickname(string name)
    {
        Debug.Log("Send  set nick name " + name);
        try
        {
            UInt16 cmd = 54;//发送
            byteList.Clear();
            UInt16 len = (UInt16)(2 + GetUTF8Length(name));
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteString(name);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  update power error:" + e);
        }
    }
    /// <summary>
    /// This sender and several after it have no try block, so a failure in Send propagates to the
    /// caller. Command 129: plane and genius id; the reply is 130.
    /// </summary>
    public void SendSetGenius(ushort plane, ushort id)
    {
        Debug.Log("Send  set genius ");
        UInt16 cmd = 129;//发送
        byteList.Clear();
        UInt16 len = 4;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(plane);
        WriteUShort(id);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 131 with the plane; the reply is 132.
    /// </summary>
    public void SendResetGenius(ushort plane)
    {
        Debug.Log("Send  reset genius ");
        UInt16 cmd = 131;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(plane);
        Send(byteList.ToArray());
    }

    /// <summary>
    /// The plane being upgraded, read by reply 128 to raise its level.
    /// </summary>
    private ushort tempPlaneUpgradeId;
    /// <summary>
    /// Command 127: the id, then the item string, 4 + n bytes.
    /// </summary>
    public void SendPlaneUpgrade(ushort id, string items)
    {
        Debug.Log("Send plane upgraede ");
        tempPlaneUpgradeId = id;
        try
        {
            UInt16 cmd = 127;//发送
            byteList.Clear();
            UInt16 len = (UInt16)(4 + GetUTF8Length(items));
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(id);
            WriteString(items);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  plane upgrade error:" + e);
        }
    }
    public void SendEquipUpgrade(ushort id, string items)
    {
        Debug.Log("Send zb upgraede ");
        try
        {
            UInt16 cmd = 123;//发送
            byteList.Clear();
            UInt16 len = (UInt16)(4 + GetUTF8Length(items));
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteUShort(id);
            WriteString(items);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  zb upgrade error:" + e);
        }
    }
    /// <summary>
    /// Command 121 with only the item string; reply 122 raises aiLevel.
    /// </summary>
    public void SendAiUpgrade(string items)
    {
        Debug.Log("Send ai upgraede ");
        try
        {
            UInt16 cmd = 121;//发送
            byteList.Clear();
            UInt16 len = (UInt16)(2 + GetUTF8Length(items));
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteString(items);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  ai upgrade error:" + e);
        }
    }
    /// <summary>
    /// Command 160 with the item string; reply 161 raises helpLevel.
    /// </summary>
    public void SendHelpUpgrade(string items)
    {
        Debug.Log("Send help upgraede ");
        try
        {
            UInt16 cmd = 160;//发送
            byteList.Clear();
            UInt16 len = (UInt16)(2 + GetUTF8Length(items));
            WriteUShortOrder(len);
            WriteUShort(cmd);
            WriteString(items);
            Send(byteList.ToArray());
        }
        catch (Exception e)
        {
            LogError("send  help upgrade error:" + e);
        }
    }
    /// <summary>
    /// Command 107 with an empty payload; the reply is 108.
    /// </summary>
    public void SendGetTili()
    {
        Log("send get tili");
        UInt16 cmd = 107;//发送
        byteList.Clear();
        UInt16 len = 0;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 115: goods id (4) and count (2); the reply is 116.
    /// </summary>
    public void SendBuyGoods(uint id, ushort count)
    {
        Log("send buy goods");
        UInt16 cmd = 115;//发送
        byteList.Clear();
        UInt16 len = 6;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUInt(id);
        WriteUShort(count);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 113 with a 4-byte gem amount.
    /// </summary>
    public void SendRefreshShop(uint gem)
    {
        Log("send refresh shop");
        UInt16 cmd = 113;//发送
        byteList.Clear();
        UInt16 len = 4;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUInt(gem);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 165 with the task reward id; the reply is 166.
    /// </summary>
    public void SendGetDayTaskReward(ushort id)
    {
        Log("send get day task reward");
        UInt16 cmd = 165;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        Send(byteList.ToArray());
    }

    /// <summary>
    /// Command 125 with the plane id; reply 126 grants the plane.
    /// </summary>
    public void SendBuyPlane(ushort id)
    {
        Log("send buy plane");
        UInt16 cmd = 125;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 171 is shared by three reward senders. The first field selects the reward: 1 here, 0
    /// in SendGetHelpReward and 2 in SendGetMysticalReward. It is followed by a constant 1 and the
    /// item string, for a length of 2 + 2 + 2 + n.
    /// </summary>
    public void SendGetXlReward(string items)
    {
        Log("send get xl reward 1-1");
        UInt16 cmd = 171;//发送
        byteList.Clear();
        UInt16 len = (UInt16)(4 + 2 + GetUTF8Length(items));
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(1);
        WriteUShort(1);
        WriteString(items);
        Send(byteList.ToArray());
    }
    public void SendGetHelpReward(string items)
    {
        Log("send get help reward 0");
        UInt16 cmd = 171;//发送
        byteList.Clear();
        UInt16 len = (UInt16)(4 + 2 + GetUTF8Length(items));
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(0);
        WriteUShort(1);
        WriteString(items);
        Send(byteList.ToArray());
    }

    public void SendGetMysticalReward(string items)
    {
        Log("send get help reward 0");
        UInt16 cmd = 171;//发送
        byteList.Clear();
        UInt16 len = (UInt16)(4 + 2 + GetUTF8Length(items));
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(2);
        WriteUShort(1);
        WriteString(items);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 172 with a 2-byte gem amount.
    /// </summary>
    public void SendBuyMoney(ushort gem)
    {
        Log("send buy money");
        UInt16 cmd = 172;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(gem);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 174: id and count; the reply is 175.
    /// </summary>
    public void SendSaleItem(ushort id, ushort count)
    {
        Log("send sale item");
        UInt16 cmd = 174;//发送
        byteList.Clear();
        UInt16 len = 4;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        WriteUShort(count);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 179 with an empty payload.
    /// </summary>
    public void SendBuyTili()
    {
        Log("send buy tili");
        UInt16 cmd = 179;//发送
        byteList.Clear();
        UInt16 len = 0;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 180: money and gem, 4 bytes each.
    /// </summary>
    public void SendAddMoney(uint money, uint gem)
    {
        Log("send add money");
        UInt16 cmd = 180;//发送
        byteList.Clear();
        UInt16 len = 8;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUInt(money);
        WriteUInt(gem);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 177 with the amount; reply 178 carries the resulting VIP level.
    /// </summary>
    public void SendRecharge(uint rmb)
    {
        Log("send recharge");
        UInt16 cmd = 177;//发送
        byteList.Clear();
        UInt16 len = 4;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUInt(rmb);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 111 with an achievement id; reply 112 marks it reached. DispatchCommand calls this
    /// itself after many replies, on the receive path.
    /// </summary>
    public void SendSetAchieve(ushort id)
    {
        Log("send set achieve " + id);
        UInt16 cmd = 111;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// The last item-kind list sent, parsed by reply 188. A second send before that reply replaces
    /// it.
    /// </summary>
    private string tempUseDaojuStr;
    /// <summary>
    /// ids is the comma-terminated list built after battles, for example '1,2,'. It is sent as one
    /// length-prefixed string under command 186.
    /// </summary>
    public void SendUseDaoju(string ids)
    {
        tempUseDaojuStr = ids;
        Log("send use daoju");
        UInt16 cmd = 186;//发送
        byteList.Clear();
        UInt16 len = (UInt16)(GetUTF8Length(ids) + 2);
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteString(ids);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 163; reply 164 confirms the increment and updates local progress and score.
    /// </summary>
    public void SendSetDayTask(ushort id)
    {
        Log("send set DAY task");
        UInt16 cmd = 163;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Achievement or package id whose reward was last requested. Reply 183 marks achieveList at
    /// this id as claimed, and both reward senders store here.
    /// </summary>
    private ushort tempAchieveRewardId;
    public void SendGetAchieveReward(ushort id)
    {
        tempAchieveRewardId = id;
        Log("send get achieve reward " + id);
        UInt16 cmd = 182;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        Send(byteList.ToArray());
    }
    public void SendGetAchievePackageReward(ushort id)
    {
        tempAchieveRewardId = id;
        Log("send get achieve package reward " + id);
        UInt16 cmd = 184;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 189 with an empty payload; the reply is 190.
    /// </summary>
    public void SendBuyResetCount()
    {
        Log("send buy reset count ");
        UInt16 cmd = 189;//发送
        byteList.Clear();
        UInt16 len = 0;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        Send(byteList.ToArray());
    }
    /// <summary>
    /// Command 191 with a 2-byte count.
    /// </summary>
    public void SendAddSaoDang(ushort count)
    {
        Log("send add saodang " + count);
        UInt16 cmd = 191;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(count);
        Send(byteList.ToArray());
    }
    public void SendSetGuide(ushort num)
    {
        // Command 192 with a 2-byte guide step.
        Log("send set guide " + num);
        UInt16 cmd = 192;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(num);
        Send(byteList.ToArray());
    }
    public void SendSetFirstView(ushort no, ushort num)
    {
        // Command 193: two 2-byte values, 4 bytes in all.
        Log("send set first " + no);
        UInt16 cmd = 193;//发送
        byteList.Clear();
        UInt16 len = 4;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(no);
        WriteUShort(num);
        Send(byteList.ToArray());
    }
    public void SendBuyDaoju(ushort num)
    {
        // Command 194 with the item number; the reply is 195.
        Log("send buy daoju " + num);
        UInt16 cmd = 194;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(num);
        Send(byteList.ToArray());
    }
    public void SendGetVipTili()
    {
        // Command 196 with an empty payload; reply 197 is only logged.
        Log("send get vip tili ");
        UInt16 cmd = 196;//发送
        byteList.Clear();
        UInt16 len = 0;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        Send(byteList.ToArray());
    }
    public void SendSetEnable(ushort id)
    {
        // Command 198 with a 2-byte id.
        Log("send set enable " + id);
        UInt16 cmd = 198;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(id);
        Send(byteList.ToArray());
    }
    public void SendAddItems(string items)
    {
        // Command 300 with the item string; the length is its byte count plus 2.
        Log("send add items:" + items);
        UInt16 cmd = 300;//发送
        byteList.Clear();
        UInt16 len = (UInt16)(GetUTF8Length(items) + 2);
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteString(items);
        Send(byteList.ToArray());
    }
    public void SendForceUnlock(ushort bigId, ushort smallId)
    {
        // Command 220 with the big and small gate ids; reply 221 is forwarded to onForceUnlock.
        Log("send force unlock:" + bigId + "-" + smallId);
        UInt16 cmd = 220;//发送
        byteList.Clear();
        UInt16 len = 4;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(bigId);
        WriteUShort(smallId);
        Send(byteList.ToArray());
    }
    public void SendGateGuideFlag(ushort bigId, ushort smallId, ushort guideFlag)
    {
        // Command 224: big id, small id and guide flag, 6 bytes in all.
        Log("send gate guide:" + bigId + "-" + smallId + "," + guideFlag);
        UInt16 cmd = 224;//发送
        byteList.Clear();
        UInt16 len = 6;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(bigId);
        WriteUShort(smallId);
        WriteUShort(guideFlag);
        Send(byteList.ToArray());
    }
    public void SendUseGem(ushort count)
    {
        // Command 222 with a 2-byte count; reply 223 is only logged.
        Log("send use gem:" + count);
        UInt16 cmd = 222;//发送
        byteList.Clear();
        UInt16 len = 2;
        WriteUShortOrder(len);
        WriteUShort(cmd);
        WriteUShort(count);
        Send(byteList.ToArray());
    }

    /// <summary>
    /// Queues a finished frame on the socket. Bytes 2 and 3 hold the command, read here only for
    /// the log line. mSocket must be non-null; senders without a reconnect step therefore need a
    /// live connection.
    /// </summary>
    private bool Send(byte[] data)
    {
        byte[] temp = new byte[2];
        Buffer.BlockCopy(data, 2, temp, 0, 2);
        UInt16 sendCmd = BitConverter.ToUInt16(temp, 0);
        Log("send cmd:" + sendCmd);
        SocketAsyncEventArgs sendEventArgs = new SocketAsyncEventArgs();
        sendEventArgs.RemoteEndPoint = this.ipEndpoint;
        sendEventArgs.UserToken = null;
        // The Completed handler only logs. When SendAsync returns false, the send finished at once
        // and this handler does not run; that value is what Send returns.
        sendEventArgs.Completed += delegate (object o, SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success)
            {
                Debug.Log("Send Completed Success");
            }
            else
            {
                Debug.LogError("Send Completed error " + e.SocketError);
            }
        };
        sendEventArgs.SetBuffer(data, 0, data.Length);
        return mSocket.SendAsync(sendEventArgs);
    }

    /// <summary>
    /// 向byteList里面写入高位在前的两个字节
    /// </summary>
    /// <param name="num">接受一个整数</param>
    private void WriteUShortOrder(ushort num)
    {
        // Writes big-endian on a little-endian device by reversing platform order, so 9 becomes 00
        // 09. It is used for the frame length, which SplitPackage decodes with the same reversal.
        byte[] bs = System.BitConverter.GetBytes(num);
        Array.Reverse(bs);
        WriteBytes(bs);
    }
    private void WriteUShort(ushort num)
    {
        // Platform order, little-endian on common devices: command 52 becomes 34 00, as
        // SplitPackage reads it back.
        WriteBytes(System.BitConverter.GetBytes(num));
    }
    private void WriteUInt(uint num)
    {
        // Four bytes in platform order; for example, 12 becomes 0C 00 00 00.
        WriteBytes(System.BitConverter.GetBytes(num));
    }
    private void WriteBytes(params byte[] bytes)
    {
        byteList.AddRange(bytes);
    }
    private void WriteString(String str)
    {
        // A string field is its 2-byte UTF-8 byte count in platform order, then the bytes, so 'ab'
        // becomes 02 00 61 62. The receiver reads strings the same way. The cast to UInt16 wraps a
        // length above 65535.
        UInt16 len = (UInt16)GetUTF8Length(str);
        WriteUShort(len);
        WriteBytes(System.Text.Encoding.UTF8.GetBytes(str));
    }
    private int GetUTF8Length(String str)
    {
        // Counts bytes, not characters: 'é' counts as 2. Frame lengths are built from this so they
        // match what WriteString writes.
        return System.Text.Encoding.UTF8.GetBytes(str).Length;
    }
}
