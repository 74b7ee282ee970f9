/*
 * Opens the platform leaderboard when the local user is signed in, otherwise starts sign-in and
 * records the result in APICom, registering with the server on success. Each click also disables
 * the button for one second against repeated presses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class ScoreBtn : MonoBehaviour {

    Button boton;
    static System.Action<bool> pq;

    void Awake()
    {        
        boton = GetComponent<Button>();
    }

	
    public void Click()
    {
        StartCoroutine(AvoidMultiple());        
        if (Social.localUser.authenticated)
            Social.ShowLeaderboardUI();
        else
            Social.localUser.Authenticate((bool success) =>
            {
                // handle success or failure
                if (success)
                {
                    APICom.instance.storeID = Social.localUser.id;
                    APICom.instance.storeStatus = APICom.Status.Connected;
                    APICom.instance.RegisterServer();                    
                }
                else
                {
                    APICom.instance.storeStatus = APICom.Status.Disconnected;                    
                }
            });
    }

    IEnumerator AvoidMultiple()
    {
        if (boton != null)
        {
            boton.interactable = false;
            yield return new WaitForSeconds(1f);
            boton.interactable = true;
        }
        else
        {
            // If Awake found no Button, it is looked up again here and this click gets no
            // one-second lock.
            boton = GetComponent<Button>();
        }

        yield return null;
    }
}
