using UnityEngine;

/// <summary>
/// Music and sound effects by clip name. Nothing is heard here: a clip is only its name,
/// so the player keeps the names of what it plays.
/// </summary>
public class MediaPlayer : MonoBehaviour {

	public static MediaPlayer Instance;

	public AudioSource musicPlayer;
	public string music;		//background music playing
	public string sound;		//last short sound
	public string longSound;	//last long sound (laser, homing, cluster shells)

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if(Instance == this) Instance = null;
	}

	public static void PlayBGM(string n)
	{
		if(Instance == null) return;
		Instance.music = n;
	}

	public static void PlaySound(string n)
	{
		if(Instance == null) return;
		Instance.sound = n;
	}

	public static void PlayLongSound(string n)
	{
		if(Instance == null) return;
		Instance.longSound = n;
	}
}
