/*
 * One mission row: a name, "value/condition" progress text, a tick shown once the value reaches
 * the condition, and an icon. The string overloads set the name directly; the MissionType overload
 * uses a localized name for the type and shows float values.
 */
using UnityEngine;

public class MissionUI : MonoBehaviour
{
	[SerializeField] TextMesh _Name;
	[SerializeField] TextMesh _Progress;
	[SerializeField] GameObject _Tick;
	[SerializeField] SpriteRenderer _Sprite;
	[SerializeField] GameObject bg;
	
	public MissionType missionType;
	
	public void Set(string name, int condition, int value, Sprite sp)
	{
		// A null sprite keeps the current one.
		if(sp)
		{
			_Sprite.sprite = sp;
		}
		
		_Name.text = name;
		SetProgress(value, condition);
	}
	
	public void Set(string name, float condition, float value, Sprite sp)
	{	
		// Mathf.RoundToInt sends halves to the even integer, so 2.5 becomes 2.
		Set(name, Mathf.RoundToInt(condition), Mathf.RoundToInt(value), sp);
	}
	
	public void Set(float condition, float value, Sprite sp, MissionType _missionType)
	{
		switch(_missionType)
		{
		case MissionType.OVERTAKE:
			_Name.text = LocalizationManager.GetText("gameplay_missions_overtake");
			break;
		case MissionType.ONE_WHEEL:
			_Name.text = LocalizationManager.GetText("gameplay_missions_oneWheel");
			break;
		case MissionType.WRONG_WAY:
			_Name.text = LocalizationManager.GetText("gameplay_missions_wrongWay");
			break;
		// AI rows move the icon to x = 293.8 and hide the progress text.
		case MissionType.AI:
			_Name.text = LocalizationManager.GetText("opponent_quest_daily");
			Vector3 spritePos = _Sprite.transform.localPosition;
			spritePos.x = 163.8f + 130.0f;
			_Sprite.transform.localPosition = spritePos;
			_Progress.gameObject.SetActive(false);
			_Tick.gameObject.SetActive(false);
			break;
		}
		
		missionType = _missionType;
		
		_Sprite.sprite = sp;
		// Floats are printed in default format, e.g. "3/5", or "2.5/5" for fractions.
		_Progress.text = string.Format("{0}/{1}", value, condition);
		_Tick.SetActive(value >= condition);
	}
	
	public void SetProgress(int value, int condition)
	{
		_Progress.text = string.Format("{0}/{1}", value, condition);
		_Tick.SetActive(value >= condition);
	}
}
