/*
 * Keeps one instance across scene loads, holding the sync flag and the moves left from a round;
 * any later copy destroys itself.
 */
using UnityEngine;

public class ScenesCommutator : MonoBehaviour
{
    public static ScenesCommutator instance = null;

    public bool IsGameSync = false;
    public int howManyMovesLeftFromRound = 0;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
}
