/*
 * Waits until the HUD move counter reports a positive count and remembers that count. It then
 * destroys its own game object on the first frame the counter differs from the remembered value.
 */
using UnityEngine;

public class FirstRound : MonoBehaviour
{

    private HudMoves _hudMoves;


    private int movesAtStart;
    private bool isMovesStarted;

    private HudMoves GetHudMoves()
    {
        if(_hudMoves==null)
        {
            _hudMoves = GameObject.Find("Hud_moves").GetComponent<HudMoves>();
        }
        return _hudMoves;
    }

    void Update()
    {
        if(!isMovesStarted)
        {
            movesAtStart = GetHudMoves().GetCountMoves();
            isMovesStarted = movesAtStart > 0;
        }
        if(movesAtStart != GetHudMoves().GetCountMoves())
        {
            Destroy(gameObject);
        }
    }
}
