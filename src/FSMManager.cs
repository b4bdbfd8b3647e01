/*
 * Holds a fixed-size array of states, filled in order by AddState, and switches between them.
 * ChangeState exits the current state before entering the new one, and stay forwards the repeated
 * per-frame call to whichever state is active.
 */
using UnityEngine;

public class FSMManager
{  
    private FSMBase[] allState;
    /// <summary>
    /// AddState fills slots 0 to length-1 in order.
    /// </summary>
    private int lastFilledIndex = -1;

    /// <summary>
    /// -1 means no state has been entered yet, so the first ChangeState skips OnExit and stay does
    /// nothing.
    /// </summary>
    private int stateIndex  = -1;
    public FSMManager(int stateCount)
    {
        Initial(stateCount);
    }
    
    /// <summary>
    /// 初始化状态
    /// </summary>
    /// <param name="stateCount">状态个数</param>
    public void Initial(int stateCount)
    {
        allState = new FSMBase[stateCount];
        
    }

    /// <summary>
    /// 添加初始化状态
    /// </summary>
    /// <param name="tmpBase">当前状态对象</param>
    public void AddState(FSMBase tmpBase)
    {
        // Once every slot is filled, further states are dropped silently; with stateCount 2, a
        // third call changes nothing.
        if (lastFilledIndex >= allState.Length-1)
        {
            return;
        }
        lastFilledIndex++;
        allState[lastFilledIndex] = tmpBase;
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    /// <param name="index">目标状态标记</param>
    public void ChangeState(int index)
    {
        // Asking for the active state again is ignored, so its OnExit and OnEnter do not fire; the
        // target slot must already hold a state.
        if (index > allState.Length-1 || index == stateIndex)
        {
            return;
        }
        if (stateIndex!=-1)
        {
            allState[stateIndex].OnExit();
        }
        stateIndex = index;
        allState[stateIndex].OnEnter();
        
    }

    public void stay()
    {
        if (stateIndex != -1)
        {
            allState[stateIndex].OnStay();
        }
    }
}
