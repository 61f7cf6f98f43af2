// Stands in for Unity's engine Android Java bridge (AndroidJavaClass / AndroidJavaObject): a device
// that answers the calls DataManager makes to read the UI mode, as a phone (UI_MODE_TYPE_NORMAL)
// or, when Host.TVMode is set, as a TV (UI_MODE_TYPE_TELEVISION).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // android.content.res.Configuration constants.
        const int UI_MODE_TYPE_NORMAL = 1;
        const int UI_MODE_TYPE_TELEVISION = 4;

        readonly string className;
        readonly object value;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            // Unity builds a real Java object from these arguments; here only the class name and
            // the first argument are kept.
            value = args != null && args.Length > 0 ? args[0] : null;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case "android.app.Activity.getSystemService":
                    AndroidJavaObject service = args.Length > 0 ? args[0] as AndroidJavaObject : null;
                    if (service != null && "uimode".Equals(service.value))
                        return Answer<T>(new AndroidJavaObject("android.app.UiModeManager"));
                    return default(T);
                case "android.app.UiModeManager.getCurrentModeType":
                    return Answer<T>(Host.TVMode ? UI_MODE_TYPE_TELEVISION : UI_MODE_TYPE_NORMAL);
            }
            // Any other method throws here instead of being called on Java.
            throw new NotSupportedException("AndroidJavaObject " + className + "." + methodName + " is not answered by the device stand-in");
        }

        public T GetStatic<T>(string fieldName)
        {
            switch (className + "." + fieldName)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return Answer<T>(new AndroidJavaObject("android.app.Activity"));
                case "android.content.Context.UI_MODE_SERVICE":
                    return Answer<T>(new AndroidJavaObject("java.lang.String", "uimode"));
                case "android.content.res.Configuration.UI_MODE_TYPE_NORMAL":
                    return Answer<T>(UI_MODE_TYPE_NORMAL);
                case "android.content.res.Configuration.UI_MODE_TYPE_TELEVISION":
                    return Answer<T>(UI_MODE_TYPE_TELEVISION);
            }
            throw new NotSupportedException("AndroidJavaClass " + className + "." + fieldName + " is not answered by the device stand-in");
        }

        static T Answer<T>(object answer)
        {
            return (T)answer;
        }

        /// <summary>
        /// Releases nothing, unlike Unity, which frees the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
