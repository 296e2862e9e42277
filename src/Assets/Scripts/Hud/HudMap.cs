/*
 * Lays out one of the map screen's HUD groups and wires its buttons to InterfaceController
 * messages, each of which acts only in the WaitUser phase. Every instance rescales for orientation
 * and moves to its own posX, posY on each rotation event. Only the object named hud_top_right also
 * counts seconds and asks for a mail check when its countdown runs out, and SetCountMail shows or
 * hides its unread-mail badge. OnAdSuccess and OnAdFailed open the earned-coins menu with 10 or 0
 * coins.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HudMap : ButtonClass
{

    /// <summary>
    /// Per-instance screen placement values, passed to Base.objPositionCam in SetPosition.
    /// </summary>
    public float posX;
    public float posY;

    /// <summary>
    /// Static, so the countdown is shared by all instances and kept across scene loads; it restarts
    /// from timerMax after each mail check.
    /// </summary>
    public static int timerMax = 10;
    public static int timer = timerMax;

    GameObject earnedmenu;

    void OnEnable()
    {
        InterfaceController.OnRotateSecond += SetPosition;
        SceneManager.sceneLoaded += OnLevelFinishedLoading;

        if (this.gameObject.name == "hud_top_right")
        {
            InterfaceController.OnEverySecond += CheckMailByTimer;
        }
    }
    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetPosition;
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;

        if (this.gameObject.name == "hud_top_right")
        {
            InterfaceController.OnEverySecond -= CheckMailByTimer;
        }
    }

    // Use this for initialization
    void Start()
    {
        // b_watchvideo is deactivated when present, and its handler below does nothing.
        GameObject btn = Base.getChildObjectByName(this.gameObject, "b_watchvideo");
        // Не работает в этой версии отключаем отрисовку кнопки
        if (btn!=null)
        {
            btn.SetActive(false);
        }
        

        Button(
            Base.getChildObjectByName(this.gameObject, "b_settings"),
            () =>
            {
                if (Base.GamePhase == Phases.WaitUser)
                {
                    Base.sendMessageToObject("InterfaceController", "OpenSettings");
                }
            }
        );
        Button(
            Base.getChildObjectByName(this.gameObject, "b_watchvideo"),
            () =>
            {
                if (Base.GamePhase == Phases.WaitUser)
                {
                }
            }
        );
        Button(
            Base.getChildObjectByName(this.gameObject, "b_invitefriends"),
            () =>
            {
                if (Base.GamePhase == Phases.WaitUser)
                {
                    Base.sendMessageToObject("InterfaceController", "OpenInviteFriends");
                }
            }
        );
        Button(
            Base.getChildObjectByName(this.gameObject, "b_sendlives"),
            () =>
            {
                if (Base.GamePhase == Phases.WaitUser)
                {
                    Base.sendMessageToObject("InterfaceController", "OpenSendLives");
                }
            }
        );
        Button(
            Base.getChildObjectByName(this.gameObject, "b_mail"),
            () =>
            {
                if (Base.GamePhase == Phases.WaitUser)
                {
                    Base.sendMessageToObject("InterfaceController", "OpenMail");
                }
            }
        );
    }

    // Функция обратного вызова , при каждой загрузке SCENE
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
    }

    //Вызов меню по успешному просмотру рекламы
    void OnAdSuccess()
    {
        // The menu is placed at x 0 and the camera's height, with a z value 0.1 less than this
        // HUD's.
        Vector3 position = new Vector3(0, Camera.main.transform.position.y, this.gameObject.transform.position.z - 0.1f);
        earnedmenu = Instantiate(Base.interfaceController().earnedCoinsMenu, position, Quaternion.identity);
        earnedmenu.GetComponent<MenuEarnedCoins>().SetCoins(10);
    }
    //Вызов меню по НЕ успешному просмотру рекламы
    void OnAdFailed()
    {
        Vector3 position = new Vector3(0, Camera.main.transform.position.y, this.gameObject.transform.position.z - 0.1f);
        earnedmenu = Instantiate(Base.interfaceController().earnedCoinsMenu, position, Quaternion.identity);
        earnedmenu.GetComponent<MenuEarnedCoins>().SetCoins(0);
    }
    //Вызов/проверка почты в заависимости от таймера
    private void CheckMailByTimer()
    {
        // With timerMax 10, ten ticks count 10 down to 0 and the eleventh sends CheckMail and
        // resets the timer, so a check happens once every 11 events.
        if (this.gameObject.name == "hud_top_right")
        {
            if (timer > 0)
            {
                timer--;
            }
            else
            {
                Base.sendMessageToObject("InterfaceController", "CheckMail");
                timer = timerMax;
            }
        }
    }

    // Смена положения/маштаба компонентов в зависимости от ориентации экрана
    private void SetPosition()
    {
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            // Landscape scales x and y to 0.6 and portrait to 1.0, keeping the z scale; the
            // position is applied after the scale.
            this.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, this.gameObject.transform.localScale.z);
        }
        if (Base.ScreenOrient() == GameOrient.Portrait)
        {
            this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, this.gameObject.transform.localScale.z);
        }
        transform.position = Base.objPositionCam(this.gameObject, posX, posY);
    }

    //Отображаем/Удаляем кол-во непрочитанных писем
    public void SetCountMail(int count)
    {
        // Zero or negative counts hide the badge and clear the text; a positive count shows the
        // number, e.g. 3 shows 3.
        if (count>0)
        {
            Base.getChildObjectByName(this.gameObject, "mail_num").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
            Base.getChildObjectByName(this.gameObject, "mail_text").GetComponent<TextMesh>().text = count.ToString();
        }
        else
        {
            Base.getChildObjectByName(this.gameObject, "mail_num").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
            Base.getChildObjectByName(this.gameObject, "mail_text").GetComponent<TextMesh>().text = string.Empty;
        }
    }

}
