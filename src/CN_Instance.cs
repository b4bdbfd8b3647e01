/*
 * Generic singleton base: the first instance to wake becomes Instance and, if isDontDestroy is
 * set, survives scene loads. Any later instance destroys its whole GameObject. Instance is null
 * until that first Awake.
 */
using UnityEngine;

//单例模式基类，T 必须为该单例的类名
public class CN_Instance<T> : MonoBehaviour where T : CN_Instance<T> {
    [Header("控制控件是否永久不删除")]
    public bool isDontDestroy;
    private static T _Instance;
    public static T Instance {
        get {
            return _Instance;
        }
    }

    private void Awake() {
        if(Instance == null) {
            _Instance = this.gameObject.GetComponent<T>();
            if(isDontDestroy){
                DontDestroyOnLoad(this.gameObject);
            }
        } else {
            Destroy(this.gameObject);
        }
    }
}
