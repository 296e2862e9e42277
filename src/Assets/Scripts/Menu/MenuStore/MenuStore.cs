/*
 * Coin store window. Start opens it, hides the video-for-gold button, and wires a close button and
 * four buy buttons. Each buy button closes the window first, then asks StoreController to buy its
 * product, coins1 to coins4.
 */
using UnityEngine;


public class MenuStore : MenuWindow {

    void Start() 
    {
        OpenWindowAnim(Phases.Store, SubPhases.None);

        Base.getChildObjectByName(gameObject, "b_buygoldVideo").SetActive(false);

        // This Button overload takes the child's name instead of a GameObject.
        Button("b_close", () =>
        {
            CloseWindowAnim();
        }, false, false);

        Button("b_buy1", () => 
        {
            CloseWindowAnim(() =>
            {
                Base.sendMessageToObject("StoreController", "purchaseProduct", "coins1");
            }, true);            
        }, true, true);

        Button("b_buy2", () => 
        {
            CloseWindowAnim(() =>
            {
                Base.sendMessageToObject("StoreController", "purchaseProduct", "coins2");
            }, true);        
        }, true, true);

        Button("b_buy3", () => 
        {
            CloseWindowAnim(() =>
            {
                Base.sendMessageToObject("StoreController", "purchaseProduct", "coins3");
            }, true);            
        }, true, true);

        Button("b_buy4", () => 
        {
            CloseWindowAnim(() =>
            {
                Base.sendMessageToObject("StoreController", "purchaseProduct", "coins4");
                
            }, true);
        }, true, true);
    }
}
