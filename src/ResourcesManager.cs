/*
 * Lazily created singleton holding a GameResources asset loaded from CustomConfigFile, under a
 * path built from the type's name. The three icon methods share one recipe. Each instantiates the
 * rank prefab and sets the badge from rank_Badge. Each then hides the star on the last badge or
 * otherwise picks stars[rankIndex % 3]. Finally it parents, centres and scales the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesManager {
    public static ResourcesManager instance;
    public GameResources gameResources { get; set; }
    public ResourcesManager() {
        gameResources = Resources.Load<GameResources>(string.Format("CustomConfigFile/{0}", typeof(GameResources)));
    }

    public static ResourcesManager Instance() {
        if (instance == null)
        {
            instance = new ResourcesManager();
        }
        return instance;
    }

    public Transform GetRankIcon(Transform parent, float scale) {
        int rankIndex = DataManager.Instance().GetPlayerRank();

        GameObject temp = Object.Instantiate(gameResources.rank);
        temp.GetComponent<Image>().sprite = gameResources.rank_Badge[rankIndex];        
        if (rankIndex == gameResources.rank_Badge.Length-1)
        {
            temp.transform.Find("star").gameObject.SetActive(false);
        }
        else
        {
            // Stars cycle in threes, so rank 4 uses stars[1] and rank 5 uses stars[2].
            temp.transform.Find("star").GetComponent<Image>().sprite = gameResources.stars[rankIndex % 3];
        }
        // Assigning parent keeps the world position, so localPosition is reset right after to
        // centre the icon.
        temp.transform.parent = parent;
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localScale = scale * Vector3.one;
        
        return temp.transform;
    }
    
    public Transform GetNextRankIcon(Transform parent, float scale)
    {
        // This clamps to the last rank: with 10 ranks, rank 9 would become 10 and is held at 9.
        int rankIndex = DataManager.Instance().GetPlayerRank()+1;
        if(rankIndex >= DataManager.Instance().GetRankCount())
        {
            rankIndex = DataManager.Instance().GetRankCount()-1;            
        }
        GameObject temp = Object.Instantiate(gameResources.rank);
        temp.GetComponent<Image>().sprite = gameResources.rank_Badge[rankIndex];
        if (rankIndex == gameResources.rank_Badge.Length - 1)
        {
            temp.transform.Find("star").gameObject.SetActive(false);
        }
        else
        {
            temp.transform.Find("star").GetComponent<Image>().sprite = gameResources.stars[rankIndex % 3];
        }
        temp.transform.parent = parent;
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localScale = scale * Vector3.one;

        return temp.transform;
    }

    /// <summary>
    /// The caller picks the rank, which must be a valid index into rank_Badge.
    /// </summary>
    public Transform GetRankIcon(int rankIndex, Transform parent, float scale)
    {        
        GameObject temp = Object.Instantiate(gameResources.rank);
        temp.GetComponent<Image>().sprite = gameResources.rank_Badge[rankIndex];        
        if (rankIndex == gameResources.rank_Badge.Length - 1)
        {
            temp.transform.Find("star").gameObject.SetActive(false);
        }
        else
        {
            temp.transform.Find("star").GetComponent<Image>().sprite = gameResources.stars[rankIndex % 3];
        }
        temp.transform.parent = parent;
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localScale = scale * Vector3.one;

        return temp.transform;
    }
}
