// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject as the payment SDK sees them: every order is answered unpaid.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // "orderOnce"/"ReOrder"(payCode): the SDK's answer "Result<payCode>"("fail") to the object named "Billing".
        // "ExitGame": the SDK closes the game.
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "ExitGame") Application.Quit();
            else if (methodName == "orderOnce" || methodName == "ReOrder")
            {
                GameObject billing = GameObject.Find("Billing");
                if (billing != null) billing.SendMessage("Result" + args[0], "fail");
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        // The only static src reads is UnityPlayer.currentActivity.
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
    }
}
