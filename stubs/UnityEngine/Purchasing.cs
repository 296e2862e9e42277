// Stand-in for Unity IAP (UnityEngine.Purchasing): there is no store here. Not Unity's API but one
// small service that the game's StoreController asks: every purchase answers unpaid (callback with
// false) unless a test has set `pays` to true for its own purchases.
using System;

namespace UnityEngine.Purchasing
{
    public static class PurchaseService
    {
        public static bool pays;

        public static void Purchase(string productId, Action<string, bool> callback)
            => callback?.Invoke(productId, pays);
    }
}
