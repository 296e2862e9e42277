/*
 * Pause window with buttons to resume, quit the level and switch sound and music. Each switch has
 * a red line child: a visible line means off (state 0) and a hidden line means on (state 1).
 * CheckOnOff sets the lines from the saved states when the window opens, and each tap flips the
 * line and saves the matching state.
 */
using UnityEngine;


public class MenuPause : MenuWindow {

    void Start()
    {
        OpenWindowAnim(Phases.Pause, SubPhases.None);

        CheckOnOff();

        Button(Base.getChildObjectByName(gameObject, "b_close"), () =>
        {
            // Both this and the back-to-game button set the phase back to WaitUser after the close
            // animation.
            CloseWindowAnim(() =>
            {
                Base.GamePhase = Phases.WaitUser;
            }, true);
        }, false, false);

        Button(Base.getChildObjectByName(gameObject, "b_quit_level"), () =>
        {
            // The window closes first, then InterfaceController is asked to open the exit dialog.
            CloseWindowAnim(() =>
            {
                Base.sendMessageToObject("InterfaceController", "OpenExit");
            }, false);
        }, true, true);

        Button(Base.getChildObjectByName(gameObject, "b_back_to_game"), () =>
        {
            CloseWindowAnim(() =>
            {
                Base.GamePhase = Phases.WaitUser;
            }, false);
        }, true, true);

        Button(Base.getChildObjectByName(gameObject, "b_sound_off"), () =>
        {
            GameObject redLine = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_sound_off"),"bb_redline");
            // The line's visibility is the current state: a visible line means sound was off, so
            // the tap turns it on and saves 1.
            if(redLine.GetComponent<Renderer>().enabled) 
            { 
                redLine.GetComponent<Renderer>().enabled = false; 
                Base.dataController().SetSoundState(1);
            } else 
            { 
                redLine.GetComponent<Renderer>().enabled = true; 
                Base.dataController().SetSoundState(0);
            }
        }, true, true);


        Button(Base.getChildObjectByName(gameObject, "b_music_off"), () =>
        {
            GameObject redLine = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_music_off"),"bb_redline");
            // Music also calls MusicOnOff with the same value, so playback changes now and not
            // only the saved setting.
            if(redLine.GetComponent<Renderer>().enabled) 
            { 
                redLine.GetComponent<Renderer>().enabled = false; 
                Base.dataController().SetMusicState(1);
                
                Base.gameController().MusicOnOff(1);
            } else 
            { 
                redLine.GetComponent<Renderer>().enabled = true; 
                Base.dataController().SetMusicState(0);

                Base.gameController().MusicOnOff(0);
            }
        }, true, true);
    }

    void CheckOnOff()
    {
        GameObject redLine = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_music_off"),"bb_redline");
        // Any saved value other than 1 shows the red line.
        if(Base.dataController().GetMusicState() == 1) 
        { 
            redLine.GetComponent<Renderer>().enabled = false; 
        } else 
        { 
            redLine.GetComponent<Renderer>().enabled = true; 
        }
        redLine = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_sound_off"),"bb_redline");
        if(Base.dataController().GetSoundState() == 1) 
        { 
            redLine.GetComponent<Renderer>().enabled = false; 
        } else 
        { 
            redLine.GetComponent<Renderer>().enabled = true; 
        }
    }
}
