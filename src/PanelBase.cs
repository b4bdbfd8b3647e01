/*
 * Base component for UI panels. It shows and hides a panel through its CanvasGroup for the enter,
 * pause, resume and exit steps, and forwards push and pop requests to UIManager. It also gives
 * subclasses helpers that wire buttons to a click sound, swap button sprites, format times and run
 * DOTween number, slider, scale and move animations.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelBase : MonoBehaviour
{
    protected CanvasGroup canvasGroup;
    public PanelBase()
    {
      
    }

    protected virtual void Start()
    {
        // Read in Start, so canvasGroup is null until Start has run, and also on objects without a
        // CanvasGroup; only OnEnter checks for that.
        canvasGroup = GetComponent<CanvasGroup>();
    }

	void Update () {
		
	}

    public virtual void OnEnter()
    {
        if (canvasGroup != null)
        {
            // Alpha alone would leave the panel clickable; interactable and blocksRaycasts decide
            // input, so all three are switched together.
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
    }

    public virtual void OnPause()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public virtual void OnResume()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public virtual void OnExit()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    protected void PopPanel()
    {
        UIManager.Instance.PopPanel();        
    }

    protected void PushPanel(string name)
    {
        UIManager.Instance.PushPanel(name);        
    }

    protected void PushPanel(PanelBase pb)
    {
        UIManager.Instance.PushPanel(pb);
    }

    protected void PushPanel(string name,bool overLay)
    {
        UIManager.Instance.PushPanel(name,overLay);
    }

    protected void AddVocalButtonListener(Button button, UnityEngine.Events.UnityAction action, string audioName = "Click")
    {
        // Each click plays the sound first, then runs the action, then adds to the global click
        // count.
        button.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlaySound(audioName, false);
            action();
            GlobalManager.Instance.AddClickCount();
        });
    }
    protected void AddVocalButtonListener(Button button, UnityEngine.Events.UnityAction<string> action, string args, string audioName)
    {
        button.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlaySound(audioName, false);
            action(args);
            GlobalManager.Instance.AddClickCount();
        });
    }
    protected void AddVocalButtonListener(Button button, UnityEngine.Events.UnityAction<int> action, int args, string audioName)
    {
        // Unlike the other two overloads, this one does not add to the global click count.
        button.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlaySound(audioName, false);
            action(args);
        });
    }

    protected void RemoveVocalButtonListener(Button button)
    {
        // Removes every listener on the button, including ones not added through these helpers.
        button.onClick.RemoveAllListeners();
    }

    protected void SetButtonSprite(Sprite normal,Sprite pressed,Button button)
    {
        // A fresh SpriteState leaves highlighted and other state sprites unset, replacing whatever
        // the button had before.
        SpriteState spriteState = new SpriteState();
        spriteState.pressedSprite = pressed;
        button.GetComponent<Image>().sprite = normal;
        button.spriteState = spriteState;
    }

    protected void SetButtonSprite(Sprite normal, Sprite pressed,Sprite disabled, Button button)
    {
        SpriteState spriteState = new SpriteState();
        spriteState.pressedSprite = pressed;
        spriteState.disabledSprite = disabled;
        button.GetComponent<Image>().sprite = normal;
        button.spriteState = spriteState;
    }

    protected void TextRolling(Text text,float startValue,float endValue,float duration)
    {       
        Sequence s = DOTween.Sequence();
        s.SetAutoKill(true);
        //动态
        s.Append(DOTween.To((value) =>
            {
                // Floored so the text shows whole numbers: 41.8 partway through the tween shows
                // "41".
                float num = Mathf.Floor(value);
                text.text = num + string.Empty;
            }
        , startValue, endValue, duration));       
    }

    protected void SliderRolling(Slider slider,float startValue,float endValue,float duration)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.SetAutoKill(true);
        if (endValue < startValue)
        {
            // When the target is lower, the bar is read as wrapping past full: it fills to 1, then
            // runs from 0 up to endValue over half the duration each.
            sequence.Append(DOTween.To((value)
                => { slider.value = value; }
                , startValue, 1, duration/2));
            // With start 0.8, end 0.3 and duration 2, the bar goes from 0.8 to 1 in one second,
            // then from 0 to 0.3 in the next.
            sequence.Append(DOTween.To((value)
                =>{slider.value = value;}
                ,0,endValue, duration/2));
        }
        else
        {
            sequence.Append(DOTween.To((value)
                => { slider.value = value; }
               , startValue, endValue, duration));
        }
    }


    protected List<Transform> GetChildrenTransform(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        // The true flag includes inactive children, and the filled list also contains parent
        // itself, which the loop below takes out.
        parent.GetComponentsInChildren<Transform>(true, children);
        //移除父类
        foreach (var tran in children)
        {
            if (tran.name == parent.name)
            {
                children.Remove(tran);
                // The break is needed because removing from a list while foreach keeps walking it
                // would throw; only the first transform named like the parent is removed.
                break;
            }
        }
        return children;
    }

    protected string TimeFormat(float time)
    {
        // Hours are left out of the output, e.g. 125 gives "02:05".
        int hour = (int)time/3600;
        // For 3725 seconds: hour 1, minute (3725 - 3600) / 60 = 2, second 5, giving "02:05".
        int minute = ((int)time-hour*3600)/60;
        int second = (int)time - hour * 3600-minute*60;
        return string.Format("{0:D2}:{1:D2}",minute,second);
    }

    #region 动画系列
    protected void ScaleIncrease(GameObject go,float scale,float duration)
    {
        RectTransform trans = go.GetComponent<RectTransform>();
        // Scale is uniform: scale 1.2 targets (1.2, 1.2, 1.2).
        trans.DOScale(Vector3.one * scale, duration);
    }
    protected void ScaleToOne(GameObject go, float duration)
    {
        RectTransform trans = go.GetComponent<RectTransform>();
        trans.DOScale(Vector3.one, duration);
    }

    protected void ScaleFlash(Transform trans, Vector3 scale, float duration_1, float duration_2)
    {
        Sequence s = DOTween.Sequence();
        s.SetAutoKill(true);
        s.Append(trans.DOScale(scale, duration_1));
        // Two steps in a row: scale to the target, then return to (1, 1, 1).
        s.Append(trans.DOScale(Vector3.one, duration_2));
    }

    protected void WidgetScaleAnimate(GameObject go, float scale, float duration, float delay)
    {
        RectTransform trans = go.GetComponent<RectTransform>();
        Tweener tweener = trans.DOScale(Vector3.one * scale, duration);
        // Kept alive and looped forever in Yoyo mode, so the widget pulses between its current
        // scale and the target until the tween is stopped elsewhere.
        tweener.SetAutoKill(false);
        tweener.SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        tweener.SetDelay(delay);
    }

    protected void WidgetMoveAround(GameObject go, float x, float y, float duration,float delay)
    {
        RectTransform trans = go.GetComponent<RectTransform>();
        Tweener tweener = null;
        // A zero on one axis moves along the other only and leaves the zero axis where it is; x 0,
        // y 20 tweens just local Y to 20.
        if (x == 0)
        {
            tweener = trans.DOLocalMoveY(y, duration);
        }
        else if (y == 0)
        {
            tweener = trans.DOLocalMoveX(x, duration);
        }
        else
        {
            tweener = trans.DOLocalMove(new Vector3(x, y, 0), duration);
        }
        
            // As in WidgetScaleAnimate, the endless Yoyo loop swings the widget back and forth
            // between its start position and the target.
            tweener.SetAutoKill(false);
            tweener.SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            tweener.SetDelay(delay);        
    }

    protected void WidgetLocalMoveYTo(Transform trans, float y, float duration)
    {
        trans.DOLocalMoveY(y, duration);
    }

    protected void WidgetLocalMoveXTo(Transform trans, float x, float duration)
    {
        trans.DOLocalMoveX(x, duration);
    }
    protected void WidgetLocalMoveXTo(GameObject go, float x, float duration)
    {
        RectTransform trans = go.GetComponent<RectTransform>();
        trans.DOLocalMoveX(x, duration).SetAutoKill(true);
    }
    protected void WidgetLocalMoveTo(GameObject go, float x, float y, float duration)
    {
        RectTransform trans = go.GetComponent<RectTransform>();
        trans.DOLocalMove(new Vector3(x, y, 0), duration).SetAutoKill(true);
    }
    #endregion
}
