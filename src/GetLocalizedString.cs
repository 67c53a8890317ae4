/*
 * Fills the TextMesh on the same object with one localized string, chosen by the inspector-set
 * LocalizedString value and read from the matching field on Lang.instance. Awake does the lookup
 * when the object wakes. When initializeOnEnable is set, OnEnable runs the same lookup again, so
 * the text takes whatever Lang.instance holds at that moment. An enum value with no case throws
 * instead of leaving the text unchanged without notice.
 */
using UnityEngine;

/// <summary>
/// Because of this attribute, Unity adds a TextMesh when this script is added, so the GetComponent
/// call in Awake finds one.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class GetLocalizedString : MonoBehaviour {
	
	/// <summary>
	/// The key picked in the inspector. Each value maps to the Lang.instance field of the same name
	/// in Awake's switch.
	/// </summary>
	public LocalizedString text;
	/// <summary>
	/// False means the text is set once in Awake. True repeats the lookup on every enable, so
	/// disabling and re-enabling the object refreshes the text.
	/// </summary>
	public bool initializeOnEnable = false;

	/// <summary>
	/// On first activation Unity calls Awake before OnEnable, so with the flag set the text is
	/// assigned twice. Each later re-enable assigns it once.
	/// </summary>
	void OnEnable() {
		if (initializeOnEnable) {
			// Awake is called here as a plain method. It only re-runs the switch and is not a
			// lifecycle event.
			Awake();
		}
	}

	/// <summary>
	/// Lang.instance is read at wake time, so it has to be usable before this object wakes,
	/// including objects active in the first loaded scene.
	/// </summary>
	void Awake() {
		var textMesh = GetComponent<TextMesh>();
		// Each case copies one string. For example, text = LocalizedString.play assigns
		// Lang.instance.play to textMesh.text. A new enum member needs its own case here, or the
		// default branch throws.
		switch(text) {
			case LocalizedString.logIn:
				textMesh.text = Lang.instance.logIn;
				break;
			case LocalizedString.loading:
				textMesh.text = Lang.instance.loading;
				break;
			case LocalizedString.dailyRewards:
				textMesh.text = Lang.instance.dailyRewards;
				break;
			case LocalizedString.claim:
				textMesh.text = Lang.instance.claim;
				break;
			case LocalizedString.extraCar:
				textMesh.text = Lang.instance.extraCar;
				break;
			case LocalizedString.followUs:
				textMesh.text = Lang.instance.followUs;
				break;
			case LocalizedString.get100:
				textMesh.text = Lang.instance.get100;
				break;
			case LocalizedString.settings:
				textMesh.text = Lang.instance.settings;
				break;
			case LocalizedString.play:
				textMesh.text = Lang.instance.play;
				break;
			case LocalizedString.music:
				textMesh.text = Lang.instance.music;
				break;
			case LocalizedString.sound:
				textMesh.text = Lang.instance.sound;
				break;
			case LocalizedString.graphics:
				textMesh.text = Lang.instance.graphics;
				break;
			case LocalizedString.steer:
				textMesh.text = Lang.instance.steer;
				break;
			case LocalizedString.acceleration:
				textMesh.text = Lang.instance.acceleration;
				break;
			case LocalizedString.doubleCash:
				textMesh.text = Lang.instance.doubleCash;
				break;
			case LocalizedString.doublesEarnedCash:
				textMesh.text = Lang.instance.doublesEarnedCash;
				break;
			case LocalizedString.noMoreAds:
				textMesh.text = Lang.instance.noMoreAds;
				break;
			case LocalizedString.doubleCashNoAds:
				textMesh.text = Lang.instance.doubleCashNoAds;
				break;
			case LocalizedString.watchMovie:
				textMesh.text = Lang.instance.watchMovie;
				break;
			case LocalizedString.get800:
				textMesh.text = Lang.instance.get800;
				break;
			case LocalizedString.upgrades:
				textMesh.text = Lang.instance.upgrades;
				break;
			case LocalizedString.speed:
				textMesh.text = Lang.instance.speed;
				break;
			// The Capital members are separate keys from steering and braking further down, and
			// each reads its own Lang field.
			case LocalizedString.steeringCapital:
				textMesh.text = Lang.instance.steeringCapital;
				break;
			case LocalizedString.brakingCapital:
				textMesh.text = Lang.instance.brakingCapital;
				break;
			case LocalizedString.paint:
				textMesh.text = Lang.instance.paint;
				break;
			case LocalizedString.tires:
				textMesh.text = Lang.instance.tires;
				break;
			case LocalizedString.speedAcc:
				textMesh.text = Lang.instance.speedAcc;
				break;
			case LocalizedString.steering:
				textMesh.text = Lang.instance.steering;
				break;
			case LocalizedString.braking:
				textMesh.text = Lang.instance.braking;
				break;
			case LocalizedString.choose:
				textMesh.text = Lang.instance.choose;
				break;
			case LocalizedString.oneLine:
				textMesh.text = Lang.instance.oneLine;
				break;
			case LocalizedString.twoLine:
				textMesh.text = Lang.instance.twoLine;
				break;
			case LocalizedString.timeChallenge:
				textMesh.text = Lang.instance.timeChallenge;
				break;
			case LocalizedString.freeMode:
				textMesh.text = Lang.instance.freeMode;
				break;
			case LocalizedString.dailyQuest:
				textMesh.text = Lang.instance.dailyQuest;
				break;
			case LocalizedString.bestScore:
				textMesh.text = Lang.instance.bestScore;
				break;
			case LocalizedString.freeModeCapital:
				textMesh.text = Lang.instance.freeModeCapital;
				break;
			case LocalizedString.trafficDensity:
				textMesh.text = Lang.instance.trafficDensity;
				break;
			case LocalizedString.ok:
				textMesh.text = Lang.instance.ok;
				break;
			case LocalizedString.back:
				textMesh.text = Lang.instance.back;
				break;
			case LocalizedString.locations:
				textMesh.text = Lang.instance.locations;
				break;
			case LocalizedString.suburbs:
				textMesh.text = Lang.instance.suburbs;
				break;
			case LocalizedString.desert:
				textMesh.text = Lang.instance.desert;
				break;
			case LocalizedString.snow:
				textMesh.text = Lang.instance.snow;
				break;
			case LocalizedString.nightCity:
				textMesh.text = Lang.instance.nightCity;
				break;
			case LocalizedString.rememberBrake:
				textMesh.text = Lang.instance.rememberBrake;
				break;
			case LocalizedString.over100text:
				textMesh.text = Lang.instance.over100text;
				break;
			case LocalizedString.continueText:
				textMesh.text = Lang.instance.continueText;
				break;
			case LocalizedString.combo:
				textMesh.text = Lang.instance.combo;
				break;
			case LocalizedString.tutorial:
				textMesh.text = Lang.instance.tutorial;
				break;
			case LocalizedString.followIntructions:
				textMesh.text = Lang.instance.followIntructions;
				break;
			case LocalizedString.options:
				textMesh.text = Lang.instance.options;
				break;
			case LocalizedString.restart:
				textMesh.text = Lang.instance.restart;
				break;
			case LocalizedString.mainMenu:
				textMesh.text = Lang.instance.mainMenu;
				break;
			case LocalizedString.lights:
				textMesh.text = Lang.instance.lights;
				break;
			case LocalizedString.horn:
				textMesh.text = Lang.instance.horn;
				break;
			case LocalizedString.congratulations:
				textMesh.text = Lang.instance.congratulations;
				break;
			case LocalizedString.nearHits:
				textMesh.text = Lang.instance.nearHits;
				break;
			case LocalizedString.score:
				textMesh.text = Lang.instance.score;
				break;
			case LocalizedString.overallDistance:
				textMesh.text = Lang.instance.overallDistance;
				break;
			case LocalizedString.over100Speed:
				textMesh.text = Lang.instance.over100Speed;
				break;
			case LocalizedString.wrongWay:
				textMesh.text = Lang.instance.wrongWay;
				break;
			case LocalizedString.total:
				textMesh.text = Lang.instance.total;
				break;
			case LocalizedString.doubleCashNoAdsForever:
				textMesh.text = Lang.instance.doubleCashNoAdsForever;
				break;
			case LocalizedString.doubleCashNow:
				textMesh.text = Lang.instance.doubleCashNow;
				break;
			case LocalizedString.watchVideo:
				textMesh.text = Lang.instance.watchVideo;
				break;
			case LocalizedString.extraCash:
				textMesh.text = Lang.instance.extraCash;
				break;
			case LocalizedString.twitScore:
				textMesh.text = Lang.instance.twitScore;
				break;
			case LocalizedString.andGet200:
				textMesh.text = Lang.instance.andGet200;
				break;
			// restartCapital and restart are distinct keys and read different Lang fields.
			case LocalizedString.restartCapital:
				textMesh.text = Lang.instance.restartCapital;
				break;
			case LocalizedString.garage:
				textMesh.text = Lang.instance.garage;
				break;
			case LocalizedString.newRecord:
				textMesh.text = Lang.instance.newRecord;
				break;
			case LocalizedString.twitterSharingFailed:
				textMesh.text = Lang.instance.twitterSharingFailed;
				break;
			case LocalizedString.ridingOver100:
				textMesh.text = Lang.instance.ridingOver100;
				break;
			// This branch is reached by any enum member without a case, and by an integer cast to
			// LocalizedString that no member names. The exception leaves the TextMesh with its
			// previous text and stops the rest of Awake.
			default:
				throw new System.Exception("Unknown enum value, make sure you've properly implemented all texts!");
		}
	}
	
}
