/*
 * One stage button on the map. OnEnable loads its GateData once, RefreshLock decides data.isLock
 * from player progress, and SetLock picks the sprite and the lock icon to match. Clicking stores
 * both ids in PlayerData and passes data and this button to the controller. xingQu values above
 * 100 use xqHardTopRank and xqTotalRank at index xingQu - 101; the others use xqTopRank at xingQu
 * - 1.
 */
using UnityEngine;

public class GateButton : MonoBehaviour
{

	public GateController controller;
	public string num;
	public UISprite sprite;
	public bool isBoss = false;
	public GameObject lockSprite;
	public bool isLock = false;

	GateData data;
    
	/// <summary>
	/// These are the numbers before and after the '-' in num; for example, "101-1" gives 101 and 1.
	/// </summary>
	int xingQu;
	int guanQia;

    void Start()
    {
        
    }
	
	void OnClick() {
		// int.Parse throws if num lacks the '-' or holds non-numbers.
		string[] t = num.Split('-');
		xingQu = int.Parse(t[0]);
		guanQia = int.Parse(t[1]);
		
		PlayerData.Instance.bigGateId = xingQu;
		PlayerData.Instance.smallGateId = guanQia;
		controller.ShowInfo(data, this);
			
	}

    public void SetLock() {
        // forceUnlock shows the open sprite whatever data.isLock says. It also returns before this
        // button's isLock field is updated.
        if (data.forceUnlock)
        {
            lockSprite.SetActive(false);
            if (!isBoss)
            {
                // aTimes 10 gives "gatel" and aTimes 5 gives "gatem"; any other value leaves the
                // sprite unchanged. The 5 case has no locked sprite, but lockSprite still reflects
                // isLock.
                if (data.aTimes == 10)
                {
                    sprite.spriteName = "gatel";
                }
                else if (data.aTimes == 5)
                {
                    sprite.spriteName = "gatem";
                }
            }
            else
            {
                sprite.spriteName = "bossgate";
            }
            
            sprite.MakePixelPerfect();
            return;
        }

        if(!isBoss){
            if (data.aTimes == 10)
            {
                sprite.spriteName = data.isLock ? "gatellock" : "gatel";
            }
            else if (data.aTimes == 5)
            {
                sprite.spriteName = "gatem";
            }
        }
        else
        {
            sprite.spriteName = data.isLock ? "gateblock" : "bossgate";
        }
        sprite.MakePixelPerfect();
        lockSprite.SetActive(data.isLock);
		
		isLock = data.isLock;

    }

	void OnEnable(){
        // The data is cached on the first enable, while RefreshLock runs on every enable so the
        // lock follows current progress.
        if (data == null) { 
			string[] t = num.Split('-');
			xingQu = int.Parse(t[0]);
			guanQia = int.Parse(t[1]);
			
			data = GateData.GetData(num);
		}
		
        RefreshLock();
	}

    void RefreshLock()
    {
        if (xingQu > 100)
        {
            // A gate is locked when its rank is more than one above the hard top rank; for
            // example, with a top rank of 2, rank 3 may open but rank 4 stays locked.
            if (data.rank > PlayerData.Instance.xqHardTopRank[xingQu - 101] + 1)
            {
                data.isLock = true;
            }
            else
            {
                // An exNum of "0" means no prerequisite gate. Otherwise the gate opens once the
                // prerequisite has at least one star.
                if (data.exNum.Equals("0"))
                {
                    data.isLock = false;
                }
                else
                {
                    GateData d = GateData.GetData(data.exNum);
                    if (d.starCount > 0)
                    {
                        data.isLock = false;
                    }
                    else
                    {
                        data.isLock = true;
                    }
                }

                
            }

            // These override the above for guanQia 1: xingQu 101 opens at player level 15, and
            // other xingQu open when their hard top rank equals their total rank.
            if(xingQu == 101){
                if (guanQia == 1 && PlayerData.Instance.playerLevel >= 15)
                {
                    data.isLock = false;
                }
            }else{
                if (guanQia == 1 && PlayerData.Instance.xqHardTopRank[xingQu - 101] == PlayerData.Instance.xqTotalRank[xingQu -101])
                {
                    data.isLock = false;
                }
            }

            
        }
        else
        {

            

            if (data.exNum.Equals("0"))
            {

                // For rank-1 gates at guanQia 1, xingQu 1 is always open, and the others open once
                // xqTopRank[xingQu - 1] is at least 1.
                if (data.rank == 1) { // just for first section
                    // if gate num == 1 && last section is not unlock, lock it
                    if (guanQia == 1)
                    {
                        if (xingQu == 1) { // first level
                            data.isLock = false;
                        }
                        else if (PlayerData.Instance.xqTopRank[xingQu - 1] >= 1) { 
                            data.isLock = false;
                        }else{
                            data.isLock = true;
                        }
                    }
                    else
                    {
                        // Any other rank-1 gate stays locked only while the top rank is still 0.
                        if (data.rank > PlayerData.Instance.xqTopRank[xingQu - 1])
                        {
                            data.isLock = true;
                        }
                        else
                        {
                            data.isLock = false;
                        }
                    }
                }else{
                    Debug.Log(num+",top rank:" + PlayerData.Instance.xqTopRank[xingQu - 1]);
                    // Above the top rank, only the very next rank can open, and only when every
                    // gate of the current top rank is unlocked and has at least one star. For
                    // example, with a top rank of 2, rank 3 opens once all rank-2 gates are
                    // starred, while rank 4 stays locked.
                    if (data.rank > PlayerData.Instance.xqTopRank[xingQu - 1])
                    {
                        if (data.rank == PlayerData.Instance.xqTopRank[xingQu - 1] + 1)
                        {
                            GateData[] rankGates = GateData.GetRankGates(xingQu,PlayerData.Instance.xqTopRank[xingQu - 1]);
                            bool rankCleared = true;
                            for ( int i = 0; i < rankGates.Length;i++ )
                            {
                                if(rankGates[i].isLock || rankGates[i].starCount == 0){
                                    rankCleared = false;
                                    break;
                                }
                            }

                            if (rankCleared)
                            {
                                data.isLock = false;
                            }
                            else
                            {
                                data.isLock = true;
                            }
                        }
                        else {
                            data.isLock = true;
                        }
                    }else{
                        data.isLock = false;
                    }
                }
            }
            else
            {
                // With a prerequisite gate, only that gate's star count decides the lock.
                GateData gate = GateData.GetData(data.exNum);
                if (gate.starCount > 0)
                {
                    data.isLock  =false;
                }
                else
                {
                    data.isLock = true;
                }
                Debug.Log("num:" + num + ",pre star:" + gate.starCount + ",isLock:" + data.isLock);
            }

            
        }

        // SetLock runs last so the sprite and lock icon show the decision just made.
        SetLock();
    }
}
