/*
 * Settings window for sound, music, Facebook login and going back to the main menu. Start sets the
 * Facebook button's text, draws the red lines from the saved states, then wires the buttons. Each
 * audio switch flips its saved state in DataController and redraws the lines through
 * CheckRedLines. The red line renderers are found on first use and cached in fields.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using Facebook.Unity;

public class MenuSettings : MenuWindow {

    /// <summary>
    /// Filled on first use by GetMusicRedLine and GetSoundRedLine.
    /// </summary>
    private Renderer redline_Music;
	private Renderer redline_Sound;

    void Start() 
    {
        OpenWindowAnim(Phases.Settings, SubPhases.None);

        ConnectOrDisconnect();
        CheckRedLines();

        Button(Base.getChildObjectByName(gameObject,"b_close" ), () =>
        {
            if (Base.GamePhase == Phases.Settings)
            {
                CloseWindowAnim();              
            }
        }, false, false);

        Button(Base.getChildObjectByName(gameObject,"b_sound_off"), () =>
        {
            // A 0 becomes 1 and any other value becomes 0.
            if (DataController.instance.GetSoundState() == 0) { DataController.instance.SetSoundState(1); } else { DataController.instance.SetSoundState(0); }
			CheckRedLines();
        }, true, true);

        Button(Base.getChildObjectByName(gameObject,"b_music_off"), () =>
        {
            // Music also goes through MusicOnOff, so playback follows the new setting at once.
            if (DataController.instance.GetMusicState() == 0) { DataController.instance.SetMusicState(1); Base.gameController().MusicOnOff(1);} else { DataController.instance.SetMusicState(0); Base.gameController().MusicOnOff(0);}
			CheckRedLines();
        }, true, true);

        Button(Base.getChildObjectByName(gameObject,"b_mainmenu"), () =>
        {
            CloseWindowAnim(() =>
            {
                // Loads the scene named Load after the close animation.
                SceneManager.LoadScene("Load");
            }, false);
        }, true, true);  

        Button(Base.getChildObjectByName(gameObject,"fb_b_disconnect"), () =>
        {
            // The same button logs out when logged in and logs in otherwise; ConnectOrDisconnect
            // gives it the matching text.
            if (FB.IsLoggedIn)
            {
                Base.sendMessageToObject("InterfaceController", "CallFBLogout");
            } else
            {
                Base.sendMessageToObject("InterfaceController", "CallFBLogin");
            }
            CloseWindowAnim();
        }, true, true);
    }
    /// <summary>
    /// Moves both audio buttons down by 0.45 world units and keeps their x and z.
    /// </summary>
    void AudioSettingsPositionDown()
    {
        GameObject musicButton = Base.getChildObjectByName(gameObject, "b_music_off");
        GameObject soundButton = Base.getChildObjectByName(gameObject, "b_sound_off");

        musicButton.transform.position = new Vector3(musicButton.transform.position.x, musicButton.transform.position.y - 0.45f, musicButton.transform.position.z);
        soundButton.transform.position = new Vector3(soundButton.transform.position.x, soundButton.transform.position.y - 0.45f, soundButton.transform.position.z);
    }

	void ConnectOrDisconnect()
    {
        TextMesh textMesh = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "fb_b_disconnect"),"text").GetComponent<TextMesh>();

        if(FB.IsLoggedIn)
        {
            textMesh.text = "Disconnect";
        } else {
            textMesh.text = "  Connect";
        }
    }

	/// <summary>
	/// State 1 hides a line (on); any other value shows it (off).
	/// </summary>
	void CheckRedLines()
	{
		if(DataController.instance.GetMusicState() == 1)
		{
			GetMusicRedLine().enabled = false;
		}else
		{
			GetMusicRedLine().enabled = true;
		}
		
		if(DataController.instance.GetSoundState() == 1)
		{
			GetSoundRedLine().enabled = false;
		}else
		{
			GetSoundRedLine().enabled = true;
		}
	}

	/// <summary>
	/// Returns the cached renderer, or looks it up and caches it; if none is found it logs an error
	/// and returns null.
	/// </summary>
	Renderer GetMusicRedLine()
	{
		if (this.redline_Music != null) 
		{
			return this.redline_Music;
		}
		this.redline_Music = 
			Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_music_off"),"bb_redline").GetComponent<Renderer>();
		if (this.redline_Music != null) 
		{
			return this.redline_Music;
		}
		Debug.LogError("Can't find 'redLine' in Music's button");
		return null;
	}

	Renderer GetSoundRedLine()
	{
		if (this.redline_Sound != null) 
		{
			return this.redline_Sound;
		}
		this.redline_Sound = 
			Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_sound_off"),"bb_redline").GetComponent<Renderer>();
		if (this.redline_Sound != null) 
		{
			return this.redline_Sound;
		}
		Debug.LogError("Can't find 'redLine' in Sound's button");
		return null;
	}

    void DisconnectOff()
    {
        // Hides the Facebook connect button.
        Base.getChildObjectByName(gameObject, "fb_b_disconnect").SetActive(false);
    }

    void MainMenuOff()
    {
        Base.getChildObjectByName(gameObject, "b_mainmenu").SetActive(false);
    }

    /// <summary>
    /// Gives the same result as CheckRedLines, but looks up both red lines on every call without
    /// the cache.
    /// </summary>
    void CheckOnOff()
    {
        GameObject redLine = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_music_off"),"bb_redline");
        if(DataController.instance.GetMusicState() == 1) 
        { 
            redLine.GetComponent<Renderer>().enabled = false; 
        } else 
        { 
            redLine.GetComponent<Renderer>().enabled = true; 
        }
        redLine = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_sound_off"),"bb_redline");
        if(DataController.instance.GetSoundState() == 1) 
        { 
            redLine.GetComponent<Renderer>().enabled = false; 
        } else 
        { 
            redLine.GetComponent<Renderer>().enabled = true; 
        }
    }
}
