/*
 * Keeps one game-wide manager alive across scenes. It holds the game mode, loads scenes, plays
 * sounds for gold, game-end and level-up events, and counts finished games and clicks to decide
 * when ads are shown. Awake keeps the first instance. Start registers three sound listeners, and
 * OnDestroy removes the same three.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalManager : MonoBehaviour
{
    public static GlobalManager Instance;
    private string nextScene;
    public GameMode gameMode;
    private int gameCount;
    public AsyncOperation aync { get; set; }
    public int clickCount { get; set; }
    public bool doubleGoldClick { get; set; }

    private void Awake()
    {
        // Only the first instance persists across scenes; later copies are destroyed (with their
        // SoundManager) and still reset the time scale.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
        Time.timeScale = 1;
        doubleGoldClick = true;
    }

    private void Start()
    {
        // Each registration here has a matching removal in OnDestroy.
        MessageManager.Instance().AddEventListener(GameEvent.Update_Gold, PlayGetGoldSound);
        MessageManager.Instance().AddEventListener(GameEvent.Game_End, PlayGameEndSound);
        MessageManager.Instance().AddEventListener(GameEvent.Sound_NewLevel, PlayLevelUpSound);
    }

    private void OnDestroy()
    {
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_Gold, PlayGetGoldSound);
        MessageManager.Instance().RemoveEventListener(GameEvent.Game_End, PlayGameEndSound);
        MessageManager.Instance().RemoveEventListener(GameEvent.Sound_NewLevel, PlayLevelUpSound);
    }

    private void Update()
    {
    }

    /// <summary>
    /// 调用携程异步加载场景
    /// </summary>
    /// <param name="sceneName">场景名</param>
    public void LoadScene(string sceneName)
    {
        // Stored so that RestartScene later reloads the last scene requested here.
        nextScene = sceneName;
        SoundManager.Instance.ResetAudioSources();
        // The coroutine is started by its name, so the method must stay named Load.
        StartCoroutine("Load");
    }

    /// <summary>
    /// 异步加载场景
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator Load()
    {
        // The operation is exposed through aync so that other code can follow its progress.
        aync = SceneManager.LoadSceneAsync(nextScene);
        yield return aync;
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void RestartScene()
    {
        SoundManager.Instance.ResetAudioSources();
        Time.timeScale = 1;
        // Reloads, synchronously, the scene last passed to LoadScene.
        SceneManager.LoadScene(nextScene);
    }

    public void PlayGetGoldSound(EventData eventData)
    {
        // Args1 must box an int. Zero or more counts as a gold gain, and a negative amount counts
        // as a purchase.
        if ((int)eventData.Args1 >= 0)
        {
            SoundManager.Instance.PlaySound("GetGold");
        }
        else
        {
            SoundManager.Instance.PlaySound("Buy");
        }
    }

    public void PlayGameEndSound(EventData eventData)
    {
        // Args1 must box a bool; true plays the win sound.
        if ((bool)eventData.Args1)
        {
            SoundManager.Instance.PlaySound("Win");
        }
        else
        {
            SoundManager.Instance.PlaySound("Fail");
        }
    }

    public void PlayLevelUpSound(EventData eventData)
    {
        SoundManager.Instance.PlaySound("LevelUp");
    }

    public bool GameEnd()
    {
        // Returns true on every second call: calls 1, 2, 3 and 4 return false, true, false, true.
        gameCount++;
        return gameCount % 2 == 0;
    }

    public void AddClickCount()
    {
        // Clicks are counted only while doubleGoldClick is false, and Awake sets it to true.
        if (!doubleGoldClick)
        {
            clickCount++;
            Debug.Log("click" + clickCount);
            // With the ad setting "1", an ad shows on every second counted click; with "2", it
            // shows on every counted click.
            if (LorbetraPay.Instance.isShowAD == "1" && clickCount % 2 == 0)
            {
                Debug.Log("!!!!!!!!!!!!!!!!!");
                LorbetraPay.Instance.ForceShowNoneRewardAd();
            }else if(LorbetraPay.Instance.isShowAD == "2")
            {
                Debug.Log("!!!!!!!!!!!!!!!!!");
                LorbetraPay.Instance.ForceShowNoneRewardAd();
            }
        }
    }
}
