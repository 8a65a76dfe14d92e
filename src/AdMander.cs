/*
 * Keeps the last awakened instance in a static field; GameEnd calls GameEnd on Unity's current
 * Android activity through the Java bridge and disposes both handles.
 */
using UnityEngine;

public class AdMander : MonoBehaviour
{
    public static AdMander Instance;

    void Awake()
    {
        Instance = this;
    }

    // Asks the activity for its game-end ad.
    public void GameEnd()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("GameEnd");
            }
        }
    }
}
