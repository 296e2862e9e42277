using UnityEngine;

public class BoosterLev : MonoBehaviour
{
    public int numbooster;

    public void ActivateBooster()
    {
    }
}
