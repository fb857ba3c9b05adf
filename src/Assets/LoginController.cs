/*
 * Runs the account screen: guest or manual registration, nickname setup, login and server
 * selection, each posted as an HTTP form from a coroutine, with socket result events handled
 * through Loom's main-thread queue. A persisted first-play flag (key "first") picks what the login
 * button does: auto-register a guest account from the device's onlyID, or log in. Sessions pass
 * between steps: PostRegist stores registSession for PostNickName, and PostLogin stores
 * loginSession for GetServer. A successful nickname post starts PostLogin, and a successful login
 * starts GetServer, which builds the server grids and hides the loading overlay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoginController : MonoBehaviour {

	private const string RememberStr="remember";
	private const string UserNameStr="username";
	private const string UserPassStr="password";
	private const string GuestPassStr="guestpassword";

	/// <summary>
	/// The three endpoints share one host, read from PROGRAM_SERVER once when the type initialises
	/// (with a fallback host), and port 8008.
	/// </summary>
	private static readonly string loginUrl="http://"+(System.Environment.GetEnvironmentVariable("PROGRAM_SERVER") ?? "203.0.113.10")+":8008/center/passport.php";
	private static readonly string serverList="http://"+(System.Environment.GetEnvironmentVariable("PROGRAM_SERVER") ?? "203.0.113.10")+":8008/center/server.php";
	private static readonly string registUrl="http://"+(System.Environment.GetEnvironmentVariable("PROGRAM_SERVER") ?? "203.0.113.10")+":8008/center/register.php";

	public GameObject panel_login;
	public GameObject login_pane;
	public GameObject regist_pane;
	public GameObject nickName_pane;
	public UILabel regist_name;
	public UILabel regist_password;
	public UILabel regist_confirmPassword;
	public UILabel login_name;
	public UILabel login_password;
	public UILabel nickName;
	
	public UIInput input_name;
	public UIInput input_password;
	public UIInput input_confirmPassword;

	public UIInput loginInputPassword;
	public UIInput loginInputName;

	public UISprite nameValid;
	public UISprite passwordValid;
	public UISprite confirmPasswordValid;

	public ServerItem serverItemPrefab;
	public Transform allServerParent;

	public GameObject selectServer_pane;

	/// <summary>
	/// Pooled grid items, created on demand by GetServer and reused by later fetches.
	/// </summary>
	private List<ServerItem> allServer=new List<ServerItem>();
	/// <summary>
	/// Base y of allServerPane, lowered 90 units for each row of previously logined servers.
	/// </summary>
	private float allServerPosY=230;

	public GameObject allServerPane;

	private int loginedServerCount;
	/// <summary>
	/// Accumulates across GetServer calls; GetServer drops ids that are missing from the server
	/// list.
	/// </summary>
	private List<int> loginedServerId=new List<int>();
	public Transform allLoginedServerParent;
	private Dictionary<int,ServerItemData> allServerData=new Dictionary<int, ServerItemData>();
	private List<ServerItem> loginedServer=new List<ServerItem>();

	public GameObject tip;

	/// <summary>
	/// Set by the blur handlers and recomputed from the current input values by IsAllRight.
	/// </summary>
	private bool nameRight;
	private bool pass1Right;
	private bool pass2Right;
	private bool confirmRight;

	public UIToggle toggle;
	/// <summary>
	/// 1 when the remember toggle is on; written to PlayerPrefs on disable, destroy and quit.
	/// </summary>
	private int remember;

	/// <summary>
	/// Assigned in Start and cleared in OnDestroy, so it is null before Start runs.
	/// </summary>
	public static LoginController Instance;

	private string username;
	private string password;

	private void Awake()
	{
		GateData.GetData("1-1");
		Debug.Log("load GateData");
		tip.SetActive(true);
	}

	/// <summary>
	/// Shows flashEnd for 0.4 seconds; OnEnable repeats this every 5 seconds.
	/// </summary>
	private void ShowFlashEnd()
	{
		flashEnd.SetActive(true);
		Invoke("HideFlashEnd",0.4f);
	}
	
	private void HideFlashEnd()
	{
		flashEnd.SetActive(false);
	}

	/// <summary>
	/// Repeats on the same 5-second cycle but starts at 2.05 s instead of 2.3 s, so flashEnd2
	/// lights 0.25 s before flashEnd.
	/// </summary>
	private void ShowFlashEnd2()
	{
		flashEnd2.SetActive(true);
		Invoke("HideFlashEnd2",0.4f);
	}
	
	private void HideFlashEnd2()
	{
		flashEnd2.SetActive(false);
	}

	/// <summary>
	/// The socket subscriptions made here are removed in OnDestroy; keep the two lists matched.
	/// </summary>
	void Start ()
	{
		Debug.Log("only id:"+PlayerData.Instance.onlyID);
		Instance=this;
		FJSocket2.Instance.onRegistResult+=RegistResult;
		FJSocket2.Instance.onLoginResult+=LoginResult;
		FJSocket2.Instance.onNickNameResult+=NickNameResult;

		// A missing key reads as 0, so a fresh install shows the first-play sprite and SendLogin
		// registers a guest account.
		firstPlay=PlayerPrefs.GetInt("first",0);
		if(firstPlay==0){
			loginBnSp.spriteName="firstplay";
			loginBnSp.MakePixelPerfect();
		}

		// Defaults to 1, so on a fresh install the toggle is on and the stored credentials (empty
		// strings when none exist) are filled in.
		remember=PlayerPrefs.GetInt(RememberStr,1);
		toggle.value=(remember==1?true:false);
		Debug.Log("get remember:"+remember+",value="+toggle.value);
		loginInputName.defaultText="请输入账号信息";
		input_name.defaultText="请输入账号";
		input_password.defaultText="六位以上密码";
		input_confirmPassword.defaultText="再次输入密码";
		if(toggle.value){
			loginInputName.value=PlayerPrefs.GetString(UserNameStr,string.Empty);
			loginInputPassword.value=PlayerPrefs.GetString(UserPassStr,string.Empty);
		}
		
		// onSelect fires with selected=false when a field loses focus, which runs that field's
		// check.
		UIEventListener.Get(input_name.gameObject).onSelect+=NameSubmit;
		UIEventListener.Get(input_password.gameObject).onSelect+=Pass1Submit;
		UIEventListener.Get(input_confirmPassword.gameObject).onSelect+=Pass2Submit;
		
		// Marks stay hidden until a field has been checked once.
		nameValid.alpha=0;
		passwordValid.alpha=0;
		confirmPasswordValid.alpha=0;
		
	}

	void OnDestroy()
	{
		Instance=null;
		UIEventListener.Get(input_name.gameObject).onSelect-=NameSubmit;
		UIEventListener.Get(input_password.gameObject).onSelect-=Pass1Submit;
		UIEventListener.Get(input_confirmPassword.gameObject).onSelect-=Pass2Submit;
		FJSocket2.Instance.onRegistResult-=RegistResult;
		FJSocket2.Instance.onLoginResult-=LoginResult;
		FJSocket2.Instance.onNickNameResult-=NickNameResult;

		// The same save runs in OnDisable and OnApplicationQuit, so the toggle state is stored
		// whichever of them fires.
		remember=(toggle.value==true?1:0);
		PlayerPrefs.SetInt(RememberStr,remember);
		Debug.Log("---- destroy set remember:"+remember+",value="+toggle.value);
	}

	/// <summary>
	/// Updates the field only; PlayerPrefs is written later by OnDisable, OnDestroy or
	/// OnApplicationQuit.
	/// </summary>
	public void RememberChange()
	{
		remember=(toggle.value==true?1:0);
		Debug.Log("change remember:"+remember+",value="+toggle.value);
	}

	void OnEnable()
	{
		// The IsInvoking checks stop a second enable from stacking another repeat schedule.
		if(!IsInvoking("ShowFlashEnd")){
			InvokeRepeating("ShowFlashEnd",2.3f,5);
		}
		if(!IsInvoking("ShowFlashEnd2")){
			InvokeRepeating("ShowFlashEnd2",2.05f,5);
		}
	}

	void OnDisable()
	{
		remember=(toggle.value==true?1:0);
		PlayerPrefs.SetInt(RememberStr,remember);
		if(IsInvoking("ShowFlashEnd")){
			CancelInvoke("ShowFlashEnd");
		}
		if(IsInvoking("ShowFlashEnd2")){
			CancelInvoke("ShowFlashEnd2");
		}
	}

	void OnApplicationQuit()
	{
		remember=(toggle.value==true?1:0);
		PlayerPrefs.SetInt(RememberStr,remember);
		Debug.Log("quit remember:"+remember+",value="+toggle.value);
	}

	//游客账号的密码: 每台设备第一次随机生成, 保存在本机
	private string GuestPassword()
	{
		if(!PlayerPrefs.HasKey(GuestPassStr)){
			// 7 random bytes give 14 lowercase hex chars, so with the "xs" prefix the password has
			// 16 characters. It always contains letters and fits the 6-16 alphanumeric rule in
			// IsNumAndEnLength.
			PlayerPrefs.SetString(GuestPassStr,"xs"+System.Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(7)).ToLower());
		}
		return PlayerPrefs.GetString(GuestPassStr);
	}

	/// <summary>
	/// Fills both panes with the guest credentials and disables the registration inputs so they
	/// cannot be edited before submitting.
	/// </summary>
	public void LocalRegist()
	{
		input_name.value=PlayerData.Instance.onlyID+"@pelsavo.com";
		input_password.value=GuestPassword();
		input_confirmPassword.value=GuestPassword();
		
		input_name.enabled=false;
		input_password.enabled=false;
		input_confirmPassword.enabled=false;
		
		loginInputName.value=PlayerData.Instance.onlyID+"@pelsavo.com";
		loginInputPassword.value=GuestPassword();
		
		regist_pane.SetActive(true);
	}
	
	/// <summary>
	/// Runs the same name checks as IsAllRight, in the same order, and shows the tip of the first
	/// check that fails. For example, "ab" passes the Chinese check, fails BigThan5 and shows
	/// tip14.
	/// </summary>
	private void NameSubmit(GameObject go,bool selected)
	{
		if(!selected){
			Debug.Log("name submit "+input_name.value.Length);
			nameRight=true;
			if(IsContainsChinese(input_name.value)){
				nameRight=false;
				TipController.Instance.Show("tip17");
			}else if(!BigThan5(input_name.value)){
				nameRight=false;
				TipController.Instance.Show("tip14");
			}else if(!SmallThan31(input_name.value)){
				nameRight=false;
				TipController.Instance.Show("tip15");
			}else if(UserContainsSpecial(input_name.value)){
				nameRight=false;
				TipController.Instance.Show("tip16");
			}
			nameValid.alpha=1;
			if(nameRight){
				nameValid.spriteName="t";
			}else{
				nameValid.spriteName="x";
			}
		}
	}
	
	public void Pass1Submit(GameObject go,bool selected)
	{
		if(!selected){
			Debug.Log("Pass1Submit");
			passwordValid.alpha=1;
			// False when the password is letters only or digits only; for example, "abcdef" fails.
			// An empty value passes here because IsMatch returns false on empty, but it then fails
			// IsNumAndEnLength.
			pass1Right=!(IsOnlyEn(input_password.value)||IsOnlyNum(input_password.value));
			if(!pass1Right){
				passwordValid.spriteName="x";
				TipController.Instance.Show("tip7");
				return;
			}
			// Example: "abc12" passes the mixed check but is only 5 characters, so it fails here;
			// "abc123" passes both.
			pass2Right=IsNumAndEnLength(input_password.value);
			if(pass2Right){
				passwordValid.spriteName="t";
			}else{
				passwordValid.spriteName="x";
				TipController.Instance.Show("tip7");
				return;
			}
		}
	}
	
	public void Pass2Submit(GameObject go,bool selected)
	{
		if(!selected){
			Debug.Log("Pass2Submit" );
			// An exact, case-sensitive comparison of the two fields.
			confirmRight=input_password.value.Equals(input_confirmPassword.value);
			confirmPasswordValid.alpha=1;
			if(confirmRight){
				confirmPasswordValid.spriteName="t";
			}else{
				confirmPasswordValid.spriteName="x";
				TipController.Instance.Show("tip8");
			}
		}
	}
	
	/// <summary>
	/// Recomputes every flag instead of trusting the blur handlers, because a field may never have
	/// lost focus. Checks run name, then password, then confirmation, and only the first failing
	/// group gets its mark and tip.
	/// </summary>
	private bool IsAllRight()
	{
		nameRight=true;
		if(IsContainsChinese(input_name.value)){
			nameRight=false;
			TipController.Instance.Show("tip17");
		}else if(!BigThan5(input_name.value)){
			nameRight=false;
			TipController.Instance.Show("tip14");
		}else if(!SmallThan31(input_name.value)){
			nameRight=false;
			TipController.Instance.Show("tip15");
		}else if(UserContainsSpecial(input_name.value)){
			nameRight=false;
			TipController.Instance.Show("tip16");
		}
		pass1Right=!(IsOnlyEn(input_password.value)||IsOnlyNum(input_password.value));
		pass2Right=IsNumAndEnLength(input_password.value);
		confirmRight=input_password.value.Equals(input_confirmPassword.value);
		
		if(!nameRight){
			nameValid.alpha=1;
			nameValid.spriteName="x";
			return false;
		}
		if(!pass1Right||!pass2Right){
			passwordValid.alpha=1;
			passwordValid.spriteName="x";
			TipController.Instance.Show("tip7");
			return false;
		}
		if(!confirmRight){
			confirmPasswordValid.alpha=1;
			confirmPasswordValid.spriteName="x";
			TipController.Instance.Show("tip8");
			return false;
		}
		return nameRight&&pass1Right&&pass2Right&&confirmRight;
	}
	
	public void ShowRegist()
	{
		input_name.enabled=true;
		input_password.enabled=true;
		input_confirmPassword.enabled=true;
		login_pane.SetActive(false);
		regist_pane.SetActive(true);
	}
	
	public void ShowLogin()
	{
		// The panel changes are queued through Loom rather than run inline, so socket callbacks
		// can trigger them.
		Loom.QueueOnMainThread(()=>{
			regist_pane.SetActive(false);
			nickName_pane.SetActive(false);
			login_pane.SetActive(true);
		});
	}
	
	public void LoginSuccess()
	{
		Debug.Log("LoginSuccess,PlayerData.Instance.guideNo:"+PlayerData.Instance.guideNo);
		Loom.QueueOnMainThread(()=>
	    {
			PlayerData.Instance.firstLogin=true;
			PlayerData.Instance.hasLogin=true;
			//第一次登陆到主城直接到新手引导
			if(PlayerData.Instance.guideNo==0){
				PlayerData.Instance.guideNo=1;
				PlayerData.Instance.battleMode=(int)PlayerData.BattleMode.Main;
				SceneLoading.TargetScene="Main";
			}else{
				SceneLoading.TargetScene="Menu";
			}
			// SceneLoading.TargetScene is set before the "Load" scene is requested.
			Application.LoadLevel("Load");
		});
	}
	
	public void RegistSuccess()
	{
		Loom.QueueOnMainThread(()=>
	    {
			regist_pane.SetActive(false);
			nickName_pane.SetActive(true);
		});
	}

	private void RegistFail()
	{
		Loom.QueueOnMainThread(()=>
	    {
			TipController.Instance.Show("tip9");
		});
	}
	
	private void NickNameFail()
	{
		Loom.QueueOnMainThread(()=>
	    {
		});
	}

	private void NickNameSuccess()
	{
		Loom.QueueOnMainThread(()=>
	    {
			nickName_pane.SetActive(false);
		});
	}
	
	/// <summary>
	/// Loading stays visible until PostRegist hides it in either branch.
	/// </summary>
	public void SendRegist()
	{
		if(IsAllRight()){
			StartCoroutine(PostRegist());
			LittleLoad.Instance.Show();
		}
	}
	
	/// <summary>
	/// Posts arg=1 with the name and password. A reply whose first comma field is "0" is a success,
	/// and the second field becomes registSession for PostNickName.
	/// </summary>
	IEnumerator PostRegist() {
		var form = new WWWForm();
		form.AddField("arg", "1");
		form.AddField(UserNameStr, input_name.value);
		form.AddField(UserPassStr, input_password.value);

		var www = new WWW(registUrl,form);
		yield return www;
		string mContent;
		if (www.error != null) {
			mContent = "error :" + www.error;
			TipController.Instance.Show("tip37");
			LittleLoad.Instance.Hide();
		} else {
			LittleLoad.Instance.Hide();
			mContent = www.text;
			string[] resultStr=mContent.Split(',');
			if(resultStr[0].Equals("0")){
				registSession=resultStr[1];
				Debug.Log("regist success!");
				regist_pane.SetActive(false);
				nickName_pane.SetActive(true);
				login_pane.SetActive(false);
				//记录一份用户名和密码,用以登录
				username=input_name.value;
				password=input_password.value;
			}else{
				//密码框切换为连接按钮
				TipController.Instance.Show("tip9");
				// During first play the failure also ends the guest flow: the flag is saved, the
				// button switches to connect, and the login pane opens with the guest credentials,
				// so the next SendLogin goes to PostLogin.
				if(firstPlay==0){
					firstPlay=1;
					PlayerPrefs.SetInt("first",1);
					loginBnSp.spriteName="connectbn";
					loginBnSp.MakePixelPerfect();

					regist_pane.SetActive(false);
					nickName_pane.SetActive(false);
					login_pane.SetActive(true);
					loginInputName.value=PlayerData.Instance.onlyID+"@pelsavo.com";
					loginInputPassword.value=GuestPassword();
				}
			}
		}
		Debug.Log(mContent);
		
		yield break;
	}
	
	public void SendNickName()
	{
		// The length limits use the trimmed text, but the untrimmed text is checked for special
		// characters and posted. For example, " ab " trims to length 2 but contains spaces, which
		// \w rejects, so tip13 is shown.
		if(nickName.text.Trim().Length==0){
			TipController.Instance.Show("tip10");
		}else if(nickName.text.Trim().Length>8){
			TipController.Instance.Show("tip11");
		}else if(IsContainsSpecial(nickName.text)){
			TipController.Instance.Show("tip13");
		}else{
			StartCoroutine(PostNickName());
			LittleLoad.Instance.Show();
		}
	}
	
	/// <summary>
	/// Posts arg=2 with the nickname and the registSession from PostRegist. Only the exact reply
	/// "0" counts as a success.
	/// </summary>
	IEnumerator PostNickName() {
		var form = new WWWForm();
		form.AddField("arg", "2");
		form.AddField("name", nickName.text);
		form.AddField("session", registSession);
		
		var www = new WWW(registUrl,form);
		yield return www;
		string mContent;
		if (www.error != null) {
			mContent = "error :" + www.error;
			TipController.Instance.Show("tip37");
			LittleLoad.Instance.Hide();
		} else {
			mContent = www.text;
			if(mContent.Equals("0")){
				Debug.Log("nick name success!");
				nickName_pane.SetActive(false);
				//取消登录界面，直接登录
				loginInputName.value=username;
				loginInputPassword.value=password;

				if(firstPlay==0){
					firstPlay=1;
					PlayerPrefs.SetInt("first",1);
					loginBnSp.spriteName="connectbn";
					loginBnSp.MakePixelPerfect();
				}
				
				// Loading is shown again here and stays up through PostLogin into GetServer.
				StartCoroutine(PostLogin());
				LittleLoad.Instance.Show();
			}else{
				TipController.Instance.Show("tip12");
				LittleLoad.Instance.Hide();
			}
		}
		Debug.Log(mContent);
		
		yield break;	
	}
	
	/// <summary>
	/// A second login over the socket with the same fields; the answer arrives through
	/// onLoginResult and LoginResult.
	/// </summary>
	public void LoginFinal()
	{
		LittleLoad.Instance.Show();
		FJSocket2.Instance.SendLogin(loginInputName.value,loginInputPassword.value);
	}

	public void SendLogin()
	{

		Debug.Log("SendLogin()");

		// During first play the button registers the device's guest account instead of logging in.
		if(firstPlay==0){
			input_name.value=PlayerData.Instance.onlyID+"@pelsavo.com";
			input_password.value=GuestPassword();
			input_confirmPassword.value=GuestPassword();
			StartCoroutine(PostRegist());
		}else{
			StartCoroutine(PostLogin());
			LittleLoad.Instance.Show();
		}
	}
	
	/// <summary>
	/// Posts the login fields to the passport URL. The reply "0,&lt;session&gt;" stores
	/// loginSession, saves credentials when remember is on, and starts GetServer, which hides the
	/// loading overlay.
	/// </summary>
	IEnumerator PostLogin() {
		var form = new WWWForm();
		Debug.Log("---1");
		form.AddField(UserNameStr, loginInputName.value);
		form.AddField(UserPassStr, loginInputPassword.value);

		var www = new WWW(loginUrl,form);

		Debug.Log("---2");
		yield return www;
		Debug.Log("---3");
		string mContent;
		if (www.error != null) {
			mContent = "error :" + www.error;
			TipController.Instance.Show("tip37");
			LittleLoad.Instance.Hide();
		} else {
			mContent = www.text;
			string[] resultStr=mContent.Split(',');
			if(resultStr[0].Equals("0")){
				loginSession=resultStr[1];
				Debug.Log("login success!");
				if(toggle.value){
					PlayerPrefs.SetString(UserNameStr,loginInputName.value);
					PlayerPrefs.SetString(UserPassStr,loginInputPassword.value);
				}
				username=loginInputName.value;
				password=loginInputPassword.value;
				StartCoroutine(GetServer());
				if(firstPlay==0){
					firstPlay=1;
					PlayerPrefs.SetInt("first",1);
				}

			}else{
				TipController.Instance.Show("tip3");
				LittleLoad.Instance.Hide();
			}
		}
		Debug.Log(mContent);
		
		yield break;
	}

	IEnumerator GetServer()
	{
		var form=new WWWForm();
		form.AddField("session",loginSession);
		
		var www=new WWW(serverList,form);
		yield return www;
		
		string mContent;
		if(www.error!=null){
			mContent="error :"+www.error;
			Debug.Log(mContent);
			TipController.Instance.Show("tip37");
			LittleLoad.Instance.Hide();
		}else{
			mContent=www.text;
			Debug.Log(mContent);
			var r=mContent.Split('\n');
			Debug.Log("r.len:"+r.Length);
			//0:logined server ids:a,b,c,d
			var loginedStr=r[0].Split(',');
			Debug.Log("loginedStr.len:"+loginedStr.Length);
			// A first entry of "0" means no servers have been logined; otherwise each entry is
			// parsed with int.Parse.
			if(loginedStr[0].Equals("0")){
				loginedServerCount=0;
			}else{
				for(int i=0;i<loginedStr.Length;i++){
					var id=int.Parse(loginedStr[i]);
					if(!loginedServerId.Contains(id)){
						loginedServerId.Add(id);
					}
				}
			}
			//1.center server,2.a,b,c,d
			for(int i=1;i<r.Length-1;i++){
				var str=r[i].Split(',');
				//a,b,c,4,5 --> id,ip,port,state,serverOpenTime
				var data=new ServerItemData(str[0],str[1],str[2],str[3],str[4]);
				// A repeated fetch replaces the stored data for an id instead of adding a
				// duplicate.
				if(allServerData.ContainsKey(data.id)){
					allServerData[data.id]=data;
				}else{
					allServerData.Add(data.id,data);
				}
				Debug.Log("add server id:"+data.id);
				// New items are placed by id: odd ids go left (x -130), even ids go right (x 130),
				// and the row is (id-1)/2 with integer division. Ids 1 and 2 sit at y 0, and ids 3
				// and 4 at y -80.
				if(allServer.Count<data.id){
					var item=Instantiate(serverItemPrefab) as ServerItem;
					item.transform.parent=allServerParent;
					float x=(data.id%2==1?-130:130);
					float y=-(data.id-1)/2*80;
					item.transform.localPosition=new Vector3(x,y,0);
					item.transform.localScale=Vector3.one;
					allServer.Add(item);
				}
				allServer[i-1].SetData(data);
			}
			login_pane.SetActive(false);
			regist_pane.SetActive(false);
			nickName_pane.SetActive(false);
			selectServer_pane.SetActive(true);
			//过滤不存在的已登录服务器
			var dels=new List<int>();
			for(int i=0;i<loginedServerId.Count;i++){
				if(!allServerData.ContainsKey(loginedServerId[i])){
					dels.Add(loginedServerId[i]);
				}
			}
			foreach(var k in dels){
				loginedServerId.Remove(k);
				Debug.Log("remove logined id:"+k);
			}

			loginedServerCount=loginedServerId.Count;
			// Rows round up: 3 logined servers give 1+1=2 rows, so the pane moves to y 230-180=50.
			int lineCount=loginedServerCount/2+loginedServerCount%2;
			allServerPane.transform.localPosition=new Vector3(0,allServerPosY-90*lineCount,0);
			//显示已登录
			for(int i=0;i<loginedServerId.Count;i++){
				Debug.Log("loginded id:"+loginedServerId[i]+",contains:"+allServerData.ContainsKey(loginedServerId[i]));
				var data=allServerData[loginedServerId[i]];
				// Logined items are placed by list position, not id: i=0 left at row 0, i=1 right,
				// i=2 left at y -80.
				if(loginedServer.Count-1<i){
					var item=Instantiate(serverItemPrefab) as ServerItem;
					item.transform.parent=allLoginedServerParent;
					float x=(i%2==0?-130:130);
					float y=-(i/2)*80;
					Debug.Log("id="+i+",x="+x+",y="+y);
					item.transform.localPosition=new Vector3(x,y,0);
					item.transform.localScale=Vector3.one;
					loginedServer.Add(item);
				}
				loginedServer[i].SetData(data);
			}
			LittleLoad.Instance.Hide();
		}
		
		yield break;
	}
	
	/// <summary>
	/// 0 leads to LoginSuccess; any other code hides loading and shows tip3 on the queue.
	/// </summary>
	public void LoginResult(int result)
	{
		switch(result){
		case 0:
			LoginSuccess();
			break;
		default:
			Debug.Log("login fail!");
			Loom.QueueOnMainThread(()=>
			{
				LittleLoad.Instance.Hide();
				TipController.Instance.Show("tip3");
			});
			break;
		}
	}
	
	/// <summary>
	/// Codes other than 0 and 1 are only logged.
	/// </summary>
	public void RegistResult(int result)
	{
		switch(result){
		case 0:
			RegistSuccess();
			break;
		case 1:
			RegistFail();
			break;
		default:
			Debug.Log("regist fail!");
			break;
		}
	}
	
	public void NickNameResult(int result)
	{
		Debug.Log("nick name result:"+result);
		switch(result){
		case 0:
			NickNameSuccess();
			break;
		case 1:
			NickNameFail();
			break;
		default:
			Debug.Log("nick fail!");
			break;
		}
	}

	/// <summary>
	/// Accepts a local part of word characters, dots and hyphens, then either a bracketed numeric
	/// prefix or dotted labels, ending in 2-4 letters or 1-3 digits and an optional closing
	/// bracket.
	/// </summary>
	public static bool IsEmail(string input)
	{
		string pattern = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
		return IsMatch(pattern, input);
	}
	//是否包含中文
	private bool IsContainsChinese(string input)
	{
		var chars=input.ToCharArray();
		for(int i=0;i<chars.Length;i++){
			if(chars[i]>=0x4e00&&chars[i]<=0x9fbb){
				return true;
			}
		}
		return false;
	}
	//是否大于5位
	private bool BigThan5(string input)
	{
		return input.Length>=5;
	}
	//是否小于31位
	private bool SmallThan31(string input)
	{
		return input.Length<=31;
	}
	//是否6-16数字加字母
	public static bool IsNumAndEnLength(string input)
	{
		return IsMatch(@"^[A-Za-z0-9]{6,16}$",input);
	}
	//只有数字
	private bool IsOnlyNum(string input)
	{
		return IsMatch(@"^\d+$",input);
	}
	//只有字母
	private bool IsOnlyEn(string input)
	{
		return IsMatch(@"^[A-Za-z]+$",input);
	}
	
	/// <summary>
	/// .NET \w includes Unicode letters, so Chinese nicknames pass while spaces and punctuation
	/// count as special.
	/// </summary>
	private bool IsContainsSpecial(string input)
	{
		return !IsMatch(@"^\w*$",input);
	}
	
	/// <summary>
	/// Any character outside the bracketed set counts; an empty name also counts, because IsMatch
	/// returns false on empty input.
	/// </summary>
	private bool UserContainsSpecial(string input)
	{
		return !IsMatch(@"^[A-Za-z\d-.@_]+$",input);
	}

	/// <summary>
	/// 判断输入的字符串是否匹配指定的格式
	/// </summary>
	/// <param name="pattern">要匹配的字符窜规则</param>
	/// <param name="input">要验证的字符串</param>
	/// <returns>是否匹配</returns>
	public static bool IsMatch(string pattern, string input)
	{
		// Null and empty input return false before any pattern runs, which is why the negated
		// checks treat an empty string as failing.
		if (input == null || input == string.Empty)
		{
			return false;
		}

		// A new Regex is built on every call.
		System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pattern);
		return r.IsMatch(input);
	}

	public UISprite loginBnSp;
	/// <summary>
	/// Loaded from the "first" key in Start; 0 until a guest registration fails or a nickname or
	/// login succeeds, and those paths save 1.
	/// </summary>
	private int firstPlay;

	public GameObject flashEnd;
	public GameObject flashEnd2;

	/// <summary>
	/// registSession comes from PostRegist and is sent by PostNickName; loginSession comes from
	/// PostLogin and is sent by GetServer.
	/// </summary>
	private string registSession;
	private string loginSession;
}
