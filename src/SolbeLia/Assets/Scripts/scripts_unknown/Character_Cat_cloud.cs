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
    }
    private bool CurStateCat(string state)
    {
        return false;
    }
    private void CreateCatCloud(GameObject catprefab)
    {
      
    }
    public void DeleteCat()
    {
       
    }
}
