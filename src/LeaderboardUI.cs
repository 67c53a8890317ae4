/*
 * Drives the leaderboard panel: it slides the panel between two heights, swaps the loader,
 * reconnect and timeout views, and queues row and avatar updates. Callers only enqueue data
 * through AddFieldToUpdate and AddAvatarToUpdate. LateUpdate applies at most one pending row and
 * one pending avatar per frame, oldest first. The first instance to wake becomes the static
 * instance, and visibility is tracked in _Visible so repeated slide calls are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardUI : MonoBehaviour
{
    /// <summary>
    /// A pending avatar, held until LateUpdate assigns it to the field at Index.
    /// </summary>
    class Avatar
    {
        public int Index;
        public string ID;
        public Texture2D Texture;

        public Avatar(int index, string id, Texture2D tex)
        {
            Index = index;
            ID = id;
            Texture = tex;
        }
    }

    /// <summary>
    /// A pending leaderboard row, applied to the field at Index by LateUpdate.
    /// </summary>
    class FieldToUpdate
    {
        public int Index;
        public string Name;
        public int Score;
        public int Rank;
        public bool Selected;

        public FieldToUpdate(int index, string name, int score,
                             int rank, bool selected)
        {
            Index    = index;
            Name     = name;
            Score    = score;
            Rank     = rank;
            Selected = selected;
        }
    }

    /// <summary>
    /// Indexed directly by the queued Index values; an index outside the array throws when the
    /// update is applied.
    /// </summary>
    [SerializeField] FieldUI[] _Fields;
    [SerializeField] Sprite _ActivePage;
    [SerializeField] Sprite _InactivePage;
    [SerializeField] SpriteRenderer[] _Pages;
    [SerializeField] GameObject[] _Tabs;
    [SerializeField] TextMesh[] _TabsNames;

    [SerializeField] GameObject _Container;
    [SerializeField] GameObject _Reconnect;
    [SerializeField] GameObject _Timeout;
    [SerializeField] GameObject _Loader;
    [SerializeField] GameObject _Blocker;

    [SerializeField] PlayerProfile _PlayerProfile;

    [SerializeField] TextMesh[] _WeekTabs;
    [SerializeField] GameObject _WeekSelector;
    [SerializeField] Color _ActiveWeekColor;
    [SerializeField] Color _InactiveWeekColor;

    [SerializeField] SpriteRenderer _ShowHideArrow;

    /// <summary>
    /// FIFO queues: items are added at the end and taken from position 0.
    /// </summary>
    List<Avatar> _Avatars = new List<Avatar>();
    List<FieldToUpdate> _FieldsToUpdate = new List<FieldToUpdate>();

    public static LeaderboardUI instance;
    /// <summary>
    /// True after SlideIn and false after SlideOut; both return early when already in the requested
    /// state.
    /// </summary>
    bool _Visible = false;

    void Awake()
    {
        // The first instance wins. Later instances do not replace the static reference.
        if(instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        // Starts with the loader showing. If the user is not logged in, the reconnect view
        // replaces it.
        ShowContainer(false);

        if(!GPSManager.instance.IsLoggedIn())
        {
            ShowReconnect();
        }
    }

    void LateUpdate()
    {
        // Handles one avatar and one row per frame. For example, 10 queued rows take 10 frames to
        // appear.
        if(_Avatars.Count > 0)
        {
            Avatar avatar = _Avatars[0];
            // The texture is renamed to the user ID before it is handed to the field.
            avatar.Texture.name = avatar.ID;
            Field(avatar.Index).UpdateAvatar(avatar.Texture);
            _Avatars.RemoveAt(0);
        }

        if(_FieldsToUpdate.Count > 0)
        {
            FieldToUpdate field = _FieldsToUpdate[0];
            Field(field.Index).UpdateField(field.Name, field.Score, field.Rank);
            Field(field.Index).Select(field.Selected);
            _FieldsToUpdate.RemoveAt(0);
        }
    }

    public void AddAvatarToUpdate(int index, string userId, Texture2D tex)
    {
        // Null textures are dropped. A duplicate user ID is rejected only while the earlier one is
        // still queued, so once applied, the same ID can be queued again.
        if(tex != null && _Avatars.Find(a => a.ID == userId) == null)
        {
            _Avatars.Add(new Avatar(index, userId, tex));
        }
    }

    public void AddFieldToUpdate(int index, string name, int score,
                                 int rank, bool select)
    {
        _FieldsToUpdate.Add(new FieldToUpdate(index, name, score,
                                              rank, select));
    }

    public FieldUI Field(int index)
    {
        return _Fields[index];
    }

    public void SelectPage(int index)
    {
        StartCoroutine(SelectingPage(index));
    }

    /// <summary>
    /// true shows the list and hides the loader; false does the reverse. Both clear the reconnect
    /// and timeout views.
    /// </summary>
    public void ShowContainer(bool enabled = true)
    {
        _Container.SetActive(enabled);
        _Loader.SetActive(!enabled);
        _Reconnect.SetActive(false);
        _Timeout.SetActive(false);
    }

    /// <summary>
    /// Leaves the timeout view's state untouched.
    /// </summary>
    public void ShowReconnect()
    {
        _Container.SetActive(false);
        _Loader.SetActive(false);
        _Reconnect.SetActive(true);
    }

    public void ShowTimeout()
    {
        _Container.SetActive(false);
        _Loader.SetActive(false);
        _Timeout.SetActive(true);
    }

    public void ShowPlayerProfile()
    {
        _PlayerProfile.gameObject.SetActive(true);
        _PlayerProfile.ShowProfile();
    }

    /// <summary>
    /// Shows the leaderboards depending on the current state
    /// </summary>
    public void Show()
    {
        if(_Visible)
        {
            SlideOut();
        }
        else
        {
            SlideIn();
        }

        // The blocker is shown whenever the main menu pane is inactive, regardless of which way
        // the panel slid.
        Block(!MenuController.instance.paneMainMenu.activeSelf);
    }

    /// <summary>
    /// Show Achievements from GPS
    /// </summary>
    public void ShowAchievements()
    {
        // Offline, a popup is shown when a menu exists and the method returns without asking for
        // sign-in.
        if(!Connectivity.IsInternetConnected())
        {
            string msg     = "PLEASE CHECK YOUR CONNECTION \nAND SIGN IN TO GAME SERVICES";

            if(MenuController.instance != null)
            {
                MenuController.instance.ShowOneButtonPopup(msg, "BACK", () =>
                {
                    MenuController.instance.CloseOneButtonPopup();
                });
            }

            return;
        }

        if(!Social.localUser.authenticated)
        {
            // If authentication fails, nothing is shown and no message is given.
            Social.localUser.Authenticate((bool success) =>
            {
                if(success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Only ever opens the panel, and does nothing at all while the main menu pane is active.
    /// </summary>
    public void ShowOnly()
    {
        if(MenuController.instance.paneMainMenu.activeSelf)
        {
            return;
        }

        if(!_Visible)
        {
            SlideIn();
        }

        Block(!MenuController.instance.paneMainMenu.activeSelf);
    }

    /// <summary>
    /// The panel first snaps to y 800 and then moves by -851, ending at y -51. The arrow turns 180
    /// degrees to point the other way.
    /// </summary>
    public void SlideIn(float time = 1f)
    {
        if(_Visible) { return; }

        Vector3 vect = transform.localPosition;
        vect.y = 800f;
        transform.localPosition = vect;

        iTween.MoveBy(gameObject, new Vector3(0f, -851f, 0f), time);
        _Visible = true;

        _ShowHideArrow.transform.localEulerAngles = new Vector3(0f,0f,180);
    }

    /// <summary>
    /// Mirrors SlideIn: it snaps to y -51 and moves by +851 back to y 800.
    /// </summary>
    public void SlideOut(float time = 1f)
    {

        if(!_Visible) { return; }

        Vector3 vect = transform.localPosition;
        vect.y = -51f;
        transform.localPosition = vect;
        // Only an exact 0 takes the instant jump; any other time animates with iTween.
        if(time == 0)
        {
            transform.localPosition += new Vector3(0f, 851f, 0f);
        }
        else
        {
            iTween.MoveBy(gameObject, new Vector3(0f, 851f, 0f), time);
        }
        _Visible = false;

        _ShowHideArrow.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    public void Block(bool active)
    {
        _Blocker.SetActive(active);
    }

    /// <summary>
    /// Moves the selector under the first week tab and reloads the OneWay leaderboard.
    /// </summary>
    void ShowCurrentWeek()
    {
        _WeekSelector.transform.position = _WeekTabs[0].transform.position;
        _WeekTabs[0].color = _ActiveWeekColor;
        _WeekTabs[1].color = _InactiveWeekColor;

        GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
    }

    void ShowLastWeek()
    {
        _WeekSelector.transform.position = _WeekTabs[1].transform.position;
        _WeekTabs[1].color = _ActiveWeekColor;
        _WeekTabs[0].color = _InactiveWeekColor;

        UpdateBestOfWeek();
    }

    void UpdateBestOfWeek()
    {
        GPSManager.instance.UpdateBestOfWeek();
    }

    /// <summary>
    /// Returns to the loader view before requesting the OneWay leaderboard again.
    /// </summary>
    void Retry()
    {
        _Timeout.SetActive(false);
        ShowContainer(false);

        GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.OneWay);
    }

    void ReconnectToGPS()
    {
        // Shows the loader, then starts a GPS login with true passed to LogIn.
        ShowContainer(false);
        GPSManager.instance.LogIn(true);
    }

    IEnumerator SelectingPage(int index)
    {
        // The tab change is applied at the end of the current frame rather than immediately.
        yield return new WaitForEndOfFrame();

        // Loops over _Pages.Length, so _Tabs and _TabsNames need at least as many entries as
        // _Pages.
        for(int i = 0; i < _Pages.Length; ++i)
        {
            _Tabs[i].SetActive(i == index);
            _TabsNames[i].color = i != index ? _InactiveWeekColor
                                            : _ActiveWeekColor;
            if(i == index)
            {
                _Pages[i].sprite = _ActivePage;
            }
            else
            {
                _Pages[i].sprite = _InactivePage;
            }
        }
    }
}
