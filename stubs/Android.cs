// Stand-in for the Android activity behind AndroidJavaClass and AndroidJavaObject. The ad service
// behind it is not rebuilt: each call only writes a log line naming the method asked for, and
// shows nothing and pays nothing.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("activity." + methodName + "()");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        /// <summary>
        /// Every static field asked for is the one stand-in activity.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject();
        }
    }
}
