/*
 * Shows one server entry: SetData stores its data and sets the icon and new flag. A click copies
 * the stored ip and port into FJSocket2 and calls LoginFinal, so SetData must come first.
 */
using UnityEngine;

public class ServerItem : MonoBehaviour {
	
	public UISprite head;
	public GameObject newFlag;
	ServerItemData data;
	public int id;
	
	void OnClick () {
		FJSocket2.Instance.serverIp = data.ip;
		FJSocket2.Instance.serverPort = data.port;
		LoginController.Instance.LoginFinal();

	}

	public void SetData(ServerItemData data){
		this.data = data;
		head.spriteName = "server" + data.id;
		if (data.isNew == 1) {
			newFlag.SetActive(true);
		}else{
			newFlag.SetActive(false);
		}
		id = data.id;
	}
}
