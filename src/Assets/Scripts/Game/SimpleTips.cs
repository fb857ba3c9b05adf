/*
 * Fills a reward panel's sprites from args: args[0] is a header sprite made pixel-perfect, and
 * args[1] is a second sprite. An optional args[2] holds either one name, or two names joined by a
 * comma that are shown in sprites 2 and 4 with "dunhao" between them.
 */
using UnityEngine;

public class SimpleTips : MonoBehaviour {

	public UILabel label;

    public UISprite[] sprites;
    public GameObject[] buttons;

    public void ActiveButtons(bool active) {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(active);
        }
    }

    public void SetSprites(string[] args)
    {
        sprites[0].spriteName = args[0];
        sprites[0].MakePixelPerfect();

        sprites[1].spriteName = args[1];

        if (args.Length > 2) { 
            Debug.Log("args2 = " + args[2]);

            if (args[2].Contains(","))
            {
                Debug.Log("contains");
				// Only the first two pieces are used, matching the at most two planes
				// RewardControl joins.
				string[] d = args[2].Split(',');
				sprites[2].spriteName = d[0];
				sprites[3].spriteName = "dunhao";
				sprites[4].spriteName = d[1];
            }
            else
            {
				sprites[2].spriteName = args[2];
                // The 40-unit offset is added rather than set, so it accumulates on every
                // single-name call to the same panel.
                sprites[2].transform.localPosition += new Vector3(40, 0);
                sprites[3].spriteName = string.Empty;
                sprites[4].spriteName = string.Empty;
            }
        }


    }
}
