/*
 * Map marker for a chest. It swaps to the open sprite and stops its animator.
 */
using UnityEngine;

public class MapChest : MonoBehaviour {

    Chest chest;
	void Start () 
	{
		chest = Base.gameController().GetChest(gameObject);
	}

	public void SetChestOpen()
    {
    	Base.getChildObjectByName(gameObject, "sprite").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_animations", "chest_open");
    	Base.getChildObjectByName(gameObject, "sprite").GetComponent<Animator>().enabled = false;
    }

    public void CheckStateChest()
    {
        if(chest == null) chest = Base.gameController().GetChest(gameObject);
		
        // && binds tighter than ||, so a positive score on the round before startRound opens the
        // chest in any phase.
        if(Base.GamePhase != Phases.OpenNewLevel && chest.startRound == Base.curRound || DataController.instance.ScoresController.GetScore(chest.startRound - 1) > 0)
        {
            SetChestOpen();
        }
	}
}
