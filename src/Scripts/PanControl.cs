/*
 * Drives the assistant carousel. Enabling it pauses time, shows one head per listed assistant in
 * key order, records their ids per slot and centres dragPan on the current assistant. When dragPan
 * settles on a slot, OnSetTargetFinish selects that slot's assistant. If the slot is empty, it
 * picks the nearest filled slot around the ring of eight. Each choice is sent through FJSocket2
 * and stored in PlayerData.
 */
using UnityEngine;
using PathologicalGames;

public class PanControl : MonoBehaviour {

	public UISprite[] assistantHeads;
	public DragPan dragPan;
	public UISprite flag;
	private string[] assistantHeadNames = {"ah1","ah2","ah3","ah4","ah5","ah6","ah7","ah8"};
	private string[] flagNames = {"tenkal","kls","kkj","sy","gj","yj"};
	/// <summary>
	/// Holds the assistant id for each carousel slot. Slots are -1 until ShowAssistant fills them.
	/// </summary>
	private int[] ids = {-1,-1,-1,-1,-1,-1,-1,-1};

	void Start () {
		dragPan.onSetTargetFinish += OnSetTargetFinish;
	}

	public void OnEnable () {
		GameControl.instance.tm.Pause(true);
		ShowAssistant();
	}

	private void ShowAssistant() {
		CopilotData.Instance = null;
		flag.spriteName = flagNames[GameControl.instance.loader.race];
		flag.MakePixelPerfect();
		for(int i = 0 ; i < assistantHeads.Length ;i++){
			assistantHeads[i].gameObject.SetActive(false);
		}
		int index = 0;
		int cur = 0;
		foreach(ushort id in PlayerData.Instance.assistantList.Keys){
			Debug.Log("assistant ids["+index+"]:"+id);
			assistantHeads[index].gameObject.SetActive(true);
			// Head sprites are chosen by id, so ids must run from 1 to 8 to index
			// assistantHeadNames.
			assistantHeads[index].spriteName = assistantHeadNames[id-1];
			ids[index] = id;
			if(id == PlayerData.Instance.assistant){
				cur = index;
			}
			index ++;
		}
		Debug.Log("cur id:"+PlayerData.Instance.assistant);
		if(PlayerData.Instance.assistantList.Count >0){
			// Both branches centre on cur. When no assistant is set, cur stays 0, so the first
			// listed assistant is chosen and sent.
			if(PlayerData.Instance.assistant !=0){
				dragPan.SetTarget(cur);
			}else{
				dragPan.SetTarget(cur);
				int assistantId = ids[cur];
				FJSocket2.Instance.SendSetAssistant((ushort)assistantId);
				PlayerData.Instance.assistant = (ushort)assistantId;
			}
		}
	}

	private void OnSetTargetFinish(int targetIndex){
		int assistantId = ids[targetIndex];
		if(PlayerData.Instance.assistantList.Count == 0) return;
		if(PlayerData.Instance.assistantList.ContainsKey((ushort)assistantId)){
			FJSocket2.Instance.SendSetAssistant((ushort)assistantId);
			PlayerData.Instance.assistant = (ushort)assistantId;
		}else{
			int otherRightIndex = 0;
			int rightDistance = 0 ;
			while(true){
				rightDistance++;
				// Walks right around the ring until a slot holds a listed id. For target 7 with
				// only slots 0 and 5 filled, the right search finds slot 0 at distance 1 and the
				// left search finds slot 5 at distance 2.
				otherRightIndex = (targetIndex + rightDistance)%8 ;
				if(PlayerData.Instance.assistantList.ContainsKey((ushort)ids[otherRightIndex])){
					break;
				}
			}
			
			int otherLeftIndex = 0 ;
			int leftDistance = 0 ;
			while(true){
				leftDistance++;
				otherLeftIndex = targetIndex - leftDistance;
				if(otherLeftIndex<0){
					// Adding 8 keeps the index in 0 to 7. Target 1 at distance 3 gives -2 + 8 = 6.
					otherLeftIndex = otherLeftIndex + 8;
				}
				otherLeftIndex %=8;
				if(PlayerData.Instance.assistantList.ContainsKey((ushort)ids[otherLeftIndex])){
					break;
				}
			}
			Debug.Log("finish:"+targetIndex+",left:"+leftDistance+",right:"+rightDistance+",temp1:"+otherRightIndex+",temp2:"+otherLeftIndex);
			// Ties go right: the left slot wins only when it is strictly closer.
			int target = rightDistance > leftDistance ? otherLeftIndex : otherRightIndex; 
			dragPan.SetTarget(target);
			target = ids[target];
			FJSocket2.Instance.SendSetAssistant((ushort)target);
			PlayerData.Instance.assistant = (ushort)target;
		}
	}
}
