/*
 * Plays a particle system, either looping until Stop or for a fixed real-time duration. It keeps
 * the system simulating while Time.timeScale is 0, and Start begins looping play when autoPlay is
 * set.
 */
using UnityEngine;

public class UIPlayParticle : MonoBehaviour {

    public ParticleSystem ps;

    float remainTime;

    bool loop;

    public bool autoPlay = true;

	// Use this for initialization
	void Start () {
        if(autoPlay)
            Play();
	}

    public void Play(float duration) { 
      Stop();
      ps.Play();

      loop = false;

      remainTime = duration;
    }

    public void Play() {
        loop = true;
        ps.Play();
    }

    void Update() {
        // The countdown uses unscaled time. Once it runs out in timed mode, Stop is called again
        // on each frame.
        if (remainTime > 0)
        {
            remainTime -= RealTime.deltaTime;
        }
        else if(!loop){
            Stop();
            remainTime = 0;
        }

        //hack for 2D particlesystem in Unity bugs
        if (Time.timeScale == 0)
        {
            // When paused, the system is advanced manually by the real frame time.
            ps.Simulate(RealTime.deltaTime);
        }
    }

    public void Stop() {
        ps.Stop();
    }
	
}
