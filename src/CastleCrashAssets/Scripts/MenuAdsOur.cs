/*
 * Shows an ad overlay as its own game phase. Start saves the active phase and switches to AdsOur.
 * Touching the banner or the close button, or pressing Escape, restores the saved phase and
 * destroys the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuAdsOur : MonoBehaviour
{
    public int id_game;
    private Phases prevPhase;

    private void OnEnable()
    {
        // While the overlay is enabled, each OnRotateSecond event lays it out again for the
        // current screen orientation.
        InterfaceController.OnRotateSecond += SetOrientScreen;
    }

    private void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetOrientScreen;
    }

    void SetOrientScreen()
    {
        Base.SetMenuOrientScreen(gameObject);
    }

    void Start()
    {
        prevPhase = Base.GamePhase;
        Base.GamePhase = Phases.AdsOur;
    }

    IEnumerator getads()
    {
        yield return null;
    }

    void Update()
    {
        if (BaseController.touchEventBeganByObject(gameObject, "banner"))
        {
            Base.GamePhase = prevPhase;
            Destroy(gameObject); 
        }

        if (BaseController.touchEventBeganByObject(gameObject, "b_close") || Input.GetKeyDown(KeyCode.Escape))
        {
            Base.GamePhase = prevPhase;
            Destroy(gameObject);
        }
    }
}
