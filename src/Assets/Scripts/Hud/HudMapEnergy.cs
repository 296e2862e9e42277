/*
 * Shows the player's energy and the time until the next refill, with a plus button for getting
 * more. CheckEnergyState redraws both texts on every energy or timer change, and once at the end
 * of Start after the text meshes and button are found.
 */
using UnityEngine;

public class HudMapEnergy : MonoBehaviour
{
    private TextMesh textenergy;
    private TextMesh texttimer;

    private int minutesToRefresh;
    GameObject b_map_plus;

    private ButtonClass Buttons = new ButtonClass();

    private void OnEnable()
    {
        DataController.instance.EnergyController.OnEnergyTimerChanged += CheckEnergyState;
        DataController.instance.EnergyController.OnEnergyChanged += CheckEnergyState;
    }

    private void OnDisable()
    {
        DataController.instance.EnergyController.OnEnergyTimerChanged -= CheckEnergyState;
        DataController.instance.EnergyController.OnEnergyChanged -= CheckEnergyState;
    }
    // Use this for initialization
    void Start ()
    {
        b_map_plus = Base.getChildObjectByName(this.gameObject, "b_map_plus");

        var energyText = GameObject.Find("textEnergy");
        var timerText = GameObject.Find("textTimerEnergy");

        textenergy = energyText.GetComponent<TextMesh>();
        texttimer = timerText.GetComponent<TextMesh>();

        minutesToRefresh = DataController.instance.EnergyController.MinutesToRefresh;

        Buttons.Button(
            Base.getChildObjectByName(this.gameObject, "b_map_plus"),
            () =>
            {
                // Opening needs both the WaitUser phase and energy below MaxCountOfLifes.
                if ((Base.GamePhase == Phases.WaitUser) && (DataController.instance.EnergyController.energy < DataController.instance.EnergyController.MaxCountOfLifes))
                {
                    Base.sendMessageToObject("InterfaceController", "OpenEnergyPlus");
                }
            }
        );

        CheckEnergyState();
    }

    private void CheckEnergyState()
    {
        textenergy.text = DataController.instance.EnergyController.energy.ToString();
        // At or above the maximum, the plus button is hidden and the timer reads Full. Below it,
        // the button is shown again and the timer text is rebuilt.
        if (DataController.instance.EnergyController.energy >= DataController.instance.EnergyController.MaxCountOfLifes)
        {
            b_map_plus.SetActive(false);
            texttimer.text = "Full";
        }
        else
        {
            if (!b_map_plus.activeInHierarchy)
            {
                b_map_plus.SetActive(true);
            }

            var minutes = "";
            var seconds = "";

            var timer = DataController.instance.EnergyController.timer;

            // Minutes and seconds are each padded to two digits, e.g. 4 minutes 7 seconds gives
            // 04:07 and 12 minutes 30 seconds gives 12:30; only these two parts are shown.
            if (timer.Minutes < 10)
            {
                minutes = "0" + timer.Minutes.ToString();
            }
            else
            {
                minutes = timer.Minutes.ToString();
            }
            if (timer.Seconds < 10)
            {
                seconds = "0" + timer.Seconds.ToString();
            }
            else
            {
                seconds = timer.Seconds.ToString();
            }

            texttimer.text = minutes + ':' + seconds;
        }
    }
}
