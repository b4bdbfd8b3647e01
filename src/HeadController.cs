/*
 * Runs the header bar with a sound toggle, a store button, an exit button and a gold counter. On
 * each page switch it shows the sound button only on the main page and disables the store button
 * only on the store page. On gold updates it animates the gold text toward the stored amount.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeadController : PanelBase
{
    public Button sound;
    public Button store;
    public Button exit;
    public Text goldNum;

    public Sprite soundOnSp;
    public Sprite soundOffSp;
	// Use this for initialization
	void Start ()
    {
        //添加按钮监听
        AddVocalButtonListener(exit, OnClickExit, "Click");
        AddVocalButtonListener(sound, OnClickSound, "Click");

        goldNum.text = DataManager.Instance().GetStringGold();

        //添加监听事件
        MessageManager.Instance().AddEventListener(GameEvent.Switch_Page, OnSwitchPage);
        MessageManager.Instance().AddEventListener(GameEvent.Update_Gold, UpdateGold);
    }

    void OnDestroy()
    {
        MessageManager.Instance().RemoveEventListener(GameEvent.Switch_Page, OnSwitchPage);
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_Gold, UpdateGold);
    }

	// Update is called once per frame
	void Update ()
    {

	}

    //切换页面
    private void OnSwitchPage(EventData eventData)
    {
        switch ((Page)eventData.Args1)
        {
            case Page.Main:
                sound.gameObject.SetActive(true);
                store.interactable = true;
                break;
            case Page.Equipment:
                sound.gameObject.SetActive(false);
                store.interactable = true;
                break;
            case Page.Mode:
                sound.gameObject.SetActive(false);
                store.interactable = true;
                break;
            case Page.Store:
                sound.gameObject.SetActive(false);
                store.interactable = false;
                break;
            case Page.Info:
                sound.gameObject.SetActive(false);
                store.interactable = true;
                break;
            case Page.Rank:
                sound.gameObject.SetActive(false);
                store.interactable = true;
                break;
        }
        // The exit listener is removed and re-added on each switch so it stays bound only once.
        // The parent is then moved last among its siblings so it draws above the newly shown page.
        RemoveVocalButtonListener(exit);
        AddVocalButtonListener(exit, OnClickExit, "Click");
        transform.parent.SetAsLastSibling();
    }

    //点击音乐开关
    private void OnClickSound()
    {
        // SoundManager receives both sprite updates as callbacks and runs the one that matches the
        // new sound state.
        SoundManager.Instance.SetSoundState(() => { sound.GetComponent<Image>().sprite = soundOnSp; }, () => { sound.GetComponent<Image>().sprite = soundOffSp; });
    }

    //点击退出按钮
    private void OnClickExit()
    {
        // With a single panel left, the exit call goes to the native platform; otherwise the top
        // panel is popped.
        if (UIManager.Instance.IsOnlyPanel())
        {
            LorbetraPay.Instance.u3dToJava_exit();
        }
        else
        {
            PopPanel();
        }
    }

    //更新金币UI
    private void UpdateGold(EventData eventData)
    {
        // Rolls the text from the number currently shown to the stored gold over one second, so
        // goldNum must always hold a parseable number.
        TextRolling(goldNum, float.Parse(goldNum.text), float.Parse(DataManager.Instance().GetStringGold()), 1);
    }
}
