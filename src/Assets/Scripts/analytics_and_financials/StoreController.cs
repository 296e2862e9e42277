/*
 * Sells coin packs: productIds and productCoins are parallel arrays, so "coins2" at index 1 gives
 * 300 coins.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class StoreController : MonoBehaviour
{
    // товары магазина и монеты в них
    public string[] productIds = { "coins1", "coins2", "coins3", "coins4" };
    public int[] productCoins = { 100, 300, 700, 1500 };

    public void purchaseProduct(string productId)
    {
        PurchaseService.Purchase(productId, (id, paid) =>
        {
            int num = System.Array.IndexOf(productIds, id);
            // An unpaid purchase or an id missing from productIds changes nothing.
            if (!paid || num < 0) return;
            DataController.instance.CoinsController.coins += productCoins[num];
            AnalyticsController.instance._goldPlayer.IsPlayerGold = true;
            // The confirmation menu is placed at the camera's height, at z -3.
            GameObject menu = Instantiate(Base.interfaceController().BuyCoinsMenu, new Vector3(0.0f, Camera.main.transform.position.y, -3.0f), Quaternion.identity);
            menu.GetComponent<MenuBuyCoins>().SetCoins(productCoins[num]);
        });
    }
}
