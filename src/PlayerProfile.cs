/*
 * Fills a profile panel with the social local user's avatar and name, plus stats read from
 * PlayerPrefs. ShowProfile runs Init only the first time. Init starts a coroutine that polls until
 * the user is authenticated and has an image, then builds the avatar sprite. ShowProfile also
 * swaps the menu's back action for HideProfile and keeps the previous one, so HideProfile can
 * restore it before deactivating the panel. The stat texts are written by a coroutine at the end
 * of the current frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;

public class PlayerProfile : MonoBehaviour
{

    [SerializeField]
    private SpriteRenderer _Avatar;

    [SerializeField]
    private TextMesh _Nickname;
    [SerializeField]
    private TextMesh _OneWayScore;
    [SerializeField]
    private TextMesh _TwoWayScore;
    [SerializeField]
    private TextMesh _TimeScore;
    [SerializeField]
    private TextMesh _TotalDistance;
    [SerializeField]
    private TextMesh _HighestSpeed;
    [SerializeField]
    private TextMesh _HighestNearMiss;
    [SerializeField]
    private TextMesh _FavouriteCar;
    [SerializeField]
    private TextMesh _TotalCrashes;

    private Texture2D _UserImage;
    private bool _Initialized;
    /// <summary>
    /// Back action that was active before the profile opened; HideProfile puts it back.
    /// </summary>
    private Action backAction;

    public void ShowProfile()
    {
        if(!_Initialized)
        {
            Init();
        }
        backAction = MenuController.instance.backAction;
        MenuController.instance.backAction = HideProfile;
        UpdateProfile();
    }

    void Init()
    {
        _UserImage = Social.localUser.image;

        StartCoroutine("WaitForData");

        _Initialized = true;
    }

    void UpdateProfile()
    {
        StartCoroutine("UpdatingProfile");
    }

    /// <summary>
    /// Restarts avatar polling only while no image has been captured, since Init may have stored
    /// null if the user wasn't ready yet.
    /// </summary>
    public void GetPlayerData()
    {
        if (_UserImage == null)
        {
            StartCoroutine("WaitForData");
        }
    }
    IEnumerator WaitForData()
    {
        // Polls once per frame; until the user authenticates and an image exists, the avatar stays
        // unset.
        while (!Social.localUser.authenticated || Social.localUser.image == null)
        {
            yield return null;
        }

        _UserImage = Social.localUser.image;

        yield return new WaitForEndOfFrame();
        // A pixels-per-unit of 1 makes one texture pixel one world unit; the pivot is the centre.
        _Avatar.sprite = Sprite.Create(_UserImage, new Rect(0, 0, _UserImage.width, _UserImage.height), new Vector2(0.5f, 0.5f), 1);
    }

    void HideProfile()
    {
        MenuController.instance.backAction = backAction;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Missing PlayerPrefs keys display as 0.
    /// </summary>
    IEnumerator UpdatingProfile()
    {
        yield return new WaitForEndOfFrame();
        _Nickname.text = Social.Active.localUser.userName;
        _OneWayScore.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
        _TwoWayScore.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
        _TimeScore.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();
        _FavouriteCar.text = Global.FavouriteCarName;
        // The custom format copies " km" literally and keeps one decimal, e.g. 12.345 becomes
        // "12.3 km".
        _TotalDistance.text = PlayerPrefs.GetFloat("distanceTravelled", 0f).ToString("0.0 km");
        _TotalCrashes.text = PlayerPrefs.GetInt("crashesTotal", 0).ToString();
        _HighestSpeed.text = PlayerPrefs.GetFloat("maxSpeed", 0f).ToString("0.0 km/h");
        _HighestNearMiss.text = PlayerPrefs.GetInt("nearMisses", 0).ToString();
    }
}
