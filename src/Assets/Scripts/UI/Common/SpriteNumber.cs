/*
 * Shows a number or string as a row of sprites, each named prefix plus one character; sprites past
 * the text length are hidden, characters past the last sprite are dropped, and the grid, if set,
 * is repositioned.
 */
using UnityEngine;

public class SpriteNumber : MonoBehaviour {
	public UISprite[] sprites;
	[HideInInspector]
	private int _value;
	public int value{
		get{
			return _value;
		}
		set{
			SetSprites(value.ToString());
			_value=value;
		}
	}

	private string _text;
	public string text{
		get{
			return _text;
		}
		set{
			SetSprites(value);
			_text=value;
		}
	}
	public UIGrid grid;
	public string prefix;

	void Awake(){
		value=0;
	}

	void SetSprites(string text){
		char[] c=text.ToCharArray();
		for (int i = 0; i < sprites.Length; i++) {
			if(i>=c.Length){
				sprites[i].gameObject.SetActive(false);
				continue;
			}
			sprites[i].spriteName=prefix+c[i];
			sprites[i].MakePixelPerfect();
			sprites[i].gameObject.SetActive(true);
		}
		if(grid){
			grid.Reposition();
		}
	}
}
