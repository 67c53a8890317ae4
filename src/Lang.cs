/*
 * Holds all UI strings as public fields that XmlSerializer fills from a per-language XML resource.
 * Each field initializer gives the English text that is kept when an element is missing. The
 * instance property builds the table on first access. It asks the Android Java Locale for the
 * device language, records it in systemLang, and loads "lang.<code>" from Resources, falling back
 * to "lang.en".
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System;

/// <summary>
/// "strings" is the XML root element name. By default each public field maps to a child element
/// with the same name as the field.
/// </summary>
[XmlRoot("strings")]
public class Lang
{
    public const string PREFS_USER_LANG_CODE = "UserLanguage";

    /// <summary>
    /// Resource name prefix: a code "de" loads the TextAsset named "lang.de".
    /// </summary>
    const string XML_FILE_NAME = "lang";
    /// <summary>
    /// Set only when the instance is first built, so it stays null until instance is read.
    /// </summary>
    public static string systemLang;

    /// <summary>
    /// XmlSerializer creates the object through the default constructor, so these initializers run
    /// first and survive for any element the XML omits.
    /// </summary>
    public string logIn = "log in";
    public string loading = "LOADING";
    public string dailyRewards = "DAILY REWARDS";
    public string claim = "CLAIM";
    public string extraCar = "EXTRA CAR";
    public string adCash = "ADD CASH";
    public string followUs = "FOLLOW US AND";
    public string get100 = "GET  1 000";
    public string settings = "SETTINGS";
    public string play = "PLAY";
    public string music = "Music";
    public string sound = "Sound";
    public string graphics = "Graphics";
    public string steer = "Steer";
    public string acceleration = "Acceleration";
    public string doubleCash = "DOUBLE CASH";
    public string doublesEarnedCash = "doubles earned cash";
    public string noMoreAds = "no more ads";
    public string doubleCashNoAds = "Double cash & no ads!";
    public string watchMovie = "WATCH MOVIE";
    public string get800 = "GET 800";
    public string upgrades = "UPGRADES";
    public string speed = "SPEED";
    public string steeringCapital = "STEERING";
    public string brakingCapital = "BRAKING";
    public string paint = "PAINT";
    public string tires = "TIRES";
    public string speedAcc = "Speed/Acc.";
    public string steering = "Steering";
    public string braking = "Braking";
    public string choose = "CHOOSE";
    /// <summary>
    /// The embedded "\n" makes the label render on two lines; translations need the same break to
    /// keep the layout.
    /// </summary>
    public string oneLine = "One Line\nDrive";
    public string twoLine = "Two Line\nDrive";
    public string timeChallenge = "Time Challenge";
    public string freeMode = "Free Mode";
    public string dailyQuest = "Daily Quest";
    public string bestScore = "best score";
    public string freeModeCapital = "FREE MODE";
    public string trafficDensity = "Traffic density";
    public string ok = "OK";
    public string back = "BACK";
    public string locations = "LOCATIONS";
    public string suburbs = "SUBURBS";
    public string desert = "DESERT";
    public string snow = "SNOW";
    public string nightCity = "NIGHT CITY";
    public string rememberBrake = "REMEMBER TO\nUSE BRAKE";
    public string over100text = "WHEN YOU'RE RIDING ABOVE 100 KM/H\nYOU WILL GET ADDITIONAL POINTS\nBY RIDING NEAR TRAFFIC CARS.";
    public string continueText = "CONTINUE";
    public string combo = "COMBO";
    public string tutorial = "TUTORIAL";
    public string followIntructions = "FOLLOW THE INSTRUCTIONS";
    public string options = "OPTIONS";
    public string restart = "RESTART";
    public string mainMenu = "MAIN MENU";
    public string lights = "LIGHTS";
    public string horn = "HORN";
    public string congratulations = "CONGRATULATIONS!";
    public string nearHits = "NEAR HITS";
    public string score = "SCORE";
    public string overallDistance = "OVERALL DISTANCE";
    public string over100Speed = "OVER 100 KM/H";
    public string wrongWay = "WRONG WAY";
    public string total = "TOTAL";
    public string doubleCashNoAdsForever = "DOUBLE CASH FOREVER\n+ NO ADS";
    public string doubleCashNow = "DOUBLE CASH NOW";
    public string watchVideo = "WATCH VIDEO";
    public string extraCash = "EXTRA CASH";
    public string twitScore = "TWEET SCORE";
    public string andGet200 = "AND GET 200";
    public string restartCapital = "RESTART";
    public string garage = "GARAGE";
    public string newRecord = "NEW RECORD";
    public string twitterSharingFailed = "TWITTER SHARING FAILED.\nPLEASE TRY AGAIN LATER.\nBY RIDING NEAR TRAFFIC CARS.";
    public string ridingOver100 = "WHEN YOU'RE RIDING ABOVE 100 KM/H\nYOU WILL GET ADDITIONAL POINTS";

    static Lang _instance = null;
    /// <summary>
    /// Lazily created on first read and reused afterwards. Building it calls into Java through
    /// AndroidJavaClass, so this path depends on running on Android.
    /// </summary>
    public static Lang instance
    {
        get
        {
            if(_instance == null)
            {
                var localeClass = new AndroidJavaClass("java.util.Locale");
                // Locale.getDefault().getLanguage() returns the device's language code, which
                // becomes the suffix of the resource name.
                var userLang = localeClass.CallStatic<AndroidJavaObject>("getDefault").Call<string>("getLanguage");
                systemLang = userLang;

                _instance = LoadXML(userLang);
            }
            return _instance;
        }
    }

    /// <summary>
    /// For example, with langCode "fr" it tries "lang.fr" first. If no such resource exists it
    /// loads "lang.en", and if that is also absent, reading textAsset.text throws.
    /// </summary>
    static Lang LoadXML(string langCode)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(XML_FILE_NAME + "." + langCode);

        if(textAsset == null)
        {
            textAsset = Resources.Load<TextAsset>(XML_FILE_NAME + ".en");
        }

        StringReader reader = new StringReader(textAsset.text);
        XmlSerializer serializer = new XmlSerializer(typeof(Lang));
        // Deserialize throws an InvalidOperationException when the XML does not match this type's
        // layout.
        Lang lang = serializer.Deserialize(reader) as Lang;
        reader.Close();
        return lang;
    }

    void SaveXML()
    {
    }
}
