/*
 * Tells the parent menu, by this button's name, that its click animation ended.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
    public GameObject parentMenu;

    void Start()
    {

    }

    void Update()
    {

    }

    void ClickAnimEnd()
    {
        parentMenu.SendMessage("OnClickedEnd",gameObject.name);
    }
}
