using UnityEngine;

/// <summary>
/// One of the five achievement icons of an opened achievement group; a click shows its details.
/// </summary>
public class AchieveItem : MonoBehaviour {

	public ushort id;
	public ushort id2;

	void OnClick()
	{
		ActivityController.Instance.ClickAchieve(System.Array.IndexOf(ActivityController.Instance.F5Item, this));
	}
}
