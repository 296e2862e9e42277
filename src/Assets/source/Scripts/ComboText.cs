/*
 * Swaps the sprite of the "fantastic" child to the atlas_menu03 image that matches the combo word.
 */
using UnityEngine;

public class ComboText : MonoBehaviour {
	public void SetComboText(string combotext)
	{
		// Matching is exact and case-sensitive; any other text, including null, leaves the current
		// sprite as it is.
		if(combotext == "Great")
		{
			Base.getChildObjectByName(gameObject, "fantastic").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu03","great");
		}
		if(combotext == "Awesome")
		{
			Base.getChildObjectByName(gameObject, "fantastic").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu03","awesome");
		}
	}
}
