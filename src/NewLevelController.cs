/*
 * Level-up popup: it flashes the new rank icon in Rank mode or the new level icon otherwise. It
 * plays a sound shortly after opening, and on a tap it closes and asks for the upgrade reward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewLevelController : PanelBase {
    public Image icon;
    public Button background;

    public Transform rankIcon;
    protected override void Start() {
        base.Start();
        if(GlobalManager.Instance.gameMode == GameMode.Rank) {
            icon.gameObject.SetActive(false);
            Transform trans = ResourcesManager.Instance().GetRankIcon(rankIcon, 0.6f);
            ScaleFlash(trans.transform, Vector3.one * 2.3f, 0.35f, 0.03f);
        } else {
            icon.sprite = ResourcesManager.Instance().gameResources.levelIcon[DataManager.Instance().GetPlayerLevel()];
            ScaleFlash(icon.transform, Vector3.one * 2.3f, 0.35f, 0.03f);
        }
        
       
        icon.SetNativeSize();
        // The panel is popped first, then Show_UpgradeReward is dispatched.
        background.onClick.AddListener(() => {
            PopPanel();
            MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_UpgradeReward, null));
        });

        // Invoke finds the method by name, so renaming PlayNewLevelSound silently stops the sound.
        Invoke("PlayNewLevelSound", 0.3f);
    }
    private void Update() {

    }

    public void PlayNewLevelSound() {
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Sound_NewLevel, null));
    }
}
