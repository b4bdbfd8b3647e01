using UnityEngine;

/// <summary>
/// Base class for states; subclasses override only the hooks they need.
/// </summary>
public class FSMBase
{
   public FSMBase()
    {
    }

    /// <summary>
    /// 进入状态函数
    /// </summary>
    public virtual void OnEnter()
    {
    }

    /// <summary>
    /// 状态停留函数
    /// </summary>
    public virtual void OnStay()
    {
    }

    /// <summary>
    /// 退出函数
    /// </summary>
    public virtual void OnExit()
    {
    }
}
