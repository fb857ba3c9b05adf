/*
 * Bridges Android billing. The class calls order, reorder and exit methods on the current Unity
 * activity, and the native side calls back the ResultNNN methods with a status string. On
 * "success", each callback reports a recharge, a plane purchase, a money grant or another purchase
 * to the server. The setters copy the device id, product name and network state into PlayerData.
 * The object survives scene loads, and Instance points at the last one awoken.
 */
using UnityEngine;

public class BillingResult : MonoBehaviour {
	public string payCode;
	/// <summary>
	/// Fetched from UnityPlayer.currentActivity on the first call of any of the three senders and
	/// then reused; this only works on Android.
	/// </summary>
	private AndroidJavaObject jo;

	public static BillingResult Instance;

	public event System.EventHandler PayEvent;
	public event System.EventHandler ToastEvent;

	public event System.EventHandler ExitEvent;

	public string toastStr;

	void Awake()
	{
		Instance=this;
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start () {
	
	}

	public void ShowToast(string str)
	{
		// The text is stored only when a listener exists. Handlers must read toastStr, because the
		// event carries EventArgs.Empty.
		if(ToastEvent != null)
		{
			toastStr=str;
			ToastEvent(this,System.EventArgs.Empty);
		}
	}

	public void SetID(string id)
	{
		PlayerData.Instance.onlyID=id;
	}

	public void SetName(string name)
	{
		PlayerData.Instance.productName=name;
	}

	public void SetNetwork(bool reachable)
	{
		PlayerData.Instance.networkReachable=reachable;
	}

	public void ExitGame()
	{
		if(jo == null)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jo =jc.GetStatic<AndroidJavaObject>("currentActivity");
		}

		jo.Call("ExitGame");
	}

	public void SendOrder()
	{
		Debug.Log("android platform");
		if(jo == null)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jo =jc.GetStatic<AndroidJavaObject>("currentActivity");
		}

		// payCode must be set before this call; it is passed as-is to the Java method.
		jo.Call("orderOnce", payCode);
	}

	public void SendReOrder()
	{
		
		Debug.Log("android platform");
		if(jo == null)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jo =jc.GetStatic<AndroidJavaObject>("currentActivity");
		}

		jo.Call("ReOrder", payCode);
	}

	public void Result011(string str)
	{
		if(str.Equals("success"))
		{
			// The recharge results also add the same amount to the local rmbRecord total.
			FJSocket2.Instance.SendRecharge(30);
			
			PlayerData.Instance.rmbRecord+=30;
		}
		else
		{

		}
	}

	public void Result009(string str)
	{
		if(str.Equals("success"))
		{
			FJSocket2.Instance.SendRecharge(6);

			PlayerData.Instance.rmbRecord+=6;
		}
		else
		{

		}
	}

	public void Result010(string str)
	{
		if(str.Equals("success"))
		{
			FJSocket2.Instance.SendRecharge(18);
			
			PlayerData.Instance.rmbRecord+=18;
		}
		else
		{
			
		}
	}

	public void Result001(string str)
	{
		if(str.Equals("success"))
		{
			// Results 001 to 004 all buy curPlane+1, read when the callback arrives rather than
			// when the order was placed.
			FJSocket2.Instance.SendBuyPlane((ushort)(PlayerData.Instance.curPlane+1));
		}
		else
		{
		}
	}

	public void Result002(string str)
	{
		if(str.Equals("success"))
		{
			FJSocket2.Instance.SendBuyPlane((ushort)(PlayerData.Instance.curPlane+1));
		}
		else
		{
		}
	}

	public void Result003(string str)
	{
		if(str.Equals("success"))
		{
			FJSocket2.Instance.SendBuyPlane((ushort)(PlayerData.Instance.curPlane+1));
		}
		else
		{
		}
	}

	public void Result004(string str)
	{
		if(str.Equals("success"))
		{
			FJSocket2.Instance.SendBuyPlane((ushort)(PlayerData.Instance.curPlane+1));
		}
		else
		{
		}
	}

	public void Result005(string str)
	{
		if(str.Equals("success"))
		{
			// Results 005 to 008 pass 0 as the first argument and the amount as the second, so
			// only the second currency grows.
			FJSocket2.Instance.SendAddMoney(0,10);
		}
		else
		{
		}
	}

	public void Result006(string str)
	{
		if(str.Equals("success"))
		{
			FJSocket2.Instance.SendAddMoney(0,66);
		}
		else
		{
		}
	}

	public void Result007(string str)
	{
		if(str.Equals("success"))
		{
			FJSocket2.Instance.SendAddMoney(0,120);
		}
		else
		{
		}
	}

	public void Result008(string str)
	{
		if(str.Equals("success"))
		{

			FJSocket2.Instance.SendAddMoney(0,260);
		}
		else
		{
		}
	}

	public void Result012(string str)
	{
		if(str.Equals("success"))
		{

			GameControl.instance.BuyFRMSuccess();
		}
		else
		{
		}
	}
}
