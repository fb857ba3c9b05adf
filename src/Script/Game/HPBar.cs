using UnityEngine;

/// <summary>
/// Two-part health bar: shield (EHP) over hull (CHP). The player's sits on the HUD;
/// the pooled "HPbar" of a big enemy follows its target.
/// </summary>
public class HPBar : MonoBehaviour {

	public Transform target;
	public Transform tran;
	public UISprite ehpBar;
	public UISprite chpBar;
	public UISprite frame;
	public Vector3 offset = new Vector3(0, 12, 0);

	void Awake()
	{
		tran = transform;
		target = null;	//set by the enemy it is spawned for
	}

	// frame of the enemy's kind: appearance % 10 is the kind, appearance / 10 the race
	public void SetType(int appearance)
	{
		frame.spriteName = "hpbar" + appearance % 10;
		ehpBar.fillAmount = 1f;
		chpBar.fillAmount = 1f;
	}

	public void UpdateHPBar(float ehp, float maxEHP, float chp, float maxCHP)
	{
		ehpBar.fillAmount = maxEHP > 0 ? Mathf.Clamp01(ehp / maxEHP) : 0f;
		chpBar.fillAmount = maxCHP > 0 ? Mathf.Clamp01(chp / maxCHP) : 0f;
	}

	void LateUpdate()
	{
		if(target)
		{
			tran.position = target.position + offset;
		}
	}
}
