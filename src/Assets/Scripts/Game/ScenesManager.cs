/*
 * Chooses and swaps the scrolling background. On Start, mode 0 uses the stage's background from
 * GateData (stored 1-based, hence the - 1); other modes pick one of four at random.
 * SetScenes(index, delay) shows the fx object, waits two seconds, hides the background and clears
 * both cloud managers, then switches the sprite and clouds and re-shows everything after delay. cm
 * is filled from mbg's CloudManager components, and the code indexes at least two of them.
 */
using UnityEngine;
using System.Collections;

public class ScenesManager : MonoBehaviour {
    public tk2dBaseSprite[] sprites;
    public MoveBackGround mbg;
    public GameObject fx; 

    string[] bgNames = { "greenPlanet-2", "外太空", "外星人的太空堡垒", "月球表面" };

    int nowIndex;

    public CloudManager[] cm;

	// Use this for initialization
	void Start () {

        cm = mbg.GetComponents<CloudManager>();

        if (GameControl.instance.gameMode == 0)
        {
            SetScenes(GateData.GetData(GameControl.instance.loader.stage).bg - 1);
        }
        else {
            // The integer Random.Range excludes its maximum, so this yields 0..3, matching the
            // four bgNames.
            SetScenes(Random.Range(0, 4));
        }
        
        
	
	}
	

    public void SetScenes(int index, float delay) {

        fx.gameObject.SetActive(true);

        StartCoroutine(HideBG(index, delay));
    }


    IEnumerator HideBG(int index, float delay) {
        yield return new WaitForSeconds(2);
        mbg.gameObject.SetActive(false);

        cm[0].enabled = false;
        cm[0].Clear();
        cm[1].enabled = false;
        cm[1].Clear();
        
        mbg.SetSpeed(0.25f);
        SetScenes(index);

        // ShowScenes is invoked by name after delay; the fx object stays visible until then.
        Invoke("ShowScenes", delay);

    }

    void ShowScenes() {
        Debug.Log("show");
        mbg.gameObject.SetActive(true);
        fx.gameObject.SetActive(false);
    }

    public void SetCloudsSpeed(float speed) {
        for (int i = 0; i < cm.Length; i++)
        {
            cm[i].SetSpeed(speed);
        }
    }

    void SetScenes(int index) { 
            Debug.Log("nowScenes " + index);

            

            sprites[0].SetSprite(bgNames[index]);
            nowIndex = index;

            cm[0].SwitchCloud(index);
            cm[1].SwitchCloud(index);

            cm[0].enabled = true;
            cm[1].enabled = true;

            // Only background 3 uses three extra scrolling objects. All of them are deactivated
            // before mbg.Reset, whatever the index.
            mbg.objCount = index == 3 ? 3 : 0;
            for (int i = 0; i < mbg.objs.Length; i++)
            {
                mbg.objs[i].SetActive(false);
            }

            mbg.Reset();
    }
}
