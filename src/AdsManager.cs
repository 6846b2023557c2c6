/*
 * On start, keeps its GameObject alive across later scene loads and passes the current Android
 * activity to a plugin class's static init.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pluginClass = new AndroidJavaClass("ru.system7a.sdk.MobileAdsSdk");
        pluginClass.CallStatic("init", jo);
    }
 

}
