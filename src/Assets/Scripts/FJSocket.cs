using System.Collections.Generic;

/// <summary>
/// The older socket of the first ranking screen. It opens no connection of its own:
/// each request goes on to FJSocket2, and the answers come back as the flags and
/// scoreData that RankController and MessageHandler poll.
/// </summary>
public class FJSocket
{
    private static FJSocket instance;
    public static FJSocket Instance
    {
        get
        {
            if (instance == null)
                instance = new FJSocket();
            return instance;
        }
    }

    public bool receiveRank;    //scoreData is ready
    public bool receiveScore;   //the server took the battle result
    public bool receiveFail;    //the connection dropped before it did

    //the page asked for, sorted by rank, then the player's own entry last
    public List<ScoreData> scoreData = new List<ScoreData>();

    private uint rankStart;
    private uint rankCount;

    private FJSocket()
    {
        FJSocket2.Instance.onGQBattleEnd += OnBattleEnd;
        FJSocket2.Instance.onYQBattleEnd += OnBattleEnd;
        FJSocket2.Instance.onXLBattleEnd += OnBattleEnd;
        FJSocket2.Instance.onReconnect += OnFail;
    }

    /// <summary>
    /// Ask for count score (XL) ranks from start on; the own rank is asked first.
    /// </summary>
    public void SendRank(ushort start, ushort count, ushort gameMode)
    {
        rankStart = start;
        rankCount = count;
        FJSocket2.Instance.onXLRank -= OnRank;
        FJSocket2.Instance.onXLRank += OnRank;
        FJSocket2.Instance.SendMyXL();
        FJSocket2.Instance.SendXLRank(start, count);
    }

    /// <summary>
    /// Stop waiting for answers. The connection is FJSocket2's and stays open.
    /// </summary>
    public void StopAndClose()
    {
        FJSocket2.Instance.onXLRank -= OnRank;
        receiveRank = false;
    }

    private void OnRank()
    {
        FJSocket2.Instance.onXLRank -= OnRank;
        List<ScoreData> list = new List<ScoreData>();
        for (uint no = rankStart; no < rankStart + rankCount; no++)
        {
            RankItemData d;
            if (PlayerData.Instance.allXLRank.TryGetValue(no, out d))
                list.Add(new ScoreData((ushort)d.rank, d.name, d.score, (ushort)(d.plane > 0 ? d.plane - 1 : 0)));
        }
        list.Add(new ScoreData((ushort)PlayerData.Instance.selfXLRank, PlayerData.Instance.nickName,
            PlayerData.Instance.selfXLScore, (ushort)PlayerData.Instance.curPlane));
        scoreData = list;
        receiveRank = true;
    }

    private void OnBattleEnd()
    {
        receiveScore = true;
    }

    private void OnFail()
    {
        receiveFail = true;
    }
}
