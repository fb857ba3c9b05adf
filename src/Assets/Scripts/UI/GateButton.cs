using UnityEngine;

public class GateButton : MonoBehaviour
{

	public GateController controller;
	public string num;
	public UISprite sprite;
	public bool isBoss = false;
	public GameObject lockSprite;
	public bool isLock = false;

	GateData data1;
    
	int xingQu;
	int guanQia;

    void Start()
    {
        
    }
	
	void OnClick() {
		string[] t = num.Split('-');
		xingQu = int.Parse(t[0]);
		guanQia = int.Parse(t[1]);
		
		PlayerData.Instance.bigGateId = xingQu;
		PlayerData.Instance.smallGateId = guanQia;
		controller.ShowInfo(data1, this);
			
	}

    public void SetLock() {
        if (data1.forceUnlock)
        {
            lockSprite.SetActive(false);
            if (!isBoss)
            {
                if (data1.aTimes == 10)
                {
                    sprite.spriteName = "gatel";
                }
                else if (data1.aTimes == 5)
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
            if (data1.aTimes == 10)
            {
                sprite.spriteName = data1.isLock ? "gatellock" : "gatel";
            }
            else if (data1.aTimes == 5)
            {
                sprite.spriteName = "gatem";
            }
        }
        else
        {
            sprite.spriteName = data1.isLock ? "gateblock" : "bossgate";
        }
        sprite.MakePixelPerfect();
        lockSprite.SetActive(data1.isLock);
		
		isLock = data1.isLock;

    }

	void OnEnable(){
        if (data1 == null) { 
			string[] t = num.Split('-');
			xingQu = int.Parse(t[0]);
			guanQia = int.Parse(t[1]);
			
			data1 = GateData.GetData(num);
		}
		
        RefreshLock();
	}

    void RefreshLock()
    {
        if (xingQu > 100)
        {
            if (data1.rank > PlayerData.Instance.xqHardTopRank[xingQu - 101] + 1)
            {
                data1.isLock = true;
            }
            else
            {
                if (data1.exNum.Equals("0"))
                {
                    data1.isLock = false;
                }
                else
                {
                    GateData d = GateData.GetData(data1.exNum);
                    if (d.starCount > 0)
                    {
                        data1.isLock = false;
                    }
                    else
                    {
                        data1.isLock = true;
                    }
                }

                
            }

            if(xingQu == 101){
                if (guanQia == 1 && PlayerData.Instance.playerLevel >= 15)
                {
                    data1.isLock = false;
                }
            }else{
                if (guanQia == 1 && PlayerData.Instance.xqHardTopRank[xingQu - 101] == PlayerData.Instance.xqTotalRank[xingQu -101])
                {
                    data1.isLock = false;
                }
            }

            
        }
        else
        {

            

            if (data1.exNum.Equals("0"))
            {

                if (data1.rank == 1) { // just for first section
                    // if gate num == 1 && last section is not unlock, lock it
                    if (guanQia == 1)
                    {
                        if (xingQu == 1) { // first level
                            data1.isLock = false;
                        }
                        else if (PlayerData.Instance.xqTopRank[xingQu - 1] >= 1) { 
                            data1.isLock = false;
                        }else{
                            data1.isLock = true;
                        }
                    }
                    else
                    {
                        if (data1.rank > PlayerData.Instance.xqTopRank[xingQu - 1])
                        {
                            data1.isLock = true;
                        }
                        else
                        {
                            data1.isLock = false;
                        }
                    }
                }else{
                    Debug.Log(num+",top rank:" + PlayerData.Instance.xqTopRank[xingQu - 1]);
                    if (data1.rank > PlayerData.Instance.xqTopRank[xingQu - 1])
                    {
                        if (data1.rank == PlayerData.Instance.xqTopRank[xingQu - 1] + 1)
                        {
                            GateData[] temp = GateData.GetRankGates(xingQu,PlayerData.Instance.xqTopRank[xingQu - 1]);
                            bool a = true;
                            for ( int i = 0; i < temp.Length;i++ )
                            {
                                if(temp[i].isLock || temp[i].starCount == 0){
                                    a = false;
                                    break;
                                }
                            }

                            if (a)
                            {
                                data1.isLock = false;
                            }
                            else
                            {
                                data1.isLock = true;
                            }
                        }
                        else {
                            data1.isLock = true;
                        }
                    }else{
                        data1.isLock = false;
                    }
                }
            }
            else
            {
                GateData gate = GateData.GetData(data1.exNum);
                if (gate.starCount > 0)
                {
                    data1.isLock  =false;
                }
                else
                {
                    data1.isLock = true;
                }
                Debug.Log("num:" + num + ",pre star:" + gate.starCount + ",isLock:" + data1.isLock);
            }

            
        }

        SetLock();
    }
}
