/*
 * Two-language text switcher: each Traduccion registers in a static list, Init picks the saved or
 * system language, and ChangeLang rewrites every registered Text with its English or Spanish
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Traduccion : MonoBehaviour
{
	public enum Languages
	{
		English,
		Spanish
	}


	static public Languages currentLang;
	static public bool init = false;

	[TextArea(1, 3)]
	public string English;

	[TextArea(1, 3)]
	public string Spanish;

	Text texto;
	static public List<Traduccion> traducciones = new List<Traduccion>();

	static public void Init()
	{
		// System language names such as English or Spanish match the enum members; any other
		// language, or an unknown saved value, falls back to English.
		string lenguaje = Application.systemLanguage.ToString();
		if (PlayerPrefs.HasKey("lang")) lenguaje = PlayerPrefs.GetString("lang");
		if (Enum.IsDefined(typeof(Languages), lenguaje))
		{
			currentLang = (Languages)Enum.Parse(typeof(Languages), lenguaje);
		}
		else
		{
			currentLang = Languages.English;
		}
		init = true;
		// FindObjectsOfTypeAll also returns inactive objects, whose Awake has not run, so they are
		// registered here too.
		Traduccion[] t = Resources.FindObjectsOfTypeAll<Traduccion>();
		foreach (Traduccion trad in t)
		{
			if (!traducciones.Contains(trad)) traducciones.Add(trad);
		}
	}

    void Awake()
    {
		if (!traducciones.Contains(this)) traducciones.Add(this);
        texto = GetComponent<Text>();
    }

	static public void ChangeLang()
	{
		// Texts of an unloaded scene are destroyed and compare equal to null.
		traducciones.RemoveAll(t => t == null);
		foreach (Traduccion t in traducciones)
		{
			t.Change();
		}
	}

    public void Change()
	{
		// Objects found by Init may never have run Awake, so the Text is fetched on first use.
		if (texto == null) texto = GetComponent<Text>();

		if (currentLang == Languages.English) texto.text = English;
		if (currentLang == Languages.Spanish) texto.text = Spanish;
	}

	static public void SetEnglish()
	{
		currentLang = Languages.English;
		PlayerPrefs.SetString("lang", "English");
		ChangeLang();
	}

	static public void SetSpanish()
	{
		currentLang = Languages.Spanish;
		PlayerPrefs.SetString("lang", "Spanish");
		ChangeLang();
	}
}
