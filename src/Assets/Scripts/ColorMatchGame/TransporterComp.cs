/*
 * Moves its GameObject to a target point the same way as Transporter, with a faster default start
 * speed and slower growth. Unlike Transporter, it keeps the object after arrival and fires the
 * callback once per MoveTo. Because isMoving stays 2, Update keeps reaching the arrival branch on
 * every later frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;


public class TransporterComp : MonoBehaviour
{
    private float speed = 0.0f;
    private float startTime;
    private Vector3 spritePosition;
    private Vector3 spriteDestination;
    private int isMoving = 0;
    private float journeyLength;
    private IsMovedCallback movedone = null;
    /// <summary>
    /// Guards the callback because the arrival branch runs again on each later frame; without it
    /// the callback would fire every frame.
    /// </summary>
    private bool ismovedone;

    public delegate void IsMovedCallback();

    public float chipSpeed = 1.8f;
    public float acceleration = 0.05f;

    void Update()
    {
        if (isMoving == 2)
        {
            // With chipSpeed 1.8 and acceleration 0.05, speed is 1.85 on the first moving frame
            // and 1.9 on the second.
            speed = speed + acceleration;
            float distCovered = (Time.time - startTime) * speed;
            if (journeyLength != 0)
            {
                float fracJourney = distCovered / journeyLength;
                gameObject.transform.position = Vector3.Lerp(spritePosition, spriteDestination, fracJourney);
            }
            if (gameObject.transform.position == spriteDestination)
            {
                if (Base.gameController().curRound != null)
                {
                    // While a round exists, this removal repeats on every frame after arrival.
                    Base.currentRound().animdelay.Remove(gameObject);
                }
                if (!ismovedone)
                {
                    ismovedone = true;
                    movedone();
                }
            }
        }
    }

    public void MoveTo(Vector3 to, IsMovedCallback callback)
    {
        movedone = callback;
        // Cleared so that a new move, even for an object that already arrived, fires its own
        // callback.
        ismovedone = false;
        if (Base.gameController().curRound != null)
        {
            Base.currentRound().animdelay.Add(gameObject);
        }
        spritePosition = gameObject.transform.position;
        spriteDestination = to;
        startTime = Time.time;
        journeyLength = Vector3.Distance(spritePosition, spriteDestination);
        speed = chipSpeed;
        isMoving = 2;
    }
}
