/*
 * In-game pause panel: entering or returning to it pauses the FruitManager and forces an ad, and
 * closing it resumes play. Restart and exit both clear pools before changing scene. The stored
 * base speed and force are shown on sliders with text read-outs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseController : PanelBase {
    public Button restart;
    public Button resume;
    public Button exit;

    public Slider baseSpeed;
    public Slider force;

    public Text baseSpeedTxt;
    public Text forceTxt;

    EventData eventData;
    protected override void Start() {
        base.Start();
        AddVocalButtonListener(restart,OnClickRestart);
        AddVocalButtonListener(resume, OnClickResume);
        AddVocalButtonListener(exit,OnClickExit);
        // Slider values are set before the listeners are added, so these first values never reach
        // UpdateSpeedTxt or UpdateForceTxt. The texts are filled directly with unformatted
        // ToString.
        baseSpeed.value = DataManager.Instance().GetBaseSpeed();
        force.value = DataManager.Instance().GetForce();
        baseSpeedTxt.text = DataManager.Instance().GetBaseSpeed().ToString();
        forceTxt.text = DataManager.Instance().GetForce().ToString();

        baseSpeed.onValueChanged.AddListener(UpdateSpeedTxt);
        force.onValueChanged.AddListener(UpdateForceTxt);
        DataManager.Instance().ClearTempReward();
    }
    /// <summary>
    /// The speed text keeps one decimal, so 2.46 shows as 2.5; the force text keeps none, so 12.6
    /// shows as 13.
    /// </summary>
    private void UpdateSpeedTxt(float f) {
        baseSpeedTxt.text = string.Format("{0:f1}",f);

    }
    private void UpdateForceTxt(float f) {
        forceTxt.text = string.Format("{0:f0}", f);
    }
    private void Update() {
        
    }
    public void OnClickRestart(){
        eventData = new EventData(GameEvent.Clear_Pool, null);
        MessageManager.Instance().Dispatcher(eventData);
        GlobalManager.Instance.RestartScene();

    }
    public void OnClickResume(){
        PopPanel();
    }
    public void OnClickExit()
    {
        eventData = new EventData(GameEvent.Clear_Pool, null);
        MessageManager.Instance().Dispatcher(eventData);
        GlobalManager.Instance.LoadScene("Menu");

    }

    public override void OnEnter() {
        base.OnEnter();
        FruitManager.Instance.GamePause();
        LorbetraPay.Instance.ForceShowNoneRewardAd();
    }

    public override void OnResume() {
        base.OnResume();
        FruitManager.Instance.GamePause();
        LorbetraPay.Instance.ForceShowNoneRewardAd();

    }
    public override void OnExit() {
        base.OnExit();
        FruitManager.Instance.GameResume();
    }

}
