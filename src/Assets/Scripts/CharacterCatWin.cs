using UnityEngine;

public class CharacterCatWin : MonoBehaviour {

	private void OnEnable()
	{
		// Обработка смены ориентации (полноэкранные сообщения)
		InterfaceController.OnRotateSecond += this.SetOrientScreen;  
	}
	
	private void OnDisable()
	{
		// Обработка смены ориентации (полноэкранные сообщения)
		InterfaceController.OnRotateSecond -= this.SetOrientScreen;  
	}
	
    void Start()
    {
        // Orientation is applied once here, before any rotation event.
        SetOrientScreen(); 
        // Invoke looks the method up by name, so renaming OpenLevelComplete silently breaks it.
        Invoke("OpenLevelComplete", 2.2f);
    }
	
	//BEGIN:Обработка смены ориентации (полноэкранные сообщения)
	private void SetOrientScreen() {
		Base.SetMenuOrientScreen( gameObject );  // gameObject = сообщение об окончании времени / веселый котик 
	}
	//END:Обработка смены ориентации (полноэкранные сообщения)

    void OpenLevelComplete()
    {
		Base.sendMessageToObject( "InterfaceController", "OpenComplete");  // Сообщение активирует окно поздравления 
		// Destroying also runs OnDisable, which unsubscribes the rotation handler.
		Destroy( gameObject);   // К тому времени, как откроется окно поздравлений, котик убьется...
	}
}
