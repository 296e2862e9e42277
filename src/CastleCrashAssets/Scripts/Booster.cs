using UnityEngine;

public class Booster : MonoBehaviour
{
    public int numbooster;
    public int countBooster;
    public string dateBooster;

    public void UseBooster()
    {
    }

    public void ActivateBooster()
    {
    }
}
