/*
 * Keeps the world map in step with saved progress. When scores change or a sync finishes, it
 * refreshes each round marker from its stored score and recreates the player's portrait. It then
 * marks the next playable round, or shows that round's location as closed, and points the camera
 * at the current round. Rounds are found by their MapRound.numRound among the children of a child
 * object named "Rounds". MovePortraitMe plays star or key animations, then a TransporterComp move,
 * then chest and location steps before the phase returns to WaitUser. State is shared through Base
 * statics (curRound, GamePhase, SubGamePhase, PhasesStack) and DataController's score and location
 * controllers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class Map : MonoBehaviour {
	public Portrait portraitMe;
	public List<Portrait> portraits = new List<Portrait>();

	/// <summary>
	/// Every handler added here is removed in OnDisable. A finished sync both refreshes the rounds
	/// and repositions the camera.
	/// </summary>
	void OnEnable () {
		InterfaceController.OnRotateSecond += SetCameraPositionRound;
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
		DataController.instance.ScoresController.OnScoresChanged += CheckStateRoundsMap;
		DataController.instance.OnSyncFinished += CheckStateRoundsMap;
		DataController.instance.OnSyncFinished += SetCameraPositionRound;
	}

	void OnDisable()
	{
		InterfaceController.OnRotateSecond -= SetCameraPositionRound;
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
		DataController.instance.ScoresController.OnScoresChanged -= CheckStateRoundsMap;
		DataController.instance.OnSyncFinished -= CheckStateRoundsMap;
		DataController.instance.OnSyncFinished -= SetCameraPositionRound;
	}

	void Start () 
	{
		
	}

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
		
    }

	/// <summary>
	/// Searches the children of "Rounds" in order and returns the first whose numRound equals num.
	/// Returns null when "Rounds" is absent or no child matches.
	/// </summary>
	public GameObject GetMapRound(int num)
	{
		GameObject listRounds = Base.getChildObjectByName(gameObject, "Rounds");
		if(listRounds != null)
		{
			foreach(Transform child in listRounds.transform)
			{
				MapRound mr = child.GetComponent<MapRound>();
				if(mr.numRound == num) 
					return child.gameObject;
			}
		}
		return null;
	}

	public void CheckStateRoundsMap()
	{
		ScoresLocalSynchro();
	}

	/// <summary>
	/// maxscore is the round after the last stored score: with 4 scores it is 5. curRound takes
	/// that value only while it is still 0.
	/// </summary>
	private void ScoresLocalSynchro()
	{
		try
		{
			int maxscore = DataController.instance.ScoresController.scores.Count + 1;
			if(Base.curRound==0) Base.curRound = maxscore;
			GameObject listRounds = Base.getChildObjectByName(gameObject, "Rounds");
			if(listRounds != null)
			{
				foreach(Transform child in listRounds.transform)
				{
					MapRound mr = child.GetComponent<MapRound>();
					int numRound = mr.numRound;
					// Rounds past the stored scores get 0 from GetScoreLocal, so they are drawn
					// unplayed.
					mr.CheckStateRound(GetScoreLocal(numRound));
				}
			}      
			SetCameraPositionRound();
			CreatePortraitMe(maxscore);

			// Any exception in these steps lands in the catch below, which logs it and skips every
			// later step.
			Base.gameController().CheckStateChest();

			// During the three opening phases, placement and max-round marking are skipped here
			// and only the sub-phase moves to Step2.
			if(Base.GamePhase == Phases.OpenNewLevel || Base.GamePhase == Phases.OpenNewLocation || Base.GamePhase == Phases.OpenFirstLevelLocation)
			{
				Base.SubGamePhase = SubPhases.Step2;
			}
			else
			{
				SetMapRoundMax();
				ToPlacePortraitMe();
			}
			
			// Friend portraits are requested from InterfaceController by message only when logged
			// in to Facebook with the friends permission.
			if(FB.IsLoggedIn && Base.isPermissionFriends)
			{				
				Base.sendMessageToObject("InterfaceController", "GetTopLevelsPortraits");
			}
			else           
			{
				SetDefaultPortraits();                
			} 

			Base.sendMessageToObject("InterfaceController", "OnRotateSecondEvent");
		}
		catch
		{
			Debug.Log("Something went wrong");
		}
	}

	/// <summary>
	/// Levels up to scores.Count return the stored score. Any higher level returns 0 without
	/// querying ScoresController.
	/// </summary>
	private int GetScoreLocal(int level)
	{
		if(level <= DataController.instance.ScoresController.scores.Count)
		{
			return DataController.instance.ScoresController.GetScore(level);
		}
		return 0;
	}

	/// <summary>
	/// Destroys the previous portrait object first, so refreshes never stack portraits. The new one
	/// is instantiated at a fixed point until a placement method moves it.
	/// </summary>
	private void CreatePortraitMe(int round)
	{
		if(portraitMe != null && portraitMe.portrait != null) Destroy(portraitMe.portrait);
		GameObject portraitPrefab = GameObject.Find("InterfaceController").GetComponent<InterfaceController>().portrait_me;
		Vector3 positionOnMap = new Vector3(50,50,0);
		portraitMe = new Portrait(Instantiate (portraitPrefab, positionOnMap, Quaternion.identity), round, true);
	}

	private void SetDefaultPortraits()
	{
	}

	/// <summary>
	/// Skips the player's own entry. A failure while placing one friend, such as a round that is
	/// not found, is swallowed, so the remaining friends are still placed.
	/// </summary>
	public void ToPlacePortraitsFriends()
	{
		foreach(Portrait pr in portraits)
		{
			if(!pr.me)
			{
				try
				{
					pr.portrait.transform.position = GetMapRound(pr.round).transform.position;
				}
				catch {}
			}
		}
	}

	/// <summary>
	/// If the portrait's round begins a location, the portrait stands at that location's door_pivot
	/// while any of its three keys is "0". Otherwise it stands on its round.
	/// </summary>
	public void ToPlacePortraitMe()
	{
		if(portraitMe!=null)
		{
			int beginLocation = Base.gameController().BeginOfLocation(portraitMe.round);
			if(beginLocation!=0)
			{
				DataController.instance.LocationsController.GetLocationInList(beginLocation, (Response) => 
				{
					if(Response._key1 == "0" || Response._key2 == "0" || Response._key3 == "0")
					{
						portraitMe.portrait.transform.position = Base.getChildObjectByName(Base.gameController().GetLocation(beginLocation).mapObject, "door_pivot").transform.position;        
					}
					else
					{
						portraitMe.portrait.transform.position = GetMapRound(portraitMe.round).transform.position;
					}
				});
			}
			else
			{
				portraitMe.portrait.transform.position = GetMapRound(portraitMe.round).transform.position;
			}
		}
	}

	public delegate void IsAnimationEndCallback();
	/// <summary>
	/// Target is the door when a new location is opening, otherwise the portrait's round. The start
	/// point is the door in OpenFirstLevelLocation, otherwise the previous round. Stars or keys
	/// animate first, then the move, then the max-round marking and chest and location steps.
	/// </summary>
	public void MovePortraitMe()
	{        
		if(portraitMe!=null)
		{
			Vector3 movepos = new Vector3(0,0,0);
			int beginLocation = Base.gameController().BeginOfLocation(portraitMe.round);
			if(beginLocation!=0 && Base.GamePhase == Phases.OpenNewLocation)
			{
				movepos = Base.getChildObjectByName(Base.gameController().GetLocation(beginLocation).mapObject, "door_pivot").transform.position;        
			}
			else
			{       
				movepos = GetMapRound(portraitMe.round).transform.position;
			}

			if(Base.GamePhase == Phases.OpenFirstLevelLocation)
			{
				portraitMe.portrait.transform.position = Base.getChildObjectByName(Base.gameController().GetLocation(beginLocation).mapObject, "door_pivot").transform.position;        
			}
			else
			{
				// The previous round is clamped to at least 1: round 5 starts from 4, and round 1
				// starts from 1.
				portraitMe.portrait.transform.position = GetMapRound(portraitMe.round-1>0?portraitMe.round-1:1).transform.position;        
			}
			OpenStarsOrKeys(beginLocation, () => 
			{		
				portraitMe.portrait.GetComponent<TransporterComp>().MoveTo(movepos, () =>
				{
					SetMapRoundMax();
					// A nonzero booster id for the round after curRound opens that chest and
					// pushes OpenChestBooster onto the phase stack.
					int chestBooster = Base.gameController().ChestBooster(Base.curRound + 1);
					if(chestBooster!=0)
					{
						Base.gameController().GetChest(chestBooster).mapObject.GetComponent<MapChest>().SetChestOpen();
						Base.PhasesStack.Push(Phases.OpenChestBooster);
					}

					if(beginLocation!=0 && Base.GamePhase == Phases.OpenNewLocation)
					{
						Base.gameController().GetLocation(beginLocation).mapObject.GetComponent<MapLocation>().OpenKeysPlacesAnimated(() => 
						{
							// After the key places animate, the location is stored as "false" with
							// the current time and all three keys "0", and its menu is opened.
							DataController.instance.LocationsController.AddOrModify(beginLocation,"false", DateTime.Now.ToString(), "0","0","0");
							Base.GamePhase = Phases.WaitUser;
							Base.interfaceController().OpenMenu(Base.interfaceController().locationMenu).GetComponent<MenuLocation>().numLocation = beginLocation;
							Base.SubGamePhase = SubPhases.None;
						});  					
					}
					else
					{
						Base.GamePhase = Phases.WaitUser;
						Base.SubGamePhase = SubPhases.None;
					}
				});
			});
		}
		else
		{
			// Without a portrait, only the max round is marked and the sub-phase is cleared.
			SetMapRoundMax();
			Base.SubGamePhase = SubPhases.None;
		}
	}


	/// <summary>
	/// In OpenFirstLevelLocation, plays the location's key animation. Otherwise plays the previous
	/// round's star animation. The callback runs when that animation's scheduled end is reached.
	/// </summary>
	private void OpenStarsOrKeys(int beginLocation, IsAnimationEndCallback callback)
	{
		if(Base.GamePhase == Phases.OpenFirstLevelLocation)
		{		
			Base.gameController().GetLocation(beginLocation).mapObject.GetComponent<MapLocation>().OpenKeysAnimated(() => 
			{
				callback();
			});
		}
		else
		{
			GetMapRound(portraitMe.round-1>0?portraitMe.round-1:1).GetComponent<MapRound>().OpenStarsAnimated(() => 
			{
				callback();
			});
		}
	}

	/// <summary>
	/// Destroys and clears only the list; portraitMe is left as it is.
	/// </summary>
	public void DeletePortraits()
	{
		foreach(Portrait p in portraits)
		{
			Destroy(p.portrait);
		}
		portraits.Clear();
	}

	public void SetCameraPositionRound()
	{
		int max = GetMaxRound();
		GameObject.Find("Main Camera").GetComponent<CameraControllerMap>().SetCameraPosition(GetMapRound(max));
	}

	/// <summary>
	/// Uses curRound if set, else the number of scores, else 1. For example, with curRound 0 and 3
	/// scores it returns 3.
	/// </summary>
	private int GetMaxRound()
	{
		return Base.curRound != 0 ? Base.curRound : DataController.instance.ScoresController.scores.Count != 0 ? DataController.instance.ScoresController.scores.Count : 1;
	}

	/// <summary>
	/// The next round is scores.Count + 1. If it begins a location, it is marked active only when
	/// all three keys are nonzero; otherwise the location is shown closed.
	/// </summary>
	public void SetMapRoundMax()
	{
		int maxround = DataController.instance.ScoresController.scores.Count + 1;
		int beginLocation = Base.gameController().BeginOfLocation(maxround);
		if(beginLocation!=0)
		{
			DataController.instance.LocationsController.GetLocationInList(beginLocation, (Response) => 
			{
				if(Response._key1 != "0" && Response._key2 != "0" && Response._key3 != "0")
				{
					GetMapRound(maxround).GetComponent<MapRound>().SetMaxRound();
				}
				else
				{
					Base.gameController().GetLocation(beginLocation).mapObject.GetComponent<MapLocation>().SetLocationClosed();
				}
			});        
		}
		else
		{
			GetMapRound(maxround).GetComponent<MapRound>().SetMaxRound();
		}
	}
}
