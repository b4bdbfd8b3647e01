/*
 * Static entry point for UI pop-ups. Each call first looks for the highest-sorted enabled canvas
 * and goes on only if the scene has any canvas at all. It then forwards the call to the notice or
 * pop-up manager singletons.
 */
using UnityEngine;

//公用的管理器，基本上都需要用到这个命名空间
public static class CN_Manager {

    private static Canvas MainCanvas;
    private static string TAG = "CN_Manager: ";

    //获取最高的Canvas
    private static bool GetMainCanvas() {
        Canvas[] canvas = Object.FindObjectsOfType<Canvas>();
        if(canvas.Length == 0) {
            Debug.LogWarning(TAG + " There is no canvas in the scene, please add the canvas");
            return false;
        }

        MainCanvas = canvas[0];
        foreach(var item in canvas) {
            // canvas[0] is the starting pick even if it is disabled; an enabled canvas replaces it
            // only with a strictly higher sortingOrder, so on a tie the earlier canvas is kept.
            if(item.enabled && item.sortingOrder > MainCanvas.sortingOrder) {
                MainCanvas = item;
            }
        }
        Debug.Log(TAG + " MainCanvas name is " + MainCanvas.name
            + " And sortingOrder = " + MainCanvas.sortingOrder);

        return true;
    }

    //显示礼包
    public static bool ShowNotice(int type = -1) {
        // isShowNotice starts as "0", so notices stay blocked until the Java side stores another
        // value, unless no LorbetraPay exists.
        if(LorbetraPay.Instance != null && LorbetraPay.Instance.isShowNotice == "0") {
            Debug.Log("礼包参数为 0，不显示礼包");
            return false;
        }
        if(GetMainCanvas() && CN_NoticeManager.Instance.isCanShow) {
            return CN_NoticeManager.Instance.ShowNotice(type);
        }
        return false;
    }

    //显示文字弹窗
    public static void ShowPop(string str) {
        if(GetMainCanvas()) {
            CN_PopManager.Instance.ShowPop(str, MainCanvas);
        }
    }

    //初始化
    public static void InitManager() {
        CN_NoticeManager.Instance.Init();
        CN_PopManager.Instance.Init();
    }
}
