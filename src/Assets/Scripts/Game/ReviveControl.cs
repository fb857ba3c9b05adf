/*
 * Runs the paid revive offer after the player dies. OnShow pauses the game timer and shows how
 * many revives remain and the gem price of the next one; when none remain, it goes straight to the
 * failure result. OnYes checks the gem balance, spends the gems, uses up one revive, unpauses and
 * calls GameControl.Revive. OnNo closes the panel and shows the win or fail result. The price
 * index is maxReviveCount - remainCounts, so each revive used moves one step along the cost table.
 */
using UnityEngine;

public class ReviveControl : MonoBehaviour {
	
	public UILabel remainTips;
	public UILabel costTips;
	public GameObject notEnoughTips;

	private int remainCounts = 5;
	private int maxReviveCount = 5;

    /// <summary>
    /// Without VIP there are 5 revives, so indices 0..4 are used; a VIP gets 6 and uses 0..5, which
    /// matches the six entries here.
    /// </summary>
    private int[] costs = new int[] { 10, 30, 50, 100, 200, 300 };
    private int[] vipcosts = new int[] { 10, 20, 40, 80, 150, 250 };

	void Awake(){
		// Both counters are raised together so the price index maxReviveCount - remainCounts still
		// starts at 0. A VIP level above 1 also switches to the cheaper table.
		if(PlayerData.Instance.playerVipLevel > 0){
			++remainCounts;
			++maxReviveCount;
		}
        if (PlayerData.Instance.playerVipLevel > 1) {
            costs = vipcosts;
        }
	}
	
	public void OnShow(){
        GameControl.instance.tm.Pause(true);
		if(remainCounts <= 0 ){
            
			GameControl.instance.resultControl.OnShow(1);
			return;
		}
		gameObject.SetActive(true);
		remainTips.text = remainCounts.ToString();
        // On the first showing, 5 - 5 = 0 picks costs[0], which is 10 gems; after one revive it is
        // 5 - 4 = 1, which is 30.
        costTips.text = costs[maxReviveCount - remainCounts].ToString();
	
        if(GameControl.instance.gameMode == 4){
            PlayerData.Instance.dialogNo = 1;
            GameControl.instance.dialogController.Play();
        }
	}
	
	public void OnShow(float delay){
		Invoke("OnShow",delay);
	}
	
	public void OnYes(){
        if (GameControl.instance.loader.DEBUG)
        {
            PlayerData.Instance.gem = 1000;
        }

        if (remainCounts <= 0)
        {
            return;
        }
            

        if ( PlayerData.Instance.gem < costs[maxReviveCount - remainCounts]) 
        {
            // With too few gems, the revive panel is hidden and the buy prompt is shown;
            // OnBuyJewelSuccess reverses this swap.
            notEnoughTips.SetActive(true);
            gameObject.SetActive(false); 
            return;
        }

        if (!GameControl.instance.loader.DEBUG)
        {
            FJSocket2.Instance.SendUseGem((ushort)costs[maxReviveCount - remainCounts]);
        }
        

        
        // The count drops only after the gem check and the spend, so the price charged is the one
        // that was displayed.
        --remainCounts;

		GameControl.instance.tm.Pause(false);
		gameObject.SetActive(false);
		GameControl.instance.Revive();

        if (GameControl.instance.gameMode == 4)
        {
            GameControl.instance.tipsController.Hide();
            PlayerData.Instance.dialogNo = 2;
            
            // In mode 4 the timer is paused again right after the revive, so that dialog 2 plays
            // while the game is stopped.
            GameControl.instance.tm.Pause(true);
            
            GameControl.instance.dialogController.Play();
        }
	}

    public void OnBuyJewel()
    {
        BillingResult.Instance.payCode = "006";
        BillingResult.Instance.SendReOrder();
    }

    public void OnBuyJewelSuccess() {
        notEnoughTips.SetActive(false);
        gameObject.SetActive(true);
    }
	
	public void OnNo(){
		gameObject.SetActive(false);
		if(GameControl.instance.winTheGame){
			GameControl.instance.resultControl.OnShow(0);
		}
		else{
			GameControl.instance.resultControl.OnShow(1);
		}
	}
}
