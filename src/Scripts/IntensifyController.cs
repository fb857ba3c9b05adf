/*
 * Each Go method stores which menu view to open, 1 to 4, in PlayerData and then loads the Load
 * scene with Menu as its destination; Show and Hide toggle the panel.
 */
using UnityEngine;

public class IntensifyController : MonoBehaviour {

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }


    public void Go1() {
        PlayerData.Instance.gotoView = 1;
        Load();
    }

    public void Go2() {
        PlayerData.Instance.gotoView = 2;
        Load();
    }

    public void Go3() {
        PlayerData.Instance.gotoView = 3;
        Load();
    }

    public void Go4() {
        PlayerData.Instance.gotoView = 4;
        Load();
    }

    void Load() {
        SceneLoading.TargetScene = "Menu";
        Application.LoadLevel("Load");
    }

}
