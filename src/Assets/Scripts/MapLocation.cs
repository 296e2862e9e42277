/*
 * Map marker for a location, drawn from its LocationsController record. It shows the location as
 * opened, as closed under a sun object, or as awaiting keys, with a key hidden while its value is
 * "0". It listens to the record's OnLocationOpen. When the location opens and no object tagged
 * "m_location" exists, it stores the location as opened and starts its first level through
 * GameController. It also plays staggered key or key-place animations before a stored callback. A
 * tap in WaitUser opens the location menu or sends OpenLocation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapLocation : MonoBehaviour {

    /// <summary>
    /// A number of 0 means not yet resolved; GetLocationDescription then looks the location up by
    /// this gameObject and caches it.
    /// </summary>
    [SerializeField] Location location;
    private int numroundstart;
    private string activeLocation = "true";
	ButtonClass Buttons = new ButtonClass();
	
	private bool IsTimerEnebled;
	
	string dateOpenLocation;
	string hoursUnlock;
	GameObject sun;

	bool upd;

	/// <summary>
	/// When this equals OnEnableSubscribe, OnEnable subscribes. Start switches it from 0 to that
	/// value, so later enables subscribe too.
	/// </summary>
	[SerializeField] isSubscribedToLocation isSubscribed;
	void OnEnable () {
		if(isSubscribed == isSubscribedToLocation.OnEnableSubscribe)
		{
			SubscribeOnOpenLocation();
		}
	}

	void OnDisable()
	{
		UnsubscribeOnOpenLocation();
	}

	/// <summary>
	/// A record already flagged isNeedToOpen opens at once. Otherwise the handler is removed before
	/// being added, so repeated calls from Awake, Start and InitLocation leave one subscription.
	/// </summary>
	public void SubscribeOnOpenLocation()
	{
		DataController.instance.LocationsController.GetLocationInList(GetLocationDescription().number, (LocationInDataController) => {
			if(LocationInDataController.isNeedToOpen)
			{
				OnLocationOpened();
			}
			else
			{
				LocationInDataController.OnLocationOpen -= OnLocationOpened;
				LocationInDataController.OnLocationOpen += OnLocationOpened;
			}
		}
		);
	}

	private void UnsubscribeOnOpenLocation()
	{
		DataController.instance.LocationsController.GetLocationInList(GetLocationDescription().number, (LocationInDataController) => {LocationInDataController.OnLocationOpen -= OnLocationOpened;});
	}

	Location GetLocationDescription()
	{
		if(location.number == 0)
			location = Base.gameController().GetLocation(gameObject);
		return location;
	}
	/// <summary>
	/// Resolves the description and subscribes before Start runs.
	/// </summary>
	void Awake()
	{
		GetLocationDescription();
		SubscribeOnOpenLocation();
	}

	void Start () 
	{
		InitLocation();
		numroundstart = location.startRound;

		DataController.instance.LocationsController.GetLocationInList(location.number, (resp) => 
		{
			// Starts the unlock countdown only for a Started location whose timer is not running
			// and which is not already pending open.
			if(resp.state._locationState == LocationStates.Started && resp.isTimerStarted==false && !resp.isNeedToOpen)
			{
				// Unlock time in seconds, for example 2 hours 30 minutes gives 7200 + 1800 = 9000.
				int waitSec = location.hoursUnlock * 60 * 60 + location.minutesUnlock * 60;			
				SubscribeOnOpenLocation();
				resp.StartTimer(waitSec);
			}
		});
		Buttons.Button(gameObject, () => 
		{	
			if(Base.GamePhase == Phases.WaitUser)
			{
                // A location starting after round 1 opens its menu only once the round before it
                // has a score. A location starting at round 1 sends OpenLocation instead.
                if (numroundstart > 1)
                {
                    if (DataController.instance.ScoresController.GetScore(numroundstart - 1) > 0)
                    {
                        Base.interfaceController().OpenMenu(Base.interfaceController().locationMenu).GetComponent<MenuLocation>().numLocation = location.number;
                    }
                }
                else Base.sendMessageToObject("InterfaceController", "OpenLocation");
            }
		},false,false,TouchButtonTrigger.EndedByCollider);
		if(isSubscribed == 0)
		{
			SubscribeOnOpenLocation();
			isSubscribed = isSubscribedToLocation.OnEnableSubscribe;
		}
	}

	void OnResume()
	{
	}

	public void EnebleTimer()
	{
		IsTimerEnebled = true;
	}

	/// <summary>
	/// Syncs the marker with the stored record, possibly rewriting the record, then updates the key
	/// sprites.
	/// </summary>
	public void InitLocation()
	{
		GetLocationDescription();

		DataController.instance.LocationsController.GetLocationInList(location.number, (Response) => 
		{
			activeLocation = Response.state.ToString();
			dateOpenLocation = Response.date.ToString();
			// Once the previous round is scored, the date still equals the fixed string, and no
			// OpenNewLocation phase is stacked, the record is reset to "false" with the current
			// time and keys "0".
			if(DataController.instance.ScoresController.GetScore(location.startRound - 1) > 0 && dateOpenLocation == "1/1/2099 1:00:00 PM" && !Base.PhasesStack.Contains(Phases.OpenNewLocation))
			{
				DataController.instance.LocationsController.AddOrModify(location.number,"false", DateTime.Now.ToString(), "0","0","0");
			}
			// Shown opened if its own first round has a score or its state reads "opened". The
			// record is rewritten as "opened" with keys "-1" only when it did not already read so.
			if(DataController.instance.ScoresController.GetScore(location.startRound) > 0 || activeLocation=="opened")
			{
				SetLocationOpened();
				if(activeLocation!="opened")
				{
					DataController.instance.LocationsController.AddOrModify(location.number, "opened", DateTime.Now.ToString(), "-1","-1","-1");
				}
			}
			else if(!Response.date.ToString().Contains("1/1/2099 1:00:00 PM") && Response._key1 != "0" && Response._key2 != "0" && Response._key3 != "0" && Response.state._locationState == LocationStates.Opened)
			{
				OnLocationOpened();
			}
			else if(!Response.date.ToString().Contains("1/1/2099 1:00:00 PM") && Response.state._locationState == LocationStates.Started)
			{
				if(Response._key1 == "0" || Response._key2 == "0" || Response._key3 == "0")
				{
					SubscribeOnOpenLocation();
				}
			}
			SetKeys();
		});
		if(upd)
		{
			DataController.instance.LocationsController.AddOrModify(location.number, activeLocation, DateTime.Now.ToString(), "-1","-1","-1");
		}
	}

	private void TimerV2()
	{
		Debug.Log("I'm timer and i'm ticking");
	}

	private void OnLocationOpened()
	{
		// Does nothing while an object tagged "m_location" exists. Otherwise WaitUser is pushed
		// before the first level opens.
		GameObject mlocation = GameObject.FindWithTag("m_location");	
		if(mlocation == null)
		{
			Base.PhasesStack.Push(Phases.WaitUser);
			DataController.instance.LocationsController.AddOrModify(location.number, "opened", DateTime.Now.ToString(), "-1","-1","-1");
			Base.gameController().OpenFirstLevelLocation(location.number);
		}
	}

	/// <summary>
	/// Replaces any previous sun, so at most one sun object belongs to this marker.
	/// </summary>
	public void SetLocationClosed()
	{
		if(sun != null) Destroy(sun);
		sun = Instantiate(Base.gameController().roundsun, gameObject.transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Hides the door and asks each cloud's sprite to play CloudOut, which ends in the cloud's own
	/// destruction.
	/// </summary>
	public void SetLocationOpenedAnimated()
	{
		if(sun != null) Destroy(sun);
		Base.getChildObjectByName(gameObject, "door").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
		GameObject clouds = Base.getChildObjectByName(gameObject, "clouds");
        foreach(Transform child in clouds.transform)
        {
			Base.getChildObjectByName(child.gameObject, "sprite").GetComponent<MapCloud>().CloudOut();
        }	
	}

	/// <summary>
	/// Instant version: swaps the arc sprite and disables every cloud renderer without animation.
	/// </summary>
	public void SetLocationOpened()
	{
		if(sun != null) Destroy(sun);
		Base.getChildObjectByName(gameObject, "arc").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "map_door");
		GameObject clouds = Base.getChildObjectByName(gameObject, "clouds");
        foreach(Transform child in clouds.transform)
        {
			Base.getChildObjectByName(child.gameObject, "sprite").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }	
	}

	/// <summary>
	/// A key whose value is "0" is hidden by zero scale. When the date contains the fixed string,
	/// all three key places and keys are hidden.
	/// </summary>
	private void SetKeys()
	{
		DataController.instance.LocationsController.GetLocationInList(location.number, (Response) => 
		{
			if(Response._key1 == "0") 
			{
				Base.getChildObjectByName(gameObject, "key1").transform.localScale = new Vector3(0,0,0);
			}
			if(Response._key2 == "0") 
			{
				Base.getChildObjectByName(gameObject, "key2").transform.localScale = new Vector3(0,0,0);
			}
			if(Response._key3 == "0") 
			{
				Base.getChildObjectByName(gameObject, "key3").transform.localScale = new Vector3(0,0,0);
			}
			if(Response.date.ToString().Contains("1/1/2099 1:00:00 PM")) 
			{
				Base.getChildObjectByName(gameObject, "key_place1").transform.localScale = new Vector3(0,0,0);
				Base.getChildObjectByName(gameObject, "key_place2").transform.localScale = new Vector3(0,0,0);
				Base.getChildObjectByName(gameObject, "key_place3").transform.localScale = new Vector3(0,0,0);
				Base.getChildObjectByName(gameObject, "key1").transform.localScale = new Vector3(0,0,0);
				Base.getChildObjectByName(gameObject, "key2").transform.localScale = new Vector3(0,0,0);
				Base.getChildObjectByName(gameObject, "key3").transform.localScale = new Vector3(0,0,0);
			}
		});
	}

    public delegate void IsAnimationEndCallback();
	/// <summary>
	/// Shared by both animated methods; the callback that runs is whichever was stored last.
	/// </summary>
	IsAnimationEndCallback animendcallback;
	public void OpenKeysPlacesAnimated(IsAnimationEndCallback animcallback)
	{
		animendcallback = animcallback;

		// Key place 1 plays at once, key place 2 at 0.8 s, key place 3 at 1.5 s, and the callback
		// at 2.9 s.
		float timeNextAnim = 0.1f;
		PlayKeyPlace1();
		timeNextAnim += 0.7f;
		Invoke("PlayKeyPlace2",timeNextAnim);
		timeNextAnim += 0.7f;
		Invoke("PlayKeyPlace3",timeNextAnim);
		timeNextAnim += 0.7f;
		timeNextAnim += 0.7f;
		Invoke("AnimCallback", timeNextAnim);
	}
	
	/// <summary>
	/// Reached through Invoke by its name, so renaming it breaks the scheduled call.
	/// </summary>
	private void AnimCallback()
	{
		animendcallback();
	}
	private void PlayKey1()
	{
    	Base.getChildObjectByName(gameObject, "key1").GetComponent<Animation>().Play();
	}
	private void PlayKey2()
	{
    	Base.getChildObjectByName(gameObject, "key2").GetComponent<Animation>().Play();
	}
	private void PlayKey3()
	{
    	Base.getChildObjectByName(gameObject, "key3").GetComponent<Animation>().Play();
	}
	private void PlayKeyPlace1()
	{
    	Base.getChildObjectByName(gameObject, "key_place1").GetComponent<Animation>().Play();
	}
	private void PlayKeyPlace2()
	{
    	Base.getChildObjectByName(gameObject, "key_place2").GetComponent<Animation>().Play();
	}
	private void PlayKeyPlace3()
	{
    	Base.getChildObjectByName(gameObject, "key_place3").GetComponent<Animation>().Play();
	}

	/// <summary>
	/// Same schedule for the keys: key 1 at once, key 2 at 0.8 s, key 3 at 1.5 s, and the callback
	/// at 2.9 s.
	/// </summary>
	public void OpenKeysAnimated(IsAnimationEndCallback animcallback)
	{
		animendcallback = animcallback;
		float timeNextAnim = 0.1f;
		PlayKey1();
		timeNextAnim += 0.7f;
		Invoke("PlayKey2",timeNextAnim);
		timeNextAnim += 0.7f;
		Invoke("PlayKey3",timeNextAnim);
		timeNextAnim += 0.7f;
		timeNextAnim += 0.7f;
		Invoke("AnimCallback", timeNextAnim);
	}
}
