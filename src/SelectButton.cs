/*
 * Drives one shop button through four looks (select, selected, buy, and a greyed "undefined" state
 * with all three hidden), fading a CanvasGroup and tinting an Image. Select, Buy and Undefined
 * stop any running fade, set target and start the matching coroutine, which moves the shared val
 * toward target once per frame. Update reuses val to tint the image and allows clicks only at full
 * opacity. It also swaps select and selected depending on whether the carousel's nearest character
 * is the active one, and shows that character's price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;

public class SelectButton : MonoBehaviour
{
	public GameObject select;
	public GameObject selected;
	public GameObject buy;
	public GameObject undefined;
	public Text precio;
	public Image img;
	public CanvasGroup cGroup;
	public Color sColor;
	public Color bColor;
	bool undef;
	/// <summary>
	/// Fade progress in 0..1, shared by every coroutine and by Update; it is also the lerp factor
	/// for the tint.
	/// </summary>
	float val = 1;
	float target = 1;
	bool change = true;
	public void Undefined()
	{
		// All three state objects hidden means the button is already undefined, so there is
		// nothing to fade out.
		if(!buy.activeSelf && !select.activeSelf && !selected.activeSelf) 
		return;
		// A new state stops the fade still running, so two fades never fight over val and color.
		StopAllCoroutines();
		// The coroutine clears change on its first synchronous step, so the loop condition !change
		// holds once it starts.
		change = true;
		target = 0;
		StartCoroutine(Co_Undefined());
	}

	public void Select()
	{
		// Selected counts as the select state too, so an owned, already active character does not
		// restart the fade.
		if(select.activeSelf || selected.activeSelf) 
		return;
		StopAllCoroutines();
		change = true;
		target = 1;
		StartCoroutine(Co_Select());
	}
	public void Buy()
	{
		if(buy.activeSelf) 
		return;
		StopAllCoroutines();
		change = true;
		target = 1;
		StartCoroutine(Co_Buy());
	}

	IEnumerator Co_Select()
	{
		selected.SetActive(false);
		select.SetActive(true);
		buy.SetActive(false);
		img.color = Color.Lerp(img.color,sColor,val);
		if(change)
		{
			change = false;
		}
		while (val < target && !change) 
		{	
			// Raising val by deltaTime takes about one second to go from 0 to 1, whatever the
			// frame rate.
			val+=Time.deltaTime;
			val = Mathf.Clamp01(val);		
			img.color = Color.Lerp(img.color,sColor,val);
			cGroup.alpha = val;
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator Co_Undefined()
	{
		select.SetActive(false);
		selected.SetActive(false);
		buy.SetActive(false);
		if(change)
		{
			change = false;
		}
		while (val > target && !change) 
		{
		yield return new WaitForEndOfFrame();
			// Three times faster than the fade-in: from 1 to 0 takes about a third of a second.
			val-=Time.deltaTime * 3;
			val = Mathf.Clamp01(val);		
			img.color = Color.Lerp(img.color,Color.grey,1-val);
			cGroup.alpha = val;
		}

	}

	IEnumerator Co_Buy()
	{
		select.SetActive(false);
		selected.SetActive(false);
		buy.SetActive(true);
		img.color = Color.Lerp(img.color,bColor,val);
		if(change)
		{
			change = false;
		}
		while (val < target && !change) 
		{
			yield return new WaitForEndOfFrame();
			val+=Time.deltaTime;
			val = Mathf.Clamp01(val);		
			img.color = Color.Lerp(img.color,bColor,val);
			cGroup.alpha = val;
		}
	}
	void Update()
	{
		if(buy.activeSelf)
		{
			img.color = Color.Lerp(img.color,bColor,val);
		}
		else
		{
			img.color = Color.Lerp(img.color,sColor,val);
		}
		// Clamp01 lets val reach exactly 1, so clicks re-enable only once the fade-in has fully
		// finished.
		cGroup.interactable = val == 1;

		// Turns select into selected when the centered character is the active one; the next check
		// turns it back when the carousel moves away.
		if(select.activeSelf && Shop.instance.NearestName() == Shop.instance.active._name)
		{
			selected.SetActive(true);
			select.SetActive(false);
		}

		if(selected.activeSelf && Shop.instance.NearestName() != Shop.instance.active._name)
		{
			selected.SetActive(false);
			select.SetActive(true);
		}

		// The price label is optional; when present it shows the nearest character's diamantes
		// every frame.
		if(precio != null)
		{
			precio.text = Shop.instance.GetCharacter(Shop.instance.NearestName()).diamantes.ToString();
		}
	}
}
