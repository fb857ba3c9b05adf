/*
 * Shakes the camera by tweening its rect horizontally between -x and +x, where x is the given
 * amount divided by 30. Update counts down duration × times in real time, then zeroes the tween
 * and disables it. The default call uses 0.7/30 for x and six 0.07-second steps, which lasts 0.42
 * seconds.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour {

    public int times = 0;
    public float duration = 0;

    public TweenCameraRect tp;

    private float animateTime;
    private bool playing;

    public void Shake() {
        Shake(0.7f, 6, 0.07f);
    }
	
    public void Shake(float x, int times, float duration) {
        x /= 30;
        tp.to = new Vector2(x, 0);
        tp.from = new Vector2(-x, 0);
        this.times = times;
        this.duration = duration;
        tp.duration = duration;
        tp.ResetToBeginning();
        tp.PlayForward();
        animateTime = duration * times;
        playing = true;
    }

    void Update() {
        if (playing)
        {
            if (animateTime > 0)
            {
                // RealTime is unscaled, so the shake still ends while the game is paused.
                animateTime -= RealTime.deltaTime;
            }
            else {
                Stop();
                playing = false;
            }
           
        }
            

    }

    void Stop() {
        tp.value = Vector2.zero;
        tp.enabled = false;
    }
}
