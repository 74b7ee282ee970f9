/*
 * Plays the ticking sound while the slider is low: it starts below a quarter of the maximum and
 * stops above a third, and the gap keeps it from toggling every frame near one threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;

public class TicTac : MonoBehaviour
{

	AudioSource audioSource;
	Slider slider;

    void Start()
    {
		audioSource = GetComponent<AudioSource>();
		slider = GetComponent<Slider>();
    }

    void Update()
    {
		if (!GameController.instance.inGame) return;
        if (audioSource.isPlaying)
		{
			if ((slider.value / slider.maxValue) > .33f)
			{
				audioSource.Stop();
			}
		}
		else
		{
			if ((slider.value / slider.maxValue) < 0.25f)
			{
				audioSource.Play();
			}
		}
    }
}
