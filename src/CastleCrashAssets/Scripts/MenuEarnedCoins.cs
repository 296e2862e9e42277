/*
 * Shows a free-coins reward in the MenuEarned phase. Pressing OK in that phase adds countcoins to
 * the balance and closes the window.
 */
using UnityEngine;

public class MenuEarnedCoins : MenuWindow
{
    public int countcoins;

    void Start ()
    {
        OpenWindowAnim(Phases.MenuEarned);
        Base.getChildObjectByName(gameObject, "text_earned").GetComponent<TextMesh>().text = "you got free " + countcoins.ToString();
        Button(Base.getChildObjectByName(gameObject, "b_ok"), delegate ()
        {
            if (Base.GamePhase == Phases.MenuEarned)
            {
                // The amount is read when OK is pressed, so SetCoins or ResetCoins calls made
                // before then change what is added.
                DataController.instance.CoinsController.coins += countcoins;
                CloseWindowAnim();
            }
        },false,false);
    }

    public void ResetCoins()
    {
        countcoins = 0;
        Base.getChildObjectByName(gameObject, "text_earned").GetComponent<TextMesh>().text = "you got free " + countcoins.ToString();
    }

    public void SetCoins(int count)
    {
        countcoins = count;
        Base.getChildObjectByName(gameObject, "text_earned").GetComponent<TextMesh>().text = "you got free " + countcoins.ToString();
    }
}
