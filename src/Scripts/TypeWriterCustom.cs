/*
 * Types a UILabel's text out over time. Play stores the content, blanks the label and enables the
 * component. Update then reveals one more character whenever RealTime.time reaches mNextChar, and
 * disables the component once the whole text is shown. Stop shows the full text at once.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypeWriterCustom : MonoBehaviour
{
	public int charsPerSecond = 40;
	
	UILabel mLabel;
	string mText;
	int mOffset = 0;
	float mNextChar = 0f;
	
	bool mReset = true;
	bool isPlaying = false;
	
	void OnEnable() { mReset = true; }
	
	void Update()
	{	
		if (mReset)
		{
			mReset = false;
		}
		
		if(!isPlaying){
			return;
		}
		
		if (mOffset < mText.Length)
		{
			if (mNextChar <= RealTime.time)
			{
				charsPerSecond = Mathf.Max(1, charsPerSecond);
				float delay = 1f / charsPerSecond;
				char c = mText[mOffset];
				
				// The pause is four times longer after these characters; at 40 per second, 25 ms
				// becomes 100 ms.
				if (c == '.' || c == '\n' || c == '?')
					delay *= 4f;
				
				NGUIText.ParseSymbol(mText, ref mOffset);
				
				mNextChar = RealTime.time + delay;
				mLabel.text = mText.Substring(0, ++mOffset);
			}
		}
		else
		{
			End();
		}
	}

	public void Play(string content){
		Reset();
		if(mLabel==null){
			mLabel = GetComponent<UILabel>();
			mLabel.supportEncoding = true;
			mText = content;
			mLabel.text = string.Empty;
		}
		enabled = true;
	}
	
	void End()
	{
		isPlaying = false;
		
		enabled = false;
	}
	
	public void Stop()
	{
		mLabel.text = mText;
		isPlaying = false;
		
		End();
	}

	public bool Playing(){
		return isPlaying;
	}

	void Reset(){
		mOffset = 0;
		mNextChar = 0f;
		mLabel = null;
		
		isPlaying = true;
	}
}
