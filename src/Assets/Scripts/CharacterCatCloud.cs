/*
 * Shows one of three cat prefabs as a child of this object, chosen by the HUD's remaining move
 * count. More than 5 moves gives the sitting cat, 1 to 5 the stomping cat, and 0 or fewer the
 * jumping cat. CheckState replaces the child only when the current one's name lacks the wanted
 * state string, so repeated calls with the same count change nothing.
 */
using UnityEngine;

public class CharacterCatCloud : MonoBehaviour
{
    public GameObject cat_sit;
    public GameObject cat_stomp;
    public GameObject cat_jump;

    private GameObject cat_cur;

    private void Start()
    {
      
    }

    public void CheckState()
    {
        int moves = Base.hudMoves().GetCountMoves();
        if (moves > 5)
        {
            if (!CurStateCat("cat_sit")) CreateCatCloud(cat_sit);
        }
        else if (moves > 0)
        {
            if (!CurStateCat("cat_stomp")) CreateCatCloud(cat_stomp);
        }
        else if (!CurStateCat("cat_jump"))
        {
            CreateCatCloud(cat_jump);
        }
    }
    private bool CurStateCat(string state)
    {
        // Instantiate copies the prefab name into the clone's name, so the prefab's name must
        // contain the state string for this match to work.
        return cat_cur != null && cat_cur.name.Contains(state);
    }
    private void CreateCatCloud(GameObject catprefab)
    {
        DeleteCat();
        cat_cur = Instantiate(catprefab, this.gameObject.transform.position, Quaternion.identity);
        cat_cur.transform.parent = this.gameObject.transform;
    }
    public void DeleteCat()
    {
        if (cat_cur != null)
        {
            Destroy(cat_cur);
        }
    }
}
