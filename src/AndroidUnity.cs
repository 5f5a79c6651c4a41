/*
 * Connects the game to the Android activity. A single persistent instance uses JNI to fetch the
 * current activity from UnityPlayer and caches it in a static field. Each ad method then calls a
 * named Java method on that activity. ShowVideoAd stores a callback, and VideoCallback later
 * invokes it.
 */
using UnityEngine;

public class AndroidUnity : MonoBehaviour
{
    public delegate void VideoCallBacks();

    public static AndroidUnity Instance;
    public static AndroidJavaObject s_jo;

    public VideoCallBacks VideoCall;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys later duplicates, so the activity
    /// lookup runs only once.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            AndroidSingle();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void AndroidSingle()
    {
        if (s_jo == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            s_jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (s_jo == null)
            {
                Debug.LogError("get static object fail***");
            }
            else
            {
                Debug.Log("jni init finish");
            }
        }
    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    public void ShowAd()
    {
        s_jo.Call("loadNative");
        Debug.Log("插屏广告");
    }

    /// <summary>
    /// 视频广告
    /// </summary>
    public void ShowVideoAd(VideoCallBacks cb)
    {
        // Replaces any earlier callback, so VideoCallback runs only the one passed most recently.
        VideoCall = cb;
        s_jo.Call("VideoAd");
        Debug.Log("奖励视频广告");
    }

    /// <summary>
    /// 显示BANNER广告
    /// </summary>
    public void ShowAdBanner()
    {
        s_jo.Call("TableScreenAdBanner");
        Debug.Log("AC传回值为开启BANNER...");
    }

    public void HideBanner()
    {
        s_jo.Call("HideBanner");
        Debug.Log("HideBanner...");
    }

    /// <summary>
    /// Prints before and after invoking the stored delegate, so the log shows whether the callback
    /// returned.
    /// </summary>
    public void VideoCallback()
    {
        print("1=======Unity  CallBack");
        VideoCall();
        print("2=======Unity  CallBack");
    }
}
