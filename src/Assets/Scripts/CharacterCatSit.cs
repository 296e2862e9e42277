/*
 * When a touch on this object ends (EndedByCollider), plays the AudioSource on the scene object
 * "sound_catsit" if it exists, is not already playing, and the sound state setting is 1.
 */
using UnityEngine;

public class CharacterCatSit : MonoBehaviour
{
    private GameObject soundcat = null;
	private ButtonClass Buttons = new ButtonClass();

    private void Start()
    {
        soundcat = GameObject.Find("sound_catsit");
		Buttons.Button (this.gameObject, () => {
			if(soundcat!=null)
			{
				var source = soundcat.GetComponent<AudioSource>();
				if(source!=null && !soundcat.GetComponent<AudioSource>().isPlaying && DataController.instance.GetSoundState() == 1)
				{
					soundcat.GetComponent<AudioSource>().Play ();
				}
			}
		}, false, false, TouchButtonTrigger.EndedByCollider);
    }
}
