using UnityEngine;

public class StoreController : MonoBehaviour
{
    public void purchaseProduct(string productId)
    {
    }
}
