/*
 * Positions and scales the loading screen's HUD for the current orientation, shows the matching
 * logo, and handles the play and Facebook connect buttons. Layout and connect-button state are
 * refreshed at Start, on every rotation event and after every scene load; the connect state is
 * also refreshed on the Facebook login event. A touch starts a button's press animation in Update,
 * and OnClickedEnd later resets it and performs the action. Start also runs a connection check
 * that sets WatchAdsToMenuComplete.IsHaveConnect to true when the device is online and leaves it
 * untouched otherwise.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HudLoad : MonoBehaviour
{
    void OnEnable()
    {
        InterfaceController.OnRotateSecond += SetOrientScreen;
        InterfaceController.OnFBLogin += checkStateBConnect;
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetOrientScreen;
        InterfaceController.OnFBLogin -= checkStateBConnect;
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    // установить позиции компонентов спрайта 
    private void SetOrientScreen()
    {
        // Landscape puts the HUD at 78, 15 with scale 0.5; portrait puts it at 50, 8 with scale
        // 0.7.
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            this.gameObject.transform.position = Base.objPositionCam(this.gameObject, 78.0f, 15.0f);
            this.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else
        {
            this.gameObject.transform.position = Base.objPositionCam(this.gameObject, 50.0f, 8.0f);
            this.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
        // изменить размер кнопки для нормализации лога(кнопка растягивается в связи с изменением размера по сравнению с предыдущей сценой)
        GameObject bg = GameObject.Find("LoadScene");
        bg.transform.localScale = Base.GetBoxScale();

        // Exactly one of the two logos is rendered. GameObject.Find only returns active objects,
        // so both logo objects must be active in the scene.
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            GameObject.Find("logo_landscape").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
            GameObject.Find("logo_portrait").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }
        else
        {
            GameObject.Find("logo_landscape").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
            GameObject.Find("logo_portrait").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        }

    }
    // Use this for initialization
    void Start()
    {
        SetOrientScreen();

        // Политика FB для отрисовки кнопки подключения
        checkStateBConnect();

        // Проверка подключения к сети
        StartCoroutine(GameController.instance.IsAppHaveConnectionToInternet((IsAppHaveConnectToInternet) =>
        {
            if (IsAppHaveConnectToInternet)
            {
                WatchAdsToMenuComplete.IsHaveConnect = true;

            }
        }));
    }

    // Функция обратного вызова , при каждой загрузке SCENE
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        SetOrientScreen();
        // Политика FB для отрисовки кнопки подключения
        checkStateBConnect();
    }

    void Update()
    {
        // если клик по кнопке играть
        if (BaseController.touchEventBeganByObject(this.gameObject, "b_play")){
            // A touch only sets the Animator's StateButton to 1; the action itself happens in
            // OnClickedEnd, which sets it back to 0.
            Base.getChildObjectByName(this.gameObject,"b_play_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 1);
        }
        if (BaseController.touchEventBeganByObject(this.gameObject, "b_connect"))
        {
            Base.getChildObjectByName(this.gameObject, "b_connect_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 1);
        }
    }

    private void checkStateBConnect()
    {
        // When logged in, both the pivot and the button are deactivated. When not, only the
        // renderers of text, b_facebook and bb_fblogo are enabled; the pivot's active state is not
        // changed here.
        GameObject pivot = Base.getChildObjectByName(this.gameObject, "b_connect_pivot");

        // если есть подключение, то скрыть кнопку 
        if (FB.IsLoggedIn)
        {
            Base.getChildObjectByName(this.gameObject, "b_connect_pivot").SetActive(false);
            Base.getChildObjectByName(this.gameObject, "b_connect").SetActive(false);
        }
        else // если нет, то вывести кнопку
        {
            Base.getChildObjectByName(pivot, "text").GetComponent<TextMesh>().GetComponent<Renderer>().enabled = true;
            Base.getChildObjectByName(pivot, "b_facebook").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
            Base.getChildObjectByName(pivot, "bb_fblogo").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        }
    }

    /// <summary>
    /// Hides the connect button in the same way as the logged-in branch of checkStateBConnect.
    /// </summary>
    public void HideConnect()
    {
        Base.getChildObjectByName(this.gameObject, "b_connect_pivot").SetActive(false);
        Base.getChildObjectByName(this.gameObject, "b_connect").SetActive(false);
    }

    private void OnClickedEnd(string namebutton)
    {
        // на кнопку ИГРАТЬ
        if (namebutton == "b_play_pivot")
        {
            // Play sets the phase to WaitUser and loads the Menu scene only while synchronization
            // is not at the Sync stage. In that stage the scene stays and only the button
            // animation is reset.
            Base.GamePhase = Phases.WaitUser;
            // для того чтобы при загрузке игры из фейсбука сначала синхронизировали данные
            if (DataController.instance._stageOfSynchronization != StagesOfSynchronization.Sync)
            {
                SceneManager.LoadScene("Menu");
            }
            Base.getChildObjectByName(this.gameObject, "b_play_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 0);
        }
        if (namebutton == "b_connect_pivot")
        {
            // Connect asks InterfaceController to start the login; any later OnFBLogin event
            // refreshes the button through checkStateBConnect.
            Base.sendMessageToObject("InterfaceController", "CallFBLogin");
            Base.getChildObjectByName(this.gameObject, "b_connect_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 0);
        }

    }
}
