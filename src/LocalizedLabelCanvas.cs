/*
 * Canvas counterpart of the localized label: looks up text by localizationId and formats it with
 * localizationParams. Refreshed by LocalizationManager after language switches.
 */
using UnityEngine;
using System;

public class LocalizedLabelCanvas : FontLabelCanvas
{
	public string text
	{
		get { return display.text; }
		set { display.text = value; }
	}

	public string localizationId;
	public string[] localizationParams;


	public override void Refresh()
	{
		// Refreshes the base label first, then applies the localized text.
		base.Refresh();

		RefreshText();
	}

	/// <summary>
	/// The previously stored parameters are still used.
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
			// No parameters means the raw text; a bad format shows "#FOARGH" and an unknown id
			// shows "#ARGH".
			if (localizationParams.Length == 0)
			{
					display.text = loc.text;
			}
			else
			{
				try
				{

					display.text = String.Format(loc.text, localizationParams);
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
