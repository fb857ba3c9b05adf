/*
 * Checks engine behaviour the game depends on, driven by FrameLoop, which steps frames and
 * switches scenes from static state. Each test first calls FrameLoop.Reset, then builds objects,
 * runs a counted number of frames and asserts. A frame is 1/30 s at time scale 1, so 30 frames
 * make one game second.
 */
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state: test classes must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
    [Fact]
    public void SceneLoadingCountsUpThenLoadsTargetKeepingBilling()
    {
        FrameLoop.Reset();
        // Sets the private static firstLoad flag back to true, so this load runs as the game's
        // first one whatever earlier tests left in it.
        typeof(SceneLoading).GetField("firstLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
        SceneLoading loading = null;
        int logins = 0;
        FrameLoop.RegisterScene("Load", () =>
        {
            var go = new GameObject("Load");
            // The object stays inactive while its fields are filled, so the component's start-up
            // code sees the loadings array and billing template only once go.SetActive(true) runs.
            go.SetActive(false);
            loading = go.AddComponent<SceneLoading>();
            loading.loadings = new TweenScale[2];
            var holder = new GameObject("Templates");
            // The inactive parent keeps the billing template's own BillingResult from starting.
            holder.SetActive(false);
            loading.billingPrefabs = new GameObject("BillingTemplate");
            loading.billingPrefabs.transform.parent = holder.transform;
            loading.billingPrefabs.AddComponent<BillingResult>();
            Prefabs.FillReferences(go);
            go.SetActive(true);
        });
        FrameLoop.RegisterScene("Login", () => logins++);
        SceneLoading.TargetScene = "Login";
        Application.LoadLevel("Load");

        // After 31 frames the counter reads 30; the target scene loads on frame 151 (31 + 119 + 1)
        // and not before.
        FrameLoop.Run(31);
        Assert.Equal("Load", Application.loadedLevelName);
        Assert.Equal("30", loading.text.text);
        FrameLoop.Run(119);
        Assert.Equal("Load", Application.loadedLevelName);
        FrameLoop.Run(1);
        Assert.Equal("Login", Application.loadedLevelName);
        Assert.Equal(1, logins);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null on the
        // reference would not see; the other == null and != null checks rely on the same rule.
        Assert.True(loading == null);
        Assert.NotNull(GameObject.Find("Billing").GetComponent<BillingResult>());
    }

    [Fact]
    public void SpawnedCopyPlaysItsOwnParticlesAfterTheDelay()
    {
        FrameLoop.Reset();
        var template = new GameObject("FX");
        template.SetActive(false);
        var auto = template.AddComponent<AutoPlayParticles>();
        auto.ps = new GameObject("ps", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        auto.ps.transform.parent = template.transform;
        auto.delay = 0.5f;

        // Instantiate points the copy's ps field at the copy's own child, so the copy plays its
        // own particles and the template's stay stopped.
        var copy = (GameObject)Object.Instantiate(template);
        copy.SetActive(true);
        copy.SendMessage("OnSpawned");
        ParticleSystem ps = copy.GetComponent<AutoPlayParticles>().ps;
        Assert.Same(copy.transform.Find("ps").gameObject, ps.gameObject);
        // 0.5 s is 15 frames: still stopped after 15, playing after 17.
        FrameLoop.Run(15);
        Assert.False(ps.isPlaying);
        FrameLoop.Run(2);
        Assert.True(ps.isPlaying);
        Assert.False(auto.ps.isPlaying);
    }

    [Fact]
    public void SlowMotionEndsAfterItsScaledDuration()
    {
        FrameLoop.Reset();
        var tm = new GameObject("Time").AddComponent<TimeManager>();
        tm.SetScale(0.5f, 2f);
        FrameLoop.Run(59);
        Assert.Equal(0.5f, Time.timeScale);
        // At scale 0.5 each 1/30 s frame gives a scaled deltaTime of 1/60.
        Assert.Equal(1f / 60, Time.deltaTime, 5);
        // The 2 s duration is 60 frames: still 0.5 after 59, back to 1 by 61.
        FrameLoop.Run(2);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DelayedDestroyKeepsItsTimeLateInTheClockAndWhilePaused()
    {
        FrameLoop.Reset();
        FrameLoop.Run(30 * 1000);          // a session past 1,000 s of game time
        var later = new GameObject("later");
        Object.Destroy(later, 0.5f);
        // 1,000 s into the clock, the 0.5 s delay still lands between frames 14 and 16.
        FrameLoop.Run(14);
        Assert.True(later != null);
        FrameLoop.Run(2);
        Assert.True(later == null);
        for (int i = 0; i < 30; i++)       // at each point of a second's frames
        {
            Time.timeScale = 0;            // paused, as the result screen is
            var now = new GameObject("now");
            Object.Destroy(now);
            // While paused, a plain Destroy still takes effect on the next frame; each pass then
            // steps one unpaused frame, so the 30 passes start at each of a second's frame
            // positions.
            FrameLoop.Step();
            Assert.True(now == null);
            Time.timeScale = 1;
            FrameLoop.Step();
        }
    }

    [Fact]
    public void GateOpensWhenThePreviousGateHasStars()
    {
        FrameLoop.Reset();
        GateData first = GateData.GetData("1-1");
        first.starCount = 0;   // the table is static: earlier tests may have left stars
        Assert.False(GateData.HaveNext(1, 1));
        first.starCount = 1;
        Assert.True(GateData.HaveNext(1, 1));
        first.starCount = 0;
        Assert.True(GateData.HaveNext(1, 0));
        Assert.False(GateData.HaveNext(1, 20));
    }
}
