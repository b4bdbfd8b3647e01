/*
 * Shows a short-lived text popup: ShowPop clones the pfPop prefab under the given canvas, writes
 * the text into the first Text found in the clone, and starts a coroutine on this manager that
 * destroys the clone after ShowPopTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//文字弹窗管理器
public class CN_PopManager : CN_Instance<CN_PopManager> {
    private string TAG = "PopManager";

    [Header("以下控件不变")]
    public GameObject pfPop;
    [Header("弹窗显示时间/s")]
    public float ShowPopTime = 2;

    public void Init() {
        if (pfPop == null) {
            Debug.LogError(TAG + " 没有添加文字弹窗！");
        }
    }

    //显示文字弹窗
    //str：弹窗文字
    //canvas：显示弹窗的Canvas
    public void ShowPop(string str, Canvas canvas) {
        Debug.Log(TAG + " 显示文字弹窗 " + str);
        GameObject go = Instantiate(pfPop, canvas.transform);
        go.transform.GetComponentInChildren<Text>().text = str;
        StartCoroutine(ClosePop(go));
    }

    //弹窗关闭的协程
    private IEnumerator ClosePop(GameObject go) {
        yield return new WaitForSeconds(ShowPopTime);
        Destroy(go);
    }
}
