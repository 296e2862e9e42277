/*
 * Rate-us window whose close and rate buttons both just play the close animation.
 */
using UnityEngine;


public class MenuRateUs : MenuWindow {

    void Start() 
    {
        OpenWindowAnim(Phases.MenuRateus, SubPhases.None);

        Button(Base.getChildObjectByName(gameObject,"b_close" ), () =>
        {
            CloseWindowAnim();
        }, false, false);

        Button(Base.getChildObjectByName(gameObject,"b_rateus"), () =>
        {
            CloseWindowAnim();
        }, false, false);
    }
}
