/*
 * Popup that holds the game in the AdsDoubleCoins phase while it exists. Start saves the current
 * phase and sub-phase, and OnDestroy restores both, so closing it only requires destroying the
 * object. It re-orients on each OnRotateSecond event while enabled.
 */
using UnityEngine;

public class Menu_ad_not_Avalible : MonoBehaviour
{
    Phases prevPhase;
    SubPhases prevSubPhase;
    
    //--- MonoMethods ------------------------------------------------------------

    private void OnEnable()
    {
        InterfaceController.OnRotateSecond += SetOrientScreen;
    }

    private void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetOrientScreen;
    }
    
    private void SetOrientScreen()
    {
        Base.SetMenuOrientScreen(gameObject);
    }
        
    void Start()
    {
        prevPhase = Base.GamePhase;
        prevSubPhase = Base.SubGamePhase;

        Base.GamePhase = Phases.AdsDoubleCoins;
        SetOrientScreen();
    }

    void OnDestroy()
    {
        Base.GamePhase = prevPhase;
        Base.SubGamePhase = prevSubPhase;
    }
}
