/*
 * Passes each of its three calls straight to the same-named method on Base.hudMoves().
 */
using UnityEngine;

public class CharacterDragon : MonoBehaviour
{
    public void DragonHit()
    {
		Base.hudMoves().DragonHit();
	}
    public void DragonHitEnd()
    {
		Base.hudMoves().DragonHitEnd();
    }
    public void DragonSurpriseEnd()
    {
		Base.hudMoves().DragonSurpriseEnd();
    }
}
