/*
 * Opens in the AdsDoubleCoins phase and closes without animation when destroyed.
 */
using UnityEngine;

public class MenuDoubleReward : MenuWindow
{
    void Start()
    {
        OpenWindowAnim(Phases.AdsDoubleCoins);
    }

    public override void OnDestroy()
    {
        CloseWindow();
    }
}
