/*
 * Drives the power-up button: OnEnable picks blue with the magnet sprite or red with the climb
 * sprite from the player's autopilot type and stores that colour, and Update fills by remaining
 * charge, hides at zero and pulses once full.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;

public class SpecialButton : MonoBehaviour
{

	public Image fill;
	public Image icon;
	public Color red;
	public Color blue;
	public Color neutral;
	Color current;

	private CanvasGroup cg;

	void Awake()
	{
		cg = GetComponent<CanvasGroup>();
	}

	void OnEnable()
	{
		// Without an ArrayControl the button keeps its inspector colour, and Update does nothing.
		if (ArrayControl.instance == null) { current = fill.color; return; }
		if (ArrayControl.instance.player.player.power.tipo == Autopilot.Type.Iman)
		{
			fill.color = blue;
			icon.sprite = Shop.instance.spriteMagnet;
		}
		else
		{
			fill.color = red;
			icon.sprite = Shop.instance.spriteClimb;
		}

		current = fill.color;
	}

	void Update()
	{
		if (ArrayControl.instance == null) return;
		fill.fillAmount = ArrayControl.instance.player.player.power.Remaining();
		if (ArrayControl.instance.player.player.power.Remaining() == 0f)
		{
			cg.alpha = 0f;
		}
		else
		{
			cg.alpha = 1f;
		}
		if (ArrayControl.instance.player.player.power.Remaining() >= 1f)
		{
			// At full charge the scale swings between 0.9 and 1.1 and the colour oscillates
			// between the stored colour and neutral.
			transform.localScale = Vector3.one + Mathf.Sin(Time.time * 6f) * Vector3.one * 0.1f;
			fill.color = Color.Lerp(current, neutral, (1f + Mathf.Sin(Time.time * 9f)) / 2f);
		}
		else
		{
			transform.localScale = Vector3.one;
			fill.color = current;
		}
    }
}
