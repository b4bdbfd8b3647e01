// Stand-in for the Android side of the publisher's SDK: the Java class
// com.unity3d.player.UnityPlayer and its currentActivity, which LorbetraPay calls through
// AndroidJavaClass/AndroidJavaObject. There is no ad network or payment here: ads are printed,
// rewarded ads always play, purchases are always refused, and the review-build flag stays "0".
using System;
using UnityEngine;

namespace AndroidSdk
{
    /// <summary>The Java class com.unity3d.player.UnityPlayer; its static currentActivity is read by reflection.</summary>
    public class UnityPlayer
    {
        public const string JavaClassName = "com.unity3d.player.UnityPlayer";

        /// <summary>Registers this stand-in with the engine's Android bridge.</summary>
        public static void Install()
        {
            AndroidJavaObject.Register(JavaClassName, new UnityPlayer());
        }

        public object currentActivity = new Activity();
    }

    /// <summary>The game's Android activity: the u3dToJava_* methods LorbetraPay calls. It answers at once.</summary>
    public class Activity
    {
        /// <summary>The game object that receives the answers.</summary>
        public const string Receiver = "LorbetraPay";

        private bool adsRemoved;

        public void u3dToJava_initQuest()
        {
            UnitySendMessage(Receiver, "javaToU3d_isShenHeBao", "0");
            UnitySendMessage(Receiver, "javaToU3d_isHeiBao", "0");
            UnitySendMessage(Receiver, "javaToU3d_isShowAD", "1");
            UnitySendMessage(Receiver, "javaToU3d_isShowNotice", "1");
            UnitySendMessage(Receiver, "javaToU3d_isShowShop", "1");
            UnitySendMessage(Receiver, "javaToU3d_isShowLog", "1");
            UnitySendMessage(Receiver, "javaToU3d_InitEnd", "");
        }

        public void u3dToJava_msg(string id)
        {
            switch (id)
            {
                case "100":
                    Host.Print(adsRemoved ? "[SDK] ads removed, no interstitial" : "[SDK] interstitial ad shown");
                    break;
                case "150":
                case "151":
                case "152":
                case "153":
                    Host.Print("[SDK] rewarded ad " + id + " played");
                    UnitySendMessage(Receiver, "javaToU3d_back", "success");
                    break;
                default:
                    Host.Print("[SDK] purchase " + id + " refused: no payment here");
                    UnitySendMessage(Receiver, "javaToU3d_back", "Fail");
                    break;
            }
        }

        public void u3dToJava_removeAD()
        {
            adsRemoved = true;
            Host.Print("[SDK] ads removed");
        }

        public void u3dToJava_exit()
        {
            Host.Print("[SDK] exit");
            Application.Quit();
        }

        public void u3dToJava_showUrl(string id)
        {
            Host.Print("[SDK] show url " + id);
        }

        public void u3dToJava_clickUrl(string id)
        {
            Host.Print("[SDK] click url " + id);
        }

        /// <summary>Unity's UnitySendMessage from the Java side: GameObject.Find(objectName).SendMessage(method, message).</summary>
        public static void UnitySendMessage(string objectName, string method, string message)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Host.Print("[SDK] UnitySendMessage: no object " + objectName + " for " + method + "(" + message + ")");
                return;
            }
            go.SendMessage(method, message);
        }
    }
}
