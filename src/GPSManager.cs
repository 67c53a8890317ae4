/*
 * Wraps Unity's Social API for sign-in, score and achievement reporting, and fills a nine-row
 * leaderboard UI. A page loads either from the service (LoadScores, then LoadUsers for names) or
 * from a serialized string cached per page in currentScores. Both paths end by starting
 * UpdateField coroutines and clearing _IsUpdatingLeaderboard, which blocks overlapping loads.
 * Caches are saved to PlayerPrefs as the current week and copied to the last week once the stored
 * reset time has passed. Multiplayer times are packed into one long score and unpacked into a bot
 * opponent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.Linq;
using System;
using System.Collections.Generic;

public class GPSManager : MonoBehaviour
{
    public static GPSManager instance;
    public static string token;

    /// <summary>
    /// Values 0–2 index currentScores and the currentWeek/lastWeek PlayerPrefs keys. Current is
    /// never stored; callers replace it with currentLeaderboardIndex before use.
    /// </summary>
    public enum LeaderboardType
    {
        TwoWay,
        OneWay,
        Time,
        Current
    }

    public enum AchievmentType
    {
        Speed101 = 0,
        Speed120 = 1,
        Speed166 = 2,
        Speed185 = 3,
        Speed205 = 4,
        Overtakes5 = 5,
        Overtakes20 = 6,
        Overtakes40 = 7,
        Overtakes60 = 8,
        Points10 = 9,
        Points25 = 10,
        Points55 = 11,
        Points80 = 12,
        Points150 = 13,
        Points250 = 14,
        Points500 = 15,
        Points1000 = 16,
        Overtakes15Speed130 = 17,
        Overtakes35Speed130 = 18,
        Overtakes10Speed170 = 19,
        Overtakes25Speed170 = 20,
        Overtakes5Speed205 = 21,
        Overtakes30Speed205 = 22
    }

    /// <summary>
    /// One leaderboard row. Name starts empty when built from service scores and is filled in once
    /// LoadUsers returns profiles.
    /// </summary>
    public class UserScore
    {
        string _ID;
        string _Name;
        int _Rank;
        int _Score;

        public UserScore()
        {
            _ID = string.Empty;
            _Rank = 0;
            _Score = 0;
            _Name = string.Empty;
        }
        public UserScore(string id, int rank, int score)
        {
            _ID = id;
            _Rank = rank;
            _Score = score;
            _Name = string.Empty;
        }
        public UserScore(string id, string name, int rank, int score)
        {
            _ID = id;
            _Rank = rank;
            _Score = score;
            _Name = name;
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string ID
        {
            get { return _ID; }
        }
        public int Score
        {
            get { return _Score; }
        }
        public int Rank
        {
            get { return _Rank; }
        }
    }

    /// <summary>
    /// Seconds before LeaderboardTimeout frees the busy flag if the service callbacks have not
    /// already done so.
    /// </summary>
    [SerializeField]
    float _TimeOut = 15;

    /// <summary>
    /// Selected page, kept in 0–2 by the wrap in Next/PreviousLeaderboard and by assigning a
    /// resolved type.
    /// </summary>
    private int currentLeaderboardIndex;

    int playerRank = -1;
    string playerID = string.Empty;
    List<UserScore> usersScores = new List<UserScore>();

    /// <summary>
    /// Per-page cache of SaveUserScores output. An empty entry means the page must be fetched from
    /// the service.
    /// </summary>
    string[] currentScores = new string[3]
    {
        string.Empty,
        string.Empty,
        string.Empty,
    };

    /// <summary>
    /// True while live current-week results are shown and false while last week's saved results are
    /// shown. Next/PreviousLeaderboard use it to pick the loader.
    /// </summary>
    bool _IsCurrentWeekShown = true;

    /// <summary>
    /// Set while a page loads. OpenLeaderboards, ShowLeaderboards, UpdateBestOfWeek and the page
    /// switchers return early while it is set.
    /// </summary>
    bool _IsUpdatingLeaderboard;

    void OnApplicationQuit()
    {
        SaveLeaderboards();
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    /// <summary>
    /// Persists the caches first, then empties them, so the next OpenLeaderboards call goes to the
    /// service for that page.
    /// </summary>
    public void ResetCache()
    {
        SaveLeaderboards();
        for (int i = 0; i < currentScores.Length; i++)
        {
            currentScores[i] = string.Empty;
        }
    }

    #region Leaderboard

    public void OpenLeaderboards(LeaderboardType leaderboardType = LeaderboardType.OneWay)
    {
        if (!IsLoggedIn())
            return;

        if (_IsUpdatingLeaderboard)
            return;

        _IsUpdatingLeaderboard = true;

        // Current resolves to the selected page. For example, after NextLeaderboard moves the
        // index from 1 to 2, this loads Time.
        if (leaderboardType == LeaderboardType.Current)
            leaderboardType = (LeaderboardType)currentLeaderboardIndex;

        string ID = GetLeaderboardID(leaderboardType);
        currentLeaderboardIndex = (int)leaderboardType;

        // A cached page is rebuilt locally, and RetrieveLeaderboard clears the busy flag itself.
        if (!string.IsNullOrEmpty(currentScores[currentLeaderboardIndex]))
        {
            RetrieveLeaderboard(currentScores[currentLeaderboardIndex]);
            return;
        }

        // Arms the fallback that frees the busy flag after _TimeOut seconds; LoadUsers cancels it
        // when it finishes.
        Invoke("LeaderboardTimeout", _TimeOut);
        usersScores.Clear();
        Social.LoadScores(ID, (scores) =>
        {
            foreach (IScore score in scores)
                usersScores.Add(new UserScore(score.userID, score.rank, (int)score.value));
            if (LeaderboardUI.instance != null)
                LeaderboardUI.instance.ShowContainer(true);
            LoadUsers();
        });
    }

    /// <summary>
    /// Resolves display names for the loaded scores and fills the nine UI rows. With no scores, it
    /// fills all nine with placeholders and returns without caching anything.
    /// </summary>
    private void LoadUsers()
    {
        if (usersScores.Count == 0)
        {
            // Rank 0 marks a placeholder row, so UpdateField deselects it and hides its avatar.
            for (int i = 0; i < 9; i++)
            {
                StartCoroutine(UpdateField(
                       i,
                       "None",
                       0,
                       0));
            }

            _IsUpdatingLeaderboard = false;
            CancelInvoke("LeaderboardTimeout");
            return;
        }

        string[] userIDs = new string[usersScores.Count];
        for (int i = 0; i < usersScores.Count; i++)
        {
            userIDs[i] = usersScores[i].ID;
        }

        Social.LoadUsers(userIDs, (users) =>
        {
            for (int i = 0; i < usersScores.Count; i++)
            {
                // Users are matched by ID. A score whose user the service did not return keeps its
                // empty name and gets no avatar request.
                var user = users.FirstOrDefault(u => u.id == usersScores[i].ID);
                if (user != null)
                    usersScores[i].Name = user.userName;
                StartCoroutine(UpdateField(
                       i,
                       usersScores[i].Name,
                       usersScores[i].Score,
                       usersScores[i].Rank));

                if (user != null)
                    StartCoroutine(WaitForAvatar(user, i));
            }

            // Pads the remaining rows. For example, four scores leave rows 4–8 as placeholders.
            for (int i = usersScores.Count; i < 9; i++)
            {
                StartCoroutine(UpdateField(
                       i,
                       "None",
                       0,
                       0));
            }

            _IsUpdatingLeaderboard = false;
            CancelInvoke("LeaderboardTimeout");

            // Caching comes last so the serialized string already holds the resolved names.
            SaveUserScores();
        });
    }

    /// <summary>
    /// Only frees the busy flag. Rows already requested still update if the service answers later.
    /// </summary>
    void LeaderboardTimeout()
    {
        _IsUpdatingLeaderboard = false;
    }

    /// <summary>
    /// Serializes each row as ID;Name;Rank;Score followed by '_'. For example, two rows give
    /// "x;P1;1;90_y;P2;2;75_", the form RetrieveLeaderboard parses. IDs and names must not contain
    /// ';' or '_' to round-trip.
    /// </summary>
    void SaveUserScores()
    {
        string scores = string.Empty;
        for (int i = 0; i < usersScores.Count; i++)
        {
            UserScore userScore = usersScores[i];
            scores += string.Format("{0};{1};{2};{3}_",
                userScore.ID,
                userScore.Name,
                userScore.Rank,
                userScore.Score);
        }

        currentScores[currentLeaderboardIndex] = scores;
    }

    /// <summary>
    /// Skips users whose avatar is already cached. Otherwise it polls each frame until the UI
    /// exists, the local user is authenticated and the profile image has loaded, then hands the
    /// image to the UI for row idx.
    /// </summary>
    IEnumerator WaitForAvatar(IUserProfile user, int idx)
    {
        Texture2D avatar = AvatarsCache.Instance.GetAvatar(user.id);

        if (avatar != null)
            yield break;

        while (LeaderboardUI.instance == null || !Social.localUser.authenticated || user.image == null)
        {
            yield return null;
        }

        if (user.image != null)
        {
            avatar = user.image;
            LeaderboardUI.instance.AddAvatarToUpdate(idx, user.id, avatar);
        }
    }

    /// <summary>
    /// Waits for the UI, then for the target row to finish initializing, then one more end of
    /// frame, before writing the uppercased name, score and rank.
    /// </summary>
    IEnumerator UpdateField(int index, string userName, int score, int rank)
    {
        while (LeaderboardUI.instance == null)
        {
            yield return null;
        }

        while (!LeaderboardUI.instance.Field(index).IsInitialized)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        LeaderboardUI.instance.Field(index).UpdateField(userName.ToUpper(), score, rank);

        // Rank 0 comes from the padding loops. Real rows are highlighted when the given name
        // equals the signed-in player's name.
        if (rank == 0)
        {
            LeaderboardUI.instance.Field(index).Select(false);
            LeaderboardUI.instance.Field(index).HideAvatar();
        }
        else
        {
            LeaderboardUI.instance.Field(index).Select(userName.Equals(Social.Active.localUser.userName));
        }
    }

    #endregion

    public void OpenAchievments()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboards(LeaderboardType type = LeaderboardType.OneWay)
    {
        if (!IsLoggedIn())
            return;

        if (_IsUpdatingLeaderboard)
            return;

        // Stops pending UpdateField and WaitForAvatar coroutines from the previous page so they
        // cannot overwrite the new rows.
        StopAllCoroutines();

        _IsCurrentWeekShown = true;
        LeaderboardUI.instance.ShowContainer(false);
        OpenLeaderboards(type);
    }

    public void NextLeaderboard()
    {
        if (_IsUpdatingLeaderboard)
            return;

        // Wraps 2 back to 0 so only the three real pages are visited; the call below resolves
        // Current from this index.
        currentLeaderboardIndex++;
        if (currentLeaderboardIndex > 2)
            currentLeaderboardIndex = 0;

        if (_IsCurrentWeekShown)
            ShowLeaderboards(LeaderboardType.Current);
        else
            RetrieveLeaderboards(LeaderboardType.Current);
    }

    public void PreviousLeaderboard()
    {
        if (_IsUpdatingLeaderboard)
            return;

        // Wraps 0 back to 2.
        currentLeaderboardIndex--;
        if (currentLeaderboardIndex < 0)
            currentLeaderboardIndex = 2;

        if (_IsCurrentWeekShown)
            ShowLeaderboards(LeaderboardType.Current);
        else
            RetrieveLeaderboards(LeaderboardType.Current);
    }

    public void SetLeaderboard(LeaderboardType type, long value)
    {
        string ID = GetLeaderboardID(type);

        // The caches are saved whether or not the report succeeded.
        Social.ReportScore(value, ID, (bool success) =>
        {
            SaveLeaderboards();
        });
    }

    /// <summary>
    /// Packs time and bike data into one score: hundredths of a second times 100000, plus
    /// motoID*1000, plus power. For time 12.34, motoID 5 and power 42: 1234*100000 + 5042 =
    /// 123405042. CreateMultiplayer can split this back only if motoID is 0–99 and power is 0–999.
    /// </summary>
    public void SetLeaderboardMultiplayer(int stage, float time, int motoID, int power)
    {
        string ID = GetLeaderboardIDMultiplayer(stage);

        long timeX100;
        // Truncates to whole hundredths before widening, so 12.349 becomes 1234.
        timeX100 = (int)(time * 100f);
        timeX100 = timeX100 * 100000;

        long sum = timeX100 + (motoID * 1000 + power);

        Social.ReportScore(sum, ID, (bool success) =>
        {
            SaveLeaderboards();
        });
    }

    /// <summary>
    /// Clears Multiplayer.online, then waits up to six seconds of summed frame time for it to be
    /// set and report a ready avatar. It yields no result of its own.
    /// </summary>
    public IEnumerator GetMultiplayerLeaderboards(int stage)
    {
        bool end = false;
        Multiplayer.online = null;

        List<string> loadUsersList = new List<string>();


        float timeOut = 0;
        while (!end && (Multiplayer.online == null || !Multiplayer.online.AvatarIsReady()) && timeOut < 6)
        {
            timeOut += Time.deltaTime;
            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// Builds a bot opponent from a packed score string. All but the last five digits are
    /// hundredths of race time, the next two are the car ID and the last three are the power, so
    /// "123405042" gives 12.34, 5 and 42. The string needs at least five characters, and a result
    /// that is not ready is dropped.
    /// </summary>
    public void CreateMultiplayer(IUserProfile profile, string result, int rank)
    {
        Multiplayer.online = new MultiplayerUser();
        Multiplayer.online.setName(profile.userName);
        Multiplayer.online.position = rank;
        Multiplayer.online.bot = true;
        Multiplayer.online.endRace = 0;
        Multiplayer.online.raceTime = CutString(result, 0, result.Length - 5) / 100.0f;
        Multiplayer.online.carID = CutString(result, result.Length - 5, result.Length - 3);
        Multiplayer.online.power = CutString(result, result.Length - 3, result.Length);

        if(!Multiplayer.online.isMultiplayerReady())
            Multiplayer.online = null;
    }

    /// <summary>
    /// When replace is false and an image already exists, nothing changes. Otherwise it waits until
    /// the profile image is non-null and gives it to setUser.
    /// </summary>
    IEnumerator WaitForAvatar(IUserProfile user, MultiplayerUser setUser, bool replace = true)
    {
        if (user.image != null && !replace)
            yield break;

        while (user.image == null)
        {
            yield return null;
        }

        setUser.setAvatar(user.image);
    }

    /// <summary>
    /// Concatenates the characters from start up to, but not including, stop, then parses them.
    /// Text that does not parse gives 0, and the result is never null.
    /// </summary>
    public static int? CutString(string str, int start, int stop)
    {
        string cutString = string.Empty;

        for (int i = start; i < stop; i++)
            cutString += str[i];

        int parsed;
        int.TryParse(cutString, out parsed);

        return Convert.ToInt32(parsed);
    }

    /// <summary>
    /// Switches to last week's view and loads the selected page from PlayerPrefs without contacting
    /// the service.
    /// </summary>
    public void UpdateBestOfWeek()
    {
        if (!IsLoggedIn())
            return;

        if (_IsUpdatingLeaderboard)
            return;

        _IsCurrentWeekShown = false;
        RetrieveLeaderboards(LeaderboardType.Current);
    }

    /// <summary>
    /// Rebuilds rows from a SaveUserScores string; an empty string yields nine placeholder rows.
    /// Each entry needs four ';'-separated fields with integer rank and score, or indexing or
    /// int.Parse throws. Avatars come only from AvatarsCache here.
    /// </summary>
    void RetrieveLeaderboard(string scoresPref)
    {
        usersScores.Clear();
        string[] users = scoresPref.Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);

        foreach (string userscore in users)
        {
            string[] items = userscore.Split(';');
            usersScores.Add(new UserScore(items[0], items[1], int.Parse(items[2]), int.Parse(items[3])));
        }

        for (int i = 0; i < usersScores.Count; i++)
        {
            StartCoroutine(UpdateField(
                                   i,
                                   usersScores[i].Name,
                                   usersScores[i].Score,
                                   usersScores[i].Rank));

            LeaderboardUI.instance.AddAvatarToUpdate(i, usersScores[i].ID, AvatarsCache.Instance.GetAvatar(usersScores[i].ID));
        }

        if (usersScores.Count < 9)
        {
            for (int i = usersScores.Count; i < 9; i++)
            {
                StartCoroutine(UpdateField(
                       i,
                       "None",
                       0,
                       0));
            }
        }

        LeaderboardUI.instance.ShowContainer(true);
        _IsUpdatingLeaderboard = false;
    }

    /// <summary>
    /// Shows the selected page of last week's results. When the stored reset time has passed, the
    /// current-week strings are first copied to the last-week keys. Only SaveLeaderboards moves the
    /// reset time forward.
    /// </summary>
    public void RetrieveLeaderboards(LeaderboardType type = LeaderboardType.Current)
    {
        if (type == LeaderboardType.Current)
            type = (LeaderboardType)currentLeaderboardIndex;

        currentLeaderboardIndex = (int)type;

        string timeKey = "timeToReset";
        //SAVE LAST WEEK BEST
        DateTime timeToReset = DateTime.MinValue;
        // With no saved key, the default is DateTime.MinValue's own text, which parses back to
        // MinValue and so skips the copy.
        timeToReset = DateTime.Parse(PlayerPrefs.GetString(timeKey, timeToReset.ToString()));
        if (timeToReset > DateTime.MinValue && DateTime.Now > timeToReset)
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetString("lastWeek" + i, PlayerPrefs.GetString("currentWeek" + i));
            }
        }

        string scoresPref = PlayerPrefs.GetString("lastWeek" + currentLeaderboardIndex, string.Empty);
        LeaderboardUI.instance.SelectPage(currentLeaderboardIndex);
        RetrieveLeaderboard(scoresPref);
    }

    /// <summary>
    /// The rollover runs before the current-week keys are overwritten so that last week's values
    /// are kept. Empty caches leave their keys untouched, and each call sets the reset time to now
    /// plus TimeManager's interval.
    /// </summary>
    public void SaveLeaderboards()
    {
        string timeKey = "timeToReset";
        //SAVE LAST WEEK BEST
        DateTime timeToReset = DateTime.MinValue;
        timeToReset = DateTime.Parse(PlayerPrefs.GetString(timeKey, timeToReset.ToString()));
        if (timeToReset > DateTime.MinValue && DateTime.Now > timeToReset)
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetString("lastWeek" + i, PlayerPrefs.GetString("currentWeek" + i));
            }
        }
        //SAVE CURRENT WEEK BEST
        for (int i = 0; i < 3; i++)
        {
            if (!string.IsNullOrEmpty(currentScores[i]))
                PlayerPrefs.SetString("currentWeek" + i, currentScores[i]);
        }

        //SAVE TIME TO RESET
        PlayerPrefs.SetString("timeToReset", DateTime.Now.Add(TimeManager.instance.TimeToReset).ToString());
    }

    /// <summary>
    /// Reports the achievement at 100 percent progress, which unlocks it fully. Every enum value
    /// has a case, and no callback is passed.
    /// </summary>
    public void SetAchevment(AchievmentType type)
    {
        string id = string.Empty;
        switch (type)
        {
            case AchievmentType.Speed101: id = "ACHIEVEMENT_ID_SPEED_101"; break;
            case AchievmentType.Speed120: id = "ACHIEVEMENT_ID_SPEED_120"; break;
            case AchievmentType.Speed166: id = "ACHIEVEMENT_ID_SPEED_166"; break;
            case AchievmentType.Speed185: id = "ACHIEVEMENT_ID_SPEED_185"; break;
            case AchievmentType.Speed205: id = "ACHIEVEMENT_ID_SPEED_205"; break;
            case AchievmentType.Overtakes5: id = "ACHIEVEMENT_ID_OVERTAKES_5"; break;
            case AchievmentType.Overtakes20: id = "ACHIEVEMENT_ID_OVERTAKES_20"; break;
            case AchievmentType.Overtakes40: id = "ACHIEVEMENT_ID_OVERTAKES_40"; break;
            case AchievmentType.Overtakes60: id = "ACHIEVEMENT_ID_OVERTAKES_60"; break;
            case AchievmentType.Points10: id = "ACHIEVEMENT_ID_POINTS_10"; break;
            case AchievmentType.Points25: id = "ACHIEVEMENT_ID_POINTS_25"; break;
            case AchievmentType.Points55: id = "ACHIEVEMENT_ID_POINTS_55"; break;
            case AchievmentType.Points80: id = "ACHIEVEMENT_ID_POINTS_80"; break;
            case AchievmentType.Points150: id = "ACHIEVEMENT_ID_POINTS_150"; break;
            case AchievmentType.Points250: id = "ACHIEVEMENT_ID_POINTS_250"; break;
            case AchievmentType.Points500: id = "ACHIEVEMENT_ID_POINTS_500"; break;
            case AchievmentType.Points1000: id = "ACHIEVEMENT_ID_POINTS_1000"; break;
            case AchievmentType.Overtakes15Speed130: id = "ACHIEVEMENT_ID_OVERTAKES_15_SPEED_130"; break;
            case AchievmentType.Overtakes35Speed130: id = "ACHIEVEMENT_ID_OVERTAKES_35_SPEED_130"; break;
            case AchievmentType.Overtakes10Speed170: id = "ACHIEVEMENT_ID_OVERTAKES_10_SPEED_170"; break;
            case AchievmentType.Overtakes25Speed170: id = "ACHIEVEMENT_ID_OVERTAKES_25_SPEED_170"; break;
            case AchievmentType.Overtakes5Speed205: id = "ACHIEVEMENT_ID_OVERTAKES_5_SPEED_205"; break;
            case AchievmentType.Overtakes30Speed205: id = "ACHIEVEMENT_ID_OVERTAKES_30_SPEED_205"; break;
        }
        Social.ReportProgress(id, 100.0f, null);
    }

    /// <summary>
    /// Without a connection, it shows a popup when a menu exists and returns. If the user is
    /// already authenticated, it does nothing. Otherwise it stores the outcome in gpsLoginSuccess,
    /// and on success with refreshLeaderboard it loads the OneWay page and initializes the shop.
    /// </summary>
    public void LogIn(bool refreshLeaderboard = false)
    {
        if (!Connectivity.IsInternetConnected())
        {
            string text = "PLEASE CHECK YOUR CONNECTION \nAND SIGN IN TO GAME SERVICES";

            if (MenuController.instance != null)
            {
                MenuController.instance.ShowOneButtonPopup(text, "BACK", () =>
                {
                    MenuController.instance.CloseOneButtonPopup();
                });
            }

            return;
        }

        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                PlayerPrefs.SetInt("gpsLoginSuccess", success ? 1 : 0);
                if (success)
                {
                    if (refreshLeaderboard == true)
                    {
                        if (LeaderboardUI.instance != null)
                        {
                            LeaderboardUI.instance.ShowContainer(false);
                        }
                        OpenLeaderboards(LeaderboardType.OneWay);

                        if (ShopManager.instance != null) ShopManager.instance.InitShop();
                    }

                }
            });
        }
    }

    /// <summary>
    /// Only writes the flags Start reads, so the next launch does not sign in automatically. The
    /// Social session itself is not ended here.
    /// </summary>
    public void LogOut()
    {
        PlayerPrefs.SetInt("gpsLogin", 1);
        PlayerPrefs.SetInt("gpsLoginSuccess", 0);
    }

    public bool IsLoggedIn()
    {
        return Social.localUser.authenticated;
    }

    void Awake()
    {
        // The most recently awoken instance takes the static reference and survives scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // On the first launch with gpsLogin unset, it marks the attempt and signs in. On later
        // launches it signs in only if the last attempt succeeded and no sign-out was recorded.
        if (!instance.IsLoggedIn() && PlayerPrefs.GetInt("gpsLogin", 0) == 0)
        {
            PlayerPrefs.SetInt("gpsLogin", 1);
            LogIn(true);
        }
        else if (!instance.IsLoggedIn() && PlayerPrefs.GetInt("gpsLoginSuccess", 0) == 1)
        {
            LogIn(true);
        }
    }

    /// <summary>
    /// Static, so it records that the user was authenticated at some point this session.
    /// </summary>
    static bool authenticatedInSession = false;
    // Update is called once per frame
    void Update()
    {
        if (Social.localUser.authenticated)
            authenticatedInSession = true;

        // A session that drops after being authenticated is recorded the same way LogOut does it,
        // so the next Start will not sign in automatically.
        if (!Social.localUser.authenticated && authenticatedInSession)
        {
            authenticatedInSession = false;
            PlayerPrefs.SetInt("gpsLogin", 1);
            PlayerPrefs.SetInt("gpsLoginSuccess", 0);
        }
    }

    /// <summary>
    /// Current and TwoWay both fall through to the two-way ID, so callers resolve Current first.
    /// </summary>
    string GetLeaderboardID(LeaderboardType type)
    {
        if (type == LeaderboardType.Time)
            return "LEADERBOARD_ID_TIME";
        else if (type == LeaderboardType.OneWay)
            return "LEADERBOARD_ID_ONE_WAY";
        else
            return "LEADERBOARD_ID_TWO_WAY";
    }

    string GetLeaderboardIDMultiplayer(int stage)
    {
        // Maps the game stage through the TSV manager; results outside 1–10 use the stage 10
        // leaderboard.
        switch (InGameTSVManager.instance.getLeaderboardStage(stage))
        {
            case 1: return "LEADERBOARD_ID_STAGE_1";
            case 2: return "LEADERBOARD_ID_STAGE_2";
            case 3: return "LEADERBOARD_ID_STAGE_3";
            case 4: return "LEADERBOARD_ID_STAGE_4";
            case 5: return "LEADERBOARD_ID_STAGE_5";
            case 6: return "LEADERBOARD_ID_STAGE_6";
            case 7: return "LEADERBOARD_ID_STAGE_7";
            case 8: return "LEADERBOARD_ID_STAGE_8";
            case 9: return "LEADERBOARD_ID_STAGE_9";
            case 10: return "LEADERBOARD_ID_STAGE_10";
            default: return "LEADERBOARD_ID_STAGE_10";

        }
    }

    string GetLeaderboardID(int index)
    {
        return GetLeaderboardID((LeaderboardType)index);
    }

    /// <summary>
    /// True after ShowLeaderboards and false after UpdateBestOfWeek.
    /// </summary>
    public bool IsCurrentWeekActive
    {
        get { return _IsCurrentWeekShown; }
    }
}
