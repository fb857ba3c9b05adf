// The start: registers the scenes' set-ups, loads "Update" (the resource pack; it goes on to "Load", then "Login") and runs the frame loop in real time.
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Application.LoadLevel("Update");
        // A frame every ~33 ms, so the network's answers arrive in time; after Application.Quit no frame runs and the loop ends.
        int frames;
        do
        {
            frames = Time.frameCount;
            FrameLoop.Run(1);
            Thread.Sleep(33);
        } while (Time.frameCount != frames);
    }
}
