/*
 * Tutorial tip overlay. It shows text labels or preset text sprites, and it can highlight
 * frontWidget by reparenting it under this overlay while remembering its old parent. Hide undoes
 * all of this: it deactivates the overlay, hides label2 and the arrow, restores the parent and the
 * label position, and disables every text sprite. DisMiss raises onClick for whoever subscribed.
 */
using UnityEngine;

public class TipsControl : MonoBehaviour {
	
	public UILabel label;
    public UILabel label2;
	public UIWidget frontWidget;
	public Transform arrow;

    public UISprite[] textSprite;

	/// <summary>
	/// frontWidget's original parent while it is highlighted. It is stored only when the widget is
	/// not already under this overlay, so repeated highlights keep the first parent.
	/// </summary>
	Transform cachedParent;
	
    public event OnDialogEvent onClick;

	public void Show(string tips){
		label.text = tips;
		gameObject.SetActive(true);
	}

    /// <summary>
    /// Types 1 to 3 enable their sprites; any other value only activates the overlay.
    /// </summary>
    public void Show(int type) {
        switch(type){
            case 1:
                textSprite[0].enabled = true;
                break;
            case 2:
                textSprite[1].enabled = true;
                textSprite[2].enabled = true;
                break;
            case 3:
                textSprite[3].enabled = true;
                break;
        }
        gameObject.SetActive(true);
    }
	
	public void ShowHighLight(int type) {
		Show(type);
		// Passing an empty string makes ShowHighLight place the arrow.
		ShowHighLight(string.Empty);
	}			

	public void Show(string tips, Vector3 pos){
        label.transform.localPosition = pos;
		label.text = tips;
		gameObject.SetActive(true);
	}

    public void Show(string tips2, string tips, Vector3 relativePos)
    {
        label2.text = tips2;
        label2.gameObject.SetActive(true);
        ShowPositive(tips, relativePos);
    }

    public void SetHighLight() { 
        if (frontWidget.transform.parent != transform) cachedParent = frontWidget.transform.parent;
        frontWidget.transform.parent = this.transform;
        // ParentHasChanged makes the NGUI widget look up its panel again after the reparent.
        frontWidget.ParentHasChanged();
    }
	
	public void ShowPositive(string tips, Vector3 relativePos){
		label.transform.localPosition = frontWidget.transform.localPosition + relativePos;
		ShowHighLight(tips);
	}

    public void ShowPositive2(string tips, Vector3 relativePos)
    {
        label.transform.localPosition = frontWidget.transform.localPosition + relativePos;
        ShowHighLight(tips);
        label2.gameObject.SetActive(true);
    }

    public void ShowHighLight(string tips) {
        if (frontWidget.transform.parent != transform) cachedParent = frontWidget.transform.parent;
        frontWidget.transform.parent = this.transform;
        frontWidget.ParentHasChanged();
        Show(tips);
        if (tips == string.Empty)
        {
			// The arrow sits 80 units above the widget and is shown only if the widget is active
			// in the hierarchy.
			arrow.localPosition = frontWidget.transform.localPosition + new Vector3(0, 80);
			arrow.gameObject.SetActive(frontWidget.gameObject.activeInHierarchy);
		}
    }
	
	public void Hide(){
		gameObject.SetActive(false);

        label2.gameObject.SetActive(false);
		
		arrow.gameObject.SetActive(false);
        
        // A Unity object converts to false when it is null or destroyed, so the restore runs only
        // after a highlight stored a parent.
        if(cachedParent){   
           frontWidget.transform.parent = cachedParent;
            frontWidget.ParentHasChanged();
			// Resetting the label undoes the offsets applied by Show(tips, pos) and ShowPositive.
			label.transform.localPosition = Vector3.zero;
			cachedParent = null;
        }

        for (int i = 0; i < textSprite.Length; i++)
        {
            textSprite[i].enabled = false;
        }
	}

    public void DisMiss() {
        if (onClick != null)
        {
            onClick();
        }
    }

    public delegate void OnDialogEvent();
}
