/*
 * Lazily built singleton that loads prefabs from Resources and keeps instantiated copies for other
 * code to reuse or clone. The constructor builds fixed sets of templates up front. The Get methods
 * add skins, weapons and the bot on first request, caching them. Copies made through
 * InstantiatePrefab are parked at referenceSpace, (150,150,150). A Clear_Pool event drops the
 * singleton, so the next Instance call rebuilds every template and registers the listener again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferencePool {
    private static ReferencePool instance;

    public GameObject spark { get; set; }
    public GameObject capacityText { get; set; }
    public GameObject damage { get; set; }     
    public GameObject bot { get; set; }       
    public GameObject regeneration { get; set; }
    public List<GameObject> itemEffects { get; set; }
    public List<GameObject> barrier { get; set; }
    public List<GameObject> items { get; set; }
    public Dictionary<int, GameObject> allSkins { get; set; }
    public List<Sprite> circles { get; set; }
    public GameObject pointer { get; set; }
    public GameObject killTip { get; set; }
    public List<Material> allMaterials { get; set; }

    
    private Dictionary<int, GameObject> allWeapons;

    // 只会存储WeaponBase
    private WeaponBase[] allFloorWeeapsons;
    
    private static EventListenerDelegate dy;
    private Vector3 referenceSpace = new Vector3(150, 150, 150);

    public ReferencePool() {
        allWeapons = new Dictionary<int, GameObject>();
        allSkins = new Dictionary<int, GameObject>();

        // Building the pool requires a scene object tagged Weapons.
        allFloorWeeapsons = GameObject.FindGameObjectWithTag("Weapons").GetComponentsInChildren<WeaponBase>();

        spark = InstantiatePrefab("Prefabs/Spark");
        capacityText = InstantiatePrefab("Prefabs/UI/CapacityText");
        // Each count fixes the suffixes that get loaded: 6 loads Effect_0 through Effect_5.
        // GetItemEffect relies on those indices.
        itemEffects = InstantiatePrefabs("Prefabs/Effect/Effect_", 6);
        barrier = InstantiatePrefabs("Prefabs/Barrier/Barrier_", 3);
        items = InstantiatePrefabs("Prefabs/Items/Item_", 5);
        circles = GetSpritesByPath("Sprites/HQQSGoutput/play/Circle_", 8);

        pointer = InstantiatePrefab("Prefabs/UI/Pointer");
        killTip = InstantiatePrefab("Prefabs/UI/KillTip");
    }

    public static ReferencePool Instance() {
        if (instance == null)
        {
            instance = new ReferencePool();
            MessageManager.Instance().AddEventListener(GameEvent.Clear_Pool, FreePool);
        }
        return instance;
    }

    /// <summary>
    /// Only the static reference is cleared. Objects already instantiated stay in the scene.
    /// </summary>
    public static void Free() {
        instance = null;
    }

    private static void FreePool(EventData eventData)
    {        
        Free();
    }

    public GameObject GetSkin(int index)
    {        
        if (!allSkins.ContainsKey(index))
        {
            // Skin paths use the raw index, such as Fruit_3, while weapon paths are zero-padded.
            GameObject obj = InstantiatePrefab("Prefabs/Fruits/Fruit_" + index);
            allSkins.Add(index, obj);
        }
        return allSkins[index];
    }      

    public void SetWeapon(int index) {                
        if (!allWeapons.ContainsKey(index))
        {
            string weaponStr = "Prefabs/Weapon/Weapon" + NumberToIndex(index);
            UnityEngine.Object temp = Resources.Load(weaponStr);
            GameObject weapon = Object.Instantiate(temp) as GameObject;
            weapon.transform.position = referenceSpace;
            allWeapons.Add(index, weapon);
        }
    }

    /// <summary>
    /// This loads the same way as the single-index overload, but the copies keep the prefab's own
    /// position instead of referenceSpace. Cached indices are skipped.
    /// </summary>
    public void SetWeapon(List<int> weaponList) {
        for (int i = 0; i < weaponList.Count; i++)
        {
            if (!allWeapons.ContainsKey(weaponList[i]))
            {
                string weaponStr = "Prefabs/Weapon/Weapon" + NumberToIndex(weaponList[i]);
                UnityEngine.Object temp = Resources.Load(weaponStr);
                GameObject weapon = Object.Instantiate(temp) as GameObject;                
                allWeapons.Add(weaponList[i], weapon);
            }
        }
    }

    public Material GetRandomMaterial()
    {        
        // The integer overload of Random.Range excludes 4, so the result is Floor_0 to Floor_3.
        // The material is loaded on every call and is not cached.
        int random = Random.Range(0, 4);
        
        Material mat = Resources.Load("Prefabs/Material/Floor_" + random) as Material;

        return mat;
    }

    public GameObject GetBot()
    {
        if (bot == null)
        {
            bot = InstantiatePrefab("Prefabs/Player/Bot");
        }
        return bot;
    }

    public GameObject GetWeapon(int index) {
        if (!allWeapons.ContainsKey(index))
        {
            string weaponStr = "Prefabs/Weapon/Weapon" + NumberToIndex(index);
            UnityEngine.Object temp = Resources.Load(weaponStr);

            GameObject weapon = Object.Instantiate(temp) as GameObject;            
            weapon.transform.position = referenceSpace;
            allWeapons.Add(index, weapon);
        }             
        return allWeapons[index];
    }

    #region 工具函数
    public string NumberToIndex(int num) {
        // Pads to at least three digits: 7 gives 007, 42 gives 042, and 1234 stays 1234.
        return string.Format("{0:D3}", num);
    }

    public GameObject InstantiatePrefab(string path) {
        UnityEngine.Object obj = Resources.Load(path);
        GameObject go = Object.Instantiate(obj) as GameObject;
        go.transform.position = referenceSpace;
        return go;
    }

    public List<GameObject> InstantiatePrefabs(string path, int num) {
        List<GameObject> listGO = new List<GameObject>();
        for (int i = 0; i < num; i++)
        {
            listGO.Add(InstantiatePrefab(path + i));
        }
        return listGO;
    }

    public List<Sprite> GetSpritesByPath(string path, int num) {
        List<Sprite> temp = new List<Sprite>();
        for (int i = 0; i < num; i++)
        {
            Texture2D texture = Resources.Load(path + i) as Texture2D;
            // Each texture becomes a sprite that covers the whole image and has a centred pivot.
            Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            temp.Add(sp);
        }
        return temp;
    }
    
    /// <summary>
    /// The enum's numeric value is used as the list index, so it must fall in the range 0 to 5.
    /// </summary>
    public GameObject GetItemEffect(Item.ItemType type) {
        return itemEffects[(int)type];
    }
    #endregion
}
