/*
 * Lays out the in-round booster bar and pause button for the current screen orientation, and
 * drives booster selection. SetBoosters fills boosterscur from the round's booster list, and every
 * later lookup, show/hide and reposition works over that list. A touch on a booster goes through
 * BoosterTouch, which shows a tap-to-set prompt, hides the bar, adds target markers for booster 4
 * and switches Base.GamePhase; ClearBoosterTouch undoes these steps. The layout choice rests on
 * two checks, landscape orientation and a camera aspect above 1.2, and on whether a prompt
 * currently exists, which selects the _hide layout variants.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HudBosters : MonoBehaviour
{
    /// <summary>
    /// Prefabs for the tap-to-set prompt; CreateTaptoset picks one by the same orientation and
    /// aspect test used for the booster layout.
    /// </summary>
    public GameObject taptosetPortrait;
    public GameObject taptosetLandscape;

    /// <summary>
    /// Layout roots found under this object by name; each holds child pivots (pivot_pause,
    /// pivot_booster_N, pivot_taptoset) whose world positions the buttons and boosters are moved
    /// to.
    /// </summary>
    private GameObject hudbosterslandscape;
    private GameObject hudbostersportrait;
    /// <summary>
    /// Alternate layouts nested inside the two roots above, used in their place while a tap-to-set
    /// prompt is on screen.
    /// </summary>
    private GameObject hudbosterslandscapehide;
    private GameObject hudbostersportraithide;
    private GameObject b_pause;

    private Round currentRound;
    /// <summary>
    /// Booster objects spawned by SetBoosters, in the round's booster order; the entry at index ii
    /// sits at pivot_booster_(ii+1).
    /// </summary>
    private List<GameObject> boosterscur = new List<GameObject>();
    /// <summary>
    /// Target markers spawned for booster 4; ClearBoosterTouch destroys them and empties the list.
    /// </summary>
    private List<GameObject> targetbooster = new List<GameObject>();
    /// <summary>
    /// The live tap-to-set prompt, or null when none is shown; while it is set, layouts switch to
    /// the _hide variants.
    /// </summary>
    private GameObject taptosetcur;
    private GameObject boosters_cloud;
    private GameController gamecontroller;

    private Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string> ();

    private void OnEnable()
    {
        // Re-layout runs whenever InterfaceController raises its rotation event; the handler is
        // removed in OnDisable, so a disabled HUD is not moved.
        InterfaceController.OnRotateSecond += setPosition;
    }
    private void OnDisable()
    {
        InterfaceController.OnRotateSecond -= setPosition;
    }
    // Use this for initialization
    void Start()
    {
        gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();

        hudbosterslandscape = Base.getChildObjectByName(this.gameObject, "hud_boosters_landscape");
        hudbostersportrait = Base.getChildObjectByName(this.gameObject, "hud_boosters_portrait");
        hudbosterslandscapehide = Base.getChildObjectByName(hudbosterslandscape, "hud_boosters_landscape_hide");
        hudbostersportraithide = Base.getChildObjectByName(hudbostersportrait, "hud_boosters_portrait_hide");
        currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
        b_pause = Base.getChildObjectByName(this.gameObject, "b_pause");

        setPosition();
        boosters_cloud = Base.getChildObjectByName(this.gameObject, "round_hud_cloud");
    }

    void Update()
    {
        // The pause button reacts only while the game waits for the player, so touches on it are
        // ignored during booster selection and other phases.
        if (Base.GamePhase == Phases.WaitUser)
        {
            if (BaseController.touchEventBeganByObject(this.gameObject, "b_pause"))
            {
                Base.sendMessageToObject("InterfaceController", "OpenPause");
            }
        }
    }

    /// <summary>
    /// Repeats the lookups from Start. setPosition is subscribed in OnEnable, which Unity runs
    /// before Start, so the rotation handler can run before Start and must fill these fields
    /// itself.
    /// </summary>
    private void FindReferences()
    {
        gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();

        hudbosterslandscape = Base.getChildObjectByName(this.gameObject, "hud_boosters_landscape");
        hudbostersportrait = Base.getChildObjectByName(this.gameObject, "hud_boosters_portrait");
        hudbosterslandscapehide = Base.getChildObjectByName(hudbosterslandscape, "hud_boosters_landscape_hide");
        hudbostersportraithide = Base.getChildObjectByName(hudbostersportrait, "hud_boosters_portrait_hide");
        currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
        b_pause = Base.getChildObjectByName(this.gameObject, "b_pause");
        boosters_cloud = Base.getChildObjectByName(this.gameObject, "round_hud_cloud");

    }
    /***********
     *  BOOSTERS
     ***********/

    private void setPosition()
    {
        FindReferences();

        // Default spots for both layout roots. On landscape screens with an aspect under 1.2, the
        // portrait root is then moved, e.g. aspect 1.0 gives 65, 0 instead of 50, 0.
        hudbostersportrait.transform.position = Base.objPositionCam(this.gameObject, 50, 0);
        hudbosterslandscape.transform.position = Base.objPositionCam(this.gameObject, 100, 50);

        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            if (Camera.main.aspect < 1.2)
            {
                hudbostersportrait.transform.position = Base.objPositionCam(this.gameObject, 65, 0);
            }
        }

        // An open prompt is rebuilt so that it lands on the pivot of the layout matching the new
        // orientation.
        if (taptosetcur !=null)
            CreateTaptoset();
        
        SetPositionBoosters();
    }

    // установить положения бустеров
    private void SetPositionBoosters()
    {
        // Picks the layout to copy pivots from. Landscape with an aspect above 1.2 (e.g. 1.78)
        // uses the landscape root and turns the cloud 90 degrees. Anything else, including
        // landscape at exactly 1.2 or below, uses the portrait root. While a prompt is open, the
        // matching _hide root is used instead.
        GameObject hudbooster = hudbostersportrait;

        // определить позиционирования для платформы ландшафт
        if ((Base.ScreenOrient() == GameOrient.Landscape) && (Camera.main.aspect > 1.2))
        {
            hudbooster = hudbosterslandscape;
            boosters_cloud.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            boosters_cloud.transform.position = Base.objPositionCam(this.gameObject, 100, 50);
            if (taptosetcur != null)
                hudbooster = hudbosterslandscapehide;

        }
        else // определить позиционирования для платформы портрет
        {
            hudbooster = hudbostersportrait;
            boosters_cloud.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            boosters_cloud.transform.position = Base.objPositionCam(this.gameObject, 50, 0);
            if (taptosetcur != null)
                hudbooster = hudbostersportraithide;
        }

        //доп сдвигать облако для ландшафта, для устройств с соотношением 16:9
        if ((Base.ScreenOrient() == GameOrient.Landscape) && (Camera.main.aspect < 1.2))
        {
            // Landscape screens under 1.2 keep the portrait layout, so the cloud goes to the same
            // 65, 0 spot the portrait root was given in setPosition.
            boosters_cloud.transform.position = Base.objPositionCam(this.gameObject, 65, 0);
        }

        // переместить кнопку паузы
        b_pause.transform.position = Base.getChildObjectByName(hudbooster, "pivot_pause").transform.position;

        // переместить бустеры пользователя
        GameObject pivot_booster;
        // The chosen root must hold a pivot for every booster, from pivot_booster_1 up to the list
        // count. Each pivot's world scale is copied as the booster's local scale.
        for (int ii = 0; ii < boosterscur.Count; ii++)
        {
            pivot_booster = Base.getChildObjectByName(hudbooster, "pivot_booster_" + (ii + 1));
            boosterscur[ii].transform.position = pivot_booster.transform.position;
            boosterscur[ii].transform.localScale = pivot_booster.transform.lossyScale;
        }
    }

    // установить бустеры игрока
    public void SetBoosters()
    {
        // Always uses the visible layout roots, never the _hide variants, whether or not a prompt
        // is open.
        GameObject hudbooster;

        // определить позиционирования для платформы ландшафт
        if ((Base.ScreenOrient() == GameOrient.Landscape) && (Camera.main.aspect > 1.2))
        {
            hudbooster = hudbosterslandscape;
        }
        else // определить позиционирования для платформы портрет
        {
            hudbooster = hudbostersportrait;
        }

        Vector3 pivot;
        GameObject booster_pivot;
        // Each slot in the round's list gets an object: its booster prefab, or the controller's
        // booster_lock prefab when the slot is null. The loop stops once boosterscur holds six
        // objects, so a longer list is cut to six; an empty list spawns nothing.
        for ( int ii = 0; ii < currentRound.boosters.Length; ii++)
        {

            booster_pivot = Base.getChildObjectByName(hudbooster, "pivot_booster_" + (ii + 1));
            pivot = booster_pivot.transform.position;
            if (currentRound.boosters[ii] != null)
            {
                boosterscur.Add(Instantiate(currentRound.boosters[ii], pivot, Quaternion.identity));
            }
            if(currentRound.boosters[ii]==null)
            {
                boosterscur.Add(Instantiate(gamecontroller.booster_lock, pivot, Quaternion.identity));
            }
            // Parenting to this HUD makes the boosters move with it and be destroyed along with
            // it.
            boosterscur[ii].transform.parent = this.gameObject.transform;
            boosterscur[ii].transform.localScale = booster_pivot.transform.lossyScale;

            if (boosterscur.Count == 6)
                break;
        }
    }


    /// <summary>
    /// Returns the countBooster of the first entry whose numbooster matches, or 0 when none does;
    /// each entry is read through its Booster component.
    /// </summary>
    public int GetCountBooster(int num_booster)
    {
        for (int ii=0; ii<boosterscur.Count; ii++)
        {
            if (boosterscur[ii].GetComponent<Booster>().numbooster == num_booster)
            {
                return boosterscur[ii].GetComponent<Booster>().countBooster;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same lookup as GetCountBooster, but returns the booster object itself, or null when nothing
    /// matches.
    /// </summary>
    public GameObject GetObjBooster(int num_booster)
    {
        for (int ii = 0; ii < boosterscur.Count; ii++)
        {
            if (boosterscur[ii].GetComponent<Booster>().numbooster == num_booster)
            {
                return boosterscur[ii];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the dateBooster of the first matching booster, or a fixed fallback date string when
    /// none matches.
    /// </summary>
    public string GetDateBooster(int num_booster)
    {
        for (int ii = 0; ii < boosterscur.Count; ii++)
        {
            if (boosterscur[ii].GetComponent<Booster>().numbooster == num_booster)
            {
                return boosterscur[ii].GetComponent<Booster>().dateBooster;
            }
        }
        return "1/1/2000 11:59:59 PM";
    }

    // выбор бустера пользователем

    public void BoosterTouch(int numbooster)
    {

        // создать таптосет если это не клеенер
        if (numbooster!=6)
        {
            // Every booster except 6 enters tap-to-set mode. The prompt is created first, so
            // SetPositionBoosters sees it and moves the pause button onto the _hide layout; then
            // the bar is hidden. Booster 6 leaves the bar as it is.
            CreateTaptoset();

            SetPositionBoosters();
            
            DisableAllBoosters();
        }
        // создать targeta для каждого типа
        if (numbooster == 4)
        {
            // For booster 4, one marker is spawned for each cell whose first chip layer holds a
            // stone, hard or bottle chip, or a candy chip with an object in the jumper layer.
            // targetbooster4 indices 0 to 3 follow that order. Markers sit 0.5 below the booster
            // layer's z value and are parented to this HUD.
            GameObject chip;
            Vector3 pos;
            for (int ii = 0; ii < currentRound.cells.Length; ii++)
            {
                chip = currentRound.cells[ii].curObjLayers[(int)Layers.FirstLayerChips];
                if(chip!=null)
                {
                    if(chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipStone)
                    {
                        pos = new Vector3(currentRound.CellX(ii), currentRound.CellY(ii), Base.zLayer((int)Layers.FourLayerBoosters) - 0.5f);
                        GameObject target = Instantiate(Base.gameController().targetbooster4[0], pos, Quaternion.identity);
                        target.transform.parent = this.gameObject.transform;
                        targetbooster.Add(target);
                    }
                    if (chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipHard)
                    {
                        pos = new Vector3(currentRound.CellX(ii), currentRound.CellY(ii), Base.zLayer((int)Layers.FourLayerBoosters) - 0.5f);
                        GameObject target = Instantiate(Base.gameController().targetbooster4[1], pos, Quaternion.identity);
                        target.transform.parent = this.gameObject.transform;
                        targetbooster.Add(target);
                    }
                    if (chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipBottle)
                    {
                        pos = new Vector3(currentRound.CellX(ii), currentRound.CellY(ii), Base.zLayer((int)Layers.FourLayerBoosters) - 0.5f);
                        GameObject target = Instantiate(Base.gameController().targetbooster4[2], pos, Quaternion.identity);
                        target.transform.parent = this.gameObject.transform;
                        targetbooster.Add(target);
                    }
                    if((chip.GetComponent<ChipBehaviour>().typeChip==TypeChip.ChipCandy) && (currentRound.cells[ii].curObjLayers[(int)Layers.SecondLayerChipsJumper] != null))
                    {
                        pos = new Vector3(currentRound.CellX(ii), currentRound.CellY(ii), Base.zLayer((int)Layers.FourLayerBoosters) - 0.5f);
                        GameObject target = Instantiate(Base.gameController().targetbooster4[3], pos, Quaternion.identity);
                        target.transform.parent = this.gameObject.transform;
                        targetbooster.Add(target);
                    }
                }
            }
        }
        // The phase is switched only after the prompt, bar and markers are in place.
        Base.GamePhase = GetPhase(numbooster);
    }

    /// <summary>
    /// Maps booster numbers 1 to 8 to their phases, e.g. 3 gives Phases.Booster3; any other number
    /// gives Phases.None.
    /// </summary>
    private Phases GetPhase(int numbooster)
    {
        if (numbooster == 1)
            return Phases.Booster1;
        if (numbooster == 2)
            return Phases.Booster2;
        if(numbooster==3)
            return Phases.Booster3;
        if (numbooster == 4)
            return Phases.Booster4;
        if (numbooster == 5)
            return Phases.Booster5;
        if (numbooster == 6)
            return Phases.Booster6;
        if (numbooster == 7)
            return Phases.Booster7;
        if (numbooster == 8)
            return Phases.Booster8;
        return Phases.None;
    }
    // создать TAPTOSETA
    private void CreateTaptoset()
    {
        // Any existing prompt is removed first, so at most one exists. The same orientation and
        // aspect test as the layout picks both the prefab and the pivot_taptoset under the visible
        // root.
        DeleteTaptoset();
        if ((Base.ScreenOrient() == GameOrient.Landscape) && (Camera.main.aspect > 1.2))
        {
            Vector3 pivot = Base.getChildObjectByName(hudbosterslandscape, "pivot_taptoset").transform.position;
            taptosetcur = Instantiate(taptosetLandscape, pivot, Quaternion.identity);
        }
        else
        {
            Vector3 pivot = Base.getChildObjectByName(hudbostersportrait, "pivot_taptoset").transform.position;
            taptosetcur = Instantiate(taptosetPortrait, pivot, Quaternion.identity);
        }
    }

    // удалить TAPTOSET
    private void DeleteTaptoset()
    {
        if(taptosetcur!=null)
        {
            Destroy(taptosetcur);
            taptosetcur = null;
        }
    }

    // сброс выбора пользователя в некорректном случае
    public void ClearBoosterTouch()
    {
        // The prompt is removed before SetPositionBoosters, so taptosetcur is null and the visible
        // layout is used rather than the _hide one. Then all booster 4 markers are destroyed and
        // the list is emptied for the next selection.
        DeleteTaptoset();
        EnableAllBoosters();
        SetPositionBoosters();
        foreach(GameObject obj in targetbooster)
        {
            Destroy(obj);
        }
        targetbooster.Clear();
    }

    // выключить все бустеры
    public void DisableAllBoosters()
    {
        // Uses SetActive, so hidden boosters stop receiving Update calls until EnableAllBoosters
        // turns them back on.
        for (int ii = 0; ii < boosterscur.Count; ii++)
            boosterscur[ii].SetActive(false);
    }

    // включить все бустеры
    public void EnableAllBoosters()
    {
        for (int ii = 0; ii < boosterscur.Count; ii++)
            boosterscur[ii].SetActive(true);
    }
    // использовать бустер
    public void UseBooster(int num_booster)
    {
        // Every booster with this number is used, not only the first, and each use sends one
        // analytics event; e.g. booster 3 on round 12 sends ACTION boosterRD3 Level_12.
        for (int ii = 0; ii < boosterscur.Count; ii++)
        {
            if (boosterscur[ii].GetComponent<Booster>().numbooster == num_booster)
            {
                boosterscur[ii].GetComponent<Booster>().UseBooster();
                // Запишем использование покупки бустера в аналитику
                AnalyticsParametrs = new Dictionary<string, string>();
                AnalyticsParametrs.Add("ACTION", "boosterRD"+ num_booster + " Level_" + Base.curRound);
                AnalyticsParametrs.Add("ACTIONPART", "Used?");
                AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
            }
        }
    }

    /// <summary>
    /// Calls ActivateBooster on every booster whose numbooster matches; when none matches, nothing
    /// happens.
    /// </summary>
    public void ActivateBooster(int num_booster)
    {
        for (int ii = 0; ii < boosterscur.Count; ii++)
        {
            if (boosterscur[ii].GetComponent<Booster>().numbooster == num_booster)
            {
                boosterscur[ii].GetComponent<Booster>().ActivateBooster();
            }
        }
    }

}
