/*
 * Shows loot icons one at a time, half a second apart. Show copies the dictionary without keys 1,
 * 2 and 11. The coroutine adds one faded-in icon per remaining item with its count, 100 units
 * apart starting at x -200, and fires onFinished after the last icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowLoot : MonoBehaviour {
	public GameObject parent;
	public GameObject prefab;
	public delegate void PlayEvent();
	
	public event PlayEvent onFinished;

	private Dictionary<int,int> lootDic;

	public void Show(Dictionary<int,int> dic) {
		lootDic = new Dictionary<int,int>(dic);
		// Working on a copy leaves the caller's dictionary unchanged.
		if(lootDic.ContainsKey(1)) lootDic.Remove(1);
		if(lootDic.ContainsKey(2)) lootDic.Remove(2);
		if(lootDic.ContainsKey(11)) lootDic.Remove(11);
		StartCoroutine(ShowCoroutine());
	}

	private float lastX = - 200f;
	private IEnumerator ShowCoroutine() {
		Debug.Log("Show Loot");
		float deltaTime = 0;

		foreach(int key in lootDic.Keys){
			GameObject obj = NGUITools.AddChild(parent,prefab);
			obj.transform.localPosition = new Vector3(lastX,0);
			UISprite sprite = obj.GetComponent<UISprite>();
			sprite.spriteName = "item"+key;
			UILabel label = obj.GetComponentInChildren<UILabel>();
			label.text = "x"+ lootDic[key];
			TweenAlpha.Begin(obj,0.5f,1f);
			lastX += 100;
			// The sixth icon is placed at 300 and moves lastX to 400. The parent then tweens to x
			// -100, so the next free slot lands at 300 on screen.
			if(lastX > 300) {
				TweenPosition.Begin(parent,0.5f,new Vector3(300 - lastX,0));
			}
			deltaTime = 0;
			while(deltaTime <0.5f){
				deltaTime+=RealTime.deltaTime;
				yield return null;
			}
		}
		OnFinished();
	}

	private void OnFinished() {
		if(onFinished != null){
			onFinished();
		}
	}
}
