/*
 * Shows a "You got N" notice in the MenuEarned phase. OK closes it only in that phase, and the
 * window never changes the coin balance itself.
 */
using UnityEngine;

public class MenuBuyCoins : MenuWindow
{
    public int countcoins;

    void Start()
    {
        OpenWindowAnim(Phases.MenuEarned);
        Base.getChildObjectByName(gameObject, "text_earned").GetComponent<TextMesh>().text = "You got " + countcoins.ToString();
        Button(Base.getChildObjectByName(gameObject, "b_ok"), delegate ()
        {
            if(Base.GamePhase == Phases.MenuEarned)
            {
                CloseWindowAnim();
            }
            
        }, true, true);
    }

    /// <summary>
    /// Both setters rewrite the label at once, so the shown amount follows countcoins after either
    /// call.
    /// </summary>
    public void ResetCoins()
    {
        countcoins = 0;
        Base.getChildObjectByName(gameObject, "text_earned").GetComponent<TextMesh>().text = "You got " + countcoins.ToString();
    }

    public void SetCoins(int count)
    {
        countcoins = count;
        Base.getChildObjectByName(gameObject, "text_earned").GetComponent<TextMesh>().text = "You got " + countcoins.ToString();
    }
}
