/*
 * Shows text looked up by localizationId, formatted with localizationParams when any are set.
 * LocalizationManager calls Refresh on it after a language change.
 */
using UnityEngine;
using System;

public class LocalizedLabel : FontLabel
{
	public string text
    {
		get { return display.text; }
		set { display.text = value; }
	}

	public string localizationId;
	public string[] localizationParams;

	string setText;


	public override void Refresh()
    {
		base.Refresh();

		RefreshText();
	}

	/// <summary>
	/// Keeps the previously set parameters.
	/// </summary>
	public void Refresh(string id)
    {
		localizationId = id;
		Refresh();
	}

	public void Refresh(string id, params string[] locParams)
    {
		localizationId = id;
		localizationParams = locParams;
		Refresh();
	}

	
	void RefreshText()
	{
		LocalizedText loc = LocalizationManager.Get(localizationId);

		if (loc != null)
		{
			// An empty parameter array shows the raw text; a bad format shows "#FOARGH" and an
			// unknown id shows "#ARGH", the same markers GetText uses.
			if (localizationParams.Length == 0)
			{
				setText = loc.text;
					display.text = setText;
			}
			else
			{
				try
				{

					display.text = string.Format(loc.text, localizationParams);
				}
				catch (Exception)
				{
					display.text = "#FOARGH";
				}
			}
		}
		else
		{
			display.text = "#ARGH";
		}
	}

	void EditorRefresh()
	{
	}

	string GetTag()
	{
		return "[" + typeof(LocalizedLabel).Name + "] ";
	}
}
