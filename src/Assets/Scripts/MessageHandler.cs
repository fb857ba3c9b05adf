using UnityEngine;

public class MessageHandler : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each flag is cleared before saving, so one result is handled once. Score and fail take
		// the same path.
		if (FJSocket.Instance.receiveScore) {
			FJSocket.Instance.receiveScore = false;
			PlayerData.Instance.SaveBattle ();
			FJSocket.Instance.StopAndClose();
		}
		if (FJSocket.Instance.receiveFail) {
			FJSocket.Instance.receiveFail = false;
			PlayerData.Instance.SaveBattle ();
			FJSocket.Instance.StopAndClose();
		}
	}
}
