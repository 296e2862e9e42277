/*
 * Asks the player to confirm leaving. Closing keeps them where they are, while exiting costs one
 * energy, closes the window and loads the Menu scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuExit : MenuWindow
{
    Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    void Start()
    {
        OpenWindowAnim(Phases.None);
        Button(Base.getChildObjectByName(gameObject, "b_close"), delegate ()
        {
            CloseWindowAnim();
        }, false, false);
        Button(Base.getChildObjectByName(gameObject, "b_exit"), delegate ()
        {
            // Energy is taken at once, before the close animation finishes.
            DataController.instance.EnergyController.energy -= 1;
            CloseWindowAnim(() => {
                SceneManager.LoadScene("Menu");
            },true);
        },true,true);
    }
}
