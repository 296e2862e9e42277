using UnityEngine;

public class Coins : MonoBehaviour
{
    public delegate void CoinsChanged();
    public event CoinsChanged OnCoinsChanged;

    [SerializeField] private int _coins;

    public int coins
    {
        get
        {
            return _coins;
        }
        set
        {
            _coins = value;
        }
    }
}
