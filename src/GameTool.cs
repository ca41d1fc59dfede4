/*
 * Keeps the first instance alive across scene loads as Instance and destroys any later duplicate
 * object.
 */
using UnityEngine;

public class GameTool : MonoBehaviour
{
    public static GameTool Instance;
    public static bool IsReplay;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
}
