/*
 * Keeps the first instance in Instance and across scene loads; later instances are not assigned.
 */
using UnityEngine;

public class JALRITIA_GameManager : MonoBehaviour
{
    public static JALRITIA_GameManager Instance = null;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
