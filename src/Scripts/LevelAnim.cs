/*
 * Animates the experience bar after a result. Show records the old and new level and experience
 * along with a table of thresholds. A coroutine fills the bar once per level gained, bumping the
 * label and replaying its tween, and then fills from the old to the new experience within the
 * final level. CanEnd, checked every frame, skips to the final state when the result touch pad is
 * disabled.
 */
using UnityEngine;
using System.Collections;

public class LevelAnim : MonoBehaviour {

	public UISprite expBar;
	public UILabel num; 
	public UIPlayParticle lvFx;

	private bool upgrade;
	private int lv;
	private int exp;
	private int nowLv;
	private int nowExp;
	private int[] exps;
	private UITweener tween;

	public delegate void PlayEvent();
	public event PlayEvent onFinished;

	public void Show(int lv, int exp, int nowLv, int nowExp, int[] exps) {
		this.lv = lv;
		this.exp = exp;
		this.exps = exps;
		tween = num.GetComponent<UITweener>();
		this.nowLv = nowLv;
		this.nowExp = nowExp;
		Debug.Log("lastExp"+exp);
		Debug.Log("nowExp"+nowExp);
		Debug.Log("rawLv"+lv);
		Debug.Log("nowLv"+nowLv);
		upgrade = lv < nowLv;
		StartCoroutine(ShowCoroutine());
	}

	private IEnumerator ShowCoroutine() {
		Debug.Log("show lv");
		float deltaTime = 0f;
		float from ;
		float to ;
		while(lv < nowLv){
			// exps[lv-1] is where level lv starts and exps[lv] is the next threshold. With exps
			// {0,100,300}, lv 2 and exp 150, the bar starts at (150-100)/(300-100) = 0.25. This
			// needs lv of at least 1.
			from = (float)(exp - exps[lv - 1])/(float)(exps[lv] - exps[lv - 1]);
			to = 1;
			while(from < to){
				// Fills two bar lengths per real-time second.
				from += 2 * RealTime.deltaTime;
				expBar.fillAmount = from;
				CanEnd();
				yield return null;
			}
			lv ++ ;
			num.text = lv.ToString();
			tween.ResetToBeginning();
			tween.enabled =true;
			deltaTime = 0;
			while(deltaTime <0.5f){
				deltaTime+=RealTime.deltaTime;
				yield return null;
			}
			num.color = Color.white;
			tween.enabled = false;
			// After a level-up, experience moves to the start of the new level, so the next pass
			// begins from an empty bar.
			exp = exps[lv - 1];
			expBar.fillAmount = 0;
			CanEnd();
			yield return null;
		}
		if(exp<nowExp){
			from = (float)(exp - exps[lv - 1])/(float)(exps[lv] - exps[lv - 1]);
			to = (float)(nowExp - exps[lv - 1])/(float)(exps[lv] - exps[lv - 1]);
			while(from <to){
				from += 2 * RealTime.deltaTime;
				expBar.fillAmount = from > to ? to : from;
				CanEnd();
				yield return null;
			}
		}
		Debug.Log("end lv");
		OnFinished();
	}

	/// <summary>
	/// Jumps the label and bar to the final level and fill, then ends the animation. Destroy also
	/// stops the coroutine running on this component.
	/// </summary>
	private void CanEnd(){
		if(GameControl.instance.resultControl.touchPad.enabled == false){
			num.color = Color.white;
			num.text = nowLv.ToString();
			expBar.fillAmount = (float)(nowExp - exps[nowLv - 1])/(float)(exps[nowLv] - exps[nowLv - 1]);
			Debug.Log(expBar.fillAmount);
			OnFinished();
			Destroy(this);
		}
	}

	private void OnFinished() {
		if(onFinished != null){
			onFinished();
			// Clearing the handler after the call means CanEnd and the coroutine's end cannot both
			// invoke it.
			onFinished = null;
		}
		if(upgrade){
			lvFx.Play(3f);
		}
	}



}
