/*
 * Map marker for one numbered round. Its star thresholds and type come from
 * GameController.rounds[numRound - 1]. It shows up to three stars for a score and swaps the sprite
 * for played or unplayed, boss or default. SetMaxRound highlights it as the active round with a
 * sun object. It can animate earned stars and then call back. A tap in WaitUser sets Base.curRound
 * and sends OpenLevelDetails once the round is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapRound : MonoBehaviour {

	/// <summary>
	/// 1-based, so round n reads rounds[n - 1].
	/// </summary>
	public int numRound;
    private GameController gamecontroller;
    ButtonClass Buttons = new ButtonClass();

    void OnEnable () 
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

	void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void Start () 
    {
        Buttons.Button(gameObject, () =>
		{
            if (Base.GamePhase == Phases.WaitUser)
            {
                // Round 1 always opens. Later rounds need a positive score on the previous round,
                // and a round that begins a location also needs all three of that location's keys
                // nonzero.
                if (numRound > 1)
                {
                    int beginLocation = Base.gameController().BeginOfLocation(numRound);

                    if (beginLocation != 0)
                    {
                        DataController.instance.LocationsController.GetLocationInList(beginLocation, (Response) =>
                        {
                            if (Response._key1 != "0" && Response._key2 != "0" && Response._key3 != "0" && DataController.instance.ScoresController.GetScore(numRound - 1) > 0)
                            {
								Base.curRound = numRound;
                                Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
                            }
                        });
                    }
                    else if (DataController.instance.ScoresController.GetScore(numRound - 1) > 0)
                    {
						Base.curRound = numRound;
                        Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
                    }
                }
                else
                {
					Base.curRound = numRound;
                    Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
                }
            }           
		}, false, false, TouchButtonTrigger.EndedByCollider);
    }

    /// <summary>
    /// SetMaxRound and OpenStarsAnimated use this cached field, so they depend on it being filled
    /// here or by CheckStateRound.
    /// </summary>
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();
    }

    /// <summary>
    /// Each star is shown when the score reaches its threshold. With thresholds 100, 200 and 300, a
    /// score of 250 shows stars 1 and 2 and hides star 3.
    /// </summary>
    public void CheckStateRound(int score)
    {
        gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();
        int star1 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star1;
        int star2 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star2;
        int star3 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star3;
		RoundType type = gamecontroller.rounds[numRound - 1].GetComponent<Round>().typround;
    
        if(score < star1) 
        {
            Base.getChildObjectByName(gameObject, "round_star1").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;                   
        }        
        else
        {
            Base.getChildObjectByName(gameObject, "round_star1").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        }

        if(score < star2)
        {
            Base.getChildObjectByName(gameObject, "round_star2").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }
        else
        {
            Base.getChildObjectByName(gameObject, "round_star2").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        }

        if(score < star3)
        {
            Base.getChildObjectByName(gameObject, "round_star3").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }
        else
        {
            Base.getChildObjectByName(gameObject, "round_star3").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        }

        // Any positive score counts as played; the boss type picks its sprite from a separate
        // atlas.
        if(score > 0)
        {
			if(type!=RoundType.Boss)gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "map_round_on");
			if(type==RoundType.Boss)gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu03", "map_round_on_boss");
        }
        else
        {
			if(type!=RoundType.Boss)gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "map_round_off");
			if(type==RoundType.Boss)gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu03", "map_round_off_boss");
        }
		// Map.ScoresLocalSynchro runs this for each round before SetMapRoundMax, so the sun ends
		// up on the marked round.
		if(sun != null) Destroy(sun);
	}
	private void GetScoreCallback(DataResult sdata)
	{
	}
	GameObject sun;
	/// <summary>
	/// Only Default and Boss types get an active sprite; any other type keeps its current sprite.
	/// The sun is replaced either way.
	/// </summary>
	public void SetMaxRound()
	{
		RoundType type = gamecontroller.rounds[numRound - 1].GetComponent<Round>().typround;
		if(type==RoundType.Default)
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu02", "map_round_active");
		}
		if(type==RoundType.Boss)
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu03", "map_round_active_boss");
		}
		if(sun != null) Destroy(sun);
		sun = Instantiate (gamecontroller.roundsun, gameObject.transform.position,Quaternion.identity);
	}

	IsAnimationEndCallback animendcallback;
	public delegate void IsAnimationEndCallback();
	/// <summary>
	/// Hides all three stars, then plays only the earned ones. With all three earned: star 1 at
	/// once, star 2 at 0.8 s, star 3 at 1.5 s, callback at 2.9 s. With only star 1 earned, the
	/// callback comes at 1.5 s.
	/// </summary>
	public void OpenStarsAnimated(IsAnimationEndCallback animcallback)
    {		
		animendcallback = animcallback;
		Base.getChildObjectByName(gameObject, "round_star1").transform.localScale = new Vector3(0,0,0);
		Base.getChildObjectByName(gameObject, "round_star2").transform.localScale = new Vector3(0,0,0);
		Base.getChildObjectByName(gameObject, "round_star3").transform.localScale = new Vector3(0,0,0);
		int star1 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star1;
        int star2 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star2;
        int star3 = gamecontroller.rounds[numRound - 1].GetComponent<Round>().grid.star3;
		float timeNextAnim = 0.1f;

		if(DataController.instance.ScoresController.GetScore(numRound) >= star1)
		{
			PlayStar1();
			timeNextAnim += 0.7f;
		}
		if(DataController.instance.ScoresController.GetScore(numRound) >= star2)
		{
			Invoke("PlayStar2", timeNextAnim);
			timeNextAnim += 0.7f;
		}
		if(DataController.instance.ScoresController.GetScore(numRound) >= star3)
		{
			Invoke("PlayStar3", timeNextAnim);
			timeNextAnim += 0.7f;
		}
		
		timeNextAnim += 0.7f;
		Invoke("AnimCallback", timeNextAnim);
    }

	/// <summary>
	/// Runs through Invoke by name and calls the callback stored by the most recent
	/// OpenStarsAnimated.
	/// </summary>
	private void AnimCallback()
	{
		animendcallback();
	}

	private void PlayStar1()
	{
		Base.getChildObjectByName(gameObject, "round_star1").GetComponent<Animation>().Play();
	}
	private void PlayStar2()
	{
		Base.getChildObjectByName(gameObject, "round_star2").GetComponent<Animation>().Play();
	}
	private void PlayStar3()
	{
		Base.getChildObjectByName(gameObject, "round_star3").GetComponent<Animation>().Play();
	}
}
