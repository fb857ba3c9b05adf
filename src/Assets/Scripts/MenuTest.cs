/*
 * Test helper that spawns three HelpReward popups under this object, for ids 11, 12 and 21 with a
 * count of 5 each, each one delayed a little more than the last.
 */
using UnityEngine;
using System.Collections;

public class MenuTest : MonoBehaviour
{
	public GameObject helpRewardPrefab;
	private Transform mTran;
	public float deltaTime = 0.8f;
	
	void Start()
	{
		mTran = transform;
		// The delays accumulate; with the default 0.8, the popups appear at 0.8, 1.6 and 2.4
		// seconds.
		float waitTime = 0;
		waitTime += deltaTime;
		StartCoroutine(ShowItem(11, 5, waitTime));
		waitTime += deltaTime;
		StartCoroutine(ShowItem(12, 5, waitTime));
		waitTime += deltaTime;
		StartCoroutine(ShowItem(21, 5, waitTime));
	}
	
	IEnumerator ShowItem(int id, int count, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		// The cast is needed because the non-generic Instantiate returns Object.
		GameObject item = Instantiate(helpRewardPrefab) as GameObject;
		item.transform.parent = mTran;
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		HelpReward h = item.GetComponent<HelpReward>();
		h.SetData(id, count);
		h.Play();
	}
}
