/*
 * Setting State to 1 starts the exit animation; CloudOutEnd destroys the object.
 */
using UnityEngine;

public class MapCloud : MonoBehaviour {

    public void CloudOut()
    {
        gameObject.GetComponent<Animator>().SetInteger("State", 1);
    }

    void CloudOutEnd()
    {
        Destroy(gameObject);
    }

}
