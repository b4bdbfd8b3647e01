using UnityEngine;

//礼包基本类，所有代码都需要实现这个基本类
public abstract class JALRITIA_NoticeBasi : MonoBehaviour {
    //----成功回调函数
    public abstract void SuccessCallBack();

    //----失败回调函数
    public abstract void FailCallBack();
}
