using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerStage : MonoBehaviour
{
    public static event Action EnableObjectMultiplayer;

    public static event Action DisableObjectMultiplayer;

    private void Start()
    {
        MultiplayerStage.Instance = this;
    }

    private void OnEnable()
    {
        MultiplayerStage.EnableObjectMultiplayer += this.EnableMulti;
        MultiplayerStage.DisableObjectMultiplayer += this.DisableMulti;
        Multiplayer.RegisterMultiplayerStage(this);
        if (!Multiplayer.isStoryMode || !TutorialController.tutorialOn || !KIllSwitch.multiplayerAvailable())
        {
            this.Hide();
        }
        this.RefreshLocalAvatar();
    }

    private void OnDisable()
    {
        Multiplayer.UnregisterMultiplayerStage();
        MultiplayerStage.EnableObjectMultiplayer -= this.EnableMulti;
        MultiplayerStage.DisableObjectMultiplayer -= this.DisableMulti;
        MultiplayerStage.RefreshUI();
    }

    public void SignedInEvent()
    {
        if (!this.ClickLoginButton)
        {
            return;
        }
        Multiplayer.RetrySearchPlayer();
        this.ClickLoginButton = false;
    }

    public void LoginButton()
    {
        this.ClickLoginButton = true;
        if (!Connectivity.IsInternetConnected())
        {
            string message = "PLEASE CHECK YOUR CONNECTION \nAND SIGN IN TO GAME SERVICES";
            if (MenuController.instance != null)
            {
                MenuController.instance.ShowOneButtonPopup(message, "BACK", delegate
                {
                    MenuController.instance.CloseOneButtonPopup();
                });
            }
            return;
        }
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(delegate(bool success)
            {
                if (success)
                {
                    this.SignedInEvent();
                }
            });
        }
    }

    public void EnableMulti()
    {
        MultiplayerStage.EnableMultiplayer = true;
    }

    public void DisableMulti()
    {
        MultiplayerStage.EnableMultiplayer = false;
    }

    public static void RefreshUI()
    {
        if (MultiplayerStage.Instance != null)
        {
            MultiplayerStage.Instance.RefreshUI(MultiplayerStage.CheckConnectivity());
        }
    }

    public void RefreshUI(bool connect)
    {
        if (connect)
        {
            this.RefreshGame();
        }
        else
        {
            this.OfflineGame();
        }
        this.PowerLocalPlayer.text = LocalizationManager.GetText("power_new2") + " " + InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed).ToString();
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
    }

    private static bool CheckConnectivity()
    {
        return Connectivity.IsInternetConnected();
    }

    public void NoAuthorization()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(false);
        this.Offline.SetActive(false);
        this.Lock.SetActive(false);
        this.NoLogin.SetActive(true);
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (MultiplayerStage.EnableObjectMultiplayer != null)
        {
            MultiplayerStage.EnableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void OfflineGame()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(false);
        this.NoLogin.SetActive(false);
        this.Lock.SetActive(false);
        this.Offline.SetActive(true);
        this.AvatarLocalPlayer.sprite = this.DefaultAvatar;
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (MultiplayerStage.EnableObjectMultiplayer != null)
        {
            MultiplayerStage.EnableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void RefreshGame()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(true);
        this.Offline.SetActive(false);
        this.Lock.SetActive(false);
        this.NoLogin.SetActive(false);
        if (MultiplayerStage.DisableObjectMultiplayer != null)
        {
            MultiplayerStage.DisableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = false;
    }

    public void LockStage()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(false);
        this.Offline.SetActive(false);
        this.Lock.SetActive(true);
        this.NoLogin.SetActive(false);
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = false;
    }

    public void Hide()
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (this.Vs != null)
        {
            this.Vs.SetActive(false);
        }
        if (MultiplayerStage.EnableObjectMultiplayer != null)
        {
            MultiplayerStage.EnableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void RefreshOnlineAvatar()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        if (Multiplayer.online.AvatarIsReady())
        {
            this.AvatarOnlinePlayer.sprite = Multiplayer.online.getAvatar();
            return;
        }
        this.AvatarOnlinePlayer.sprite = this.DefaultAvatar;
    }

    public void RefreshLocalAvatar()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        if (Multiplayer.local == null)
        {
            return;
        }
        if (Multiplayer.local.AvatarIsReady())
        {
            this.AvatarLocalPlayer.sprite = Multiplayer.local.getAvatar();
            return;
        }
        this.AvatarLocalPlayer.sprite = this.DefaultAvatar;
    }

    public void ShowPlayer(MultiplayerUser local, MultiplayerUser online)
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        this.Refresh.SetActive(false);
        this.Vs.SetActive(true);
        this.Offline.SetActive(false);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(true);
        this.Lock.SetActive(false);
        this.NoLogin.SetActive(false);
        MultiplayerStage.EnableObjectMultiplayer();
        this.EnableMulti();
        this.NameLocalPlayer.text = LocalizationManager.GetText("you_new");
        int? position = local.position;
        string text;
        if (position != null && position.GetValueOrDefault() > 0)
        {
            text = local.position.ToString() + " " + LocalizationManager.GetText("position_mult_new");
        }
        else
        {
            text = "- " + LocalizationManager.GetText("position_mult_new");
        }
        this.PositionLocalPlayer.text = text;
        this.PowerLocalPlayer.text = LocalizationManager.GetText("power_new2") + " " + local.power.ToString();
        this.NameOnlinePlayer.text = online.getName();
        this.PositionOnlinePlayer.text = online.position.ToString() + " " + LocalizationManager.GetText("position_mult_new");
        this.PowerOnlinePlayer.text = LocalizationManager.GetText("power_new2") + " " + online.power.ToString();
        this.RefreshOnlineAvatar();
        int? positionDifference = (local.position != null && online.position != null) ? new int?(local.position.GetValueOrDefault() - online.position.GetValueOrDefault()) : null;
        if (positionDifference != null)
        {
            this.ComparisonText.text = Mathf.Abs(positionDifference.Value).ToString();
            if (positionDifference != null && positionDifference.GetValueOrDefault() > 0)
            {
                this.ComparisonUp.SetActive(true);
                this.ComparisonDown.SetActive(false);
            }
            else
            {
                this.ComparisonUp.SetActive(false);
                this.ComparisonDown.SetActive(true);
            }
        }
        else
        {
            this.ComparisonText.text = string.Empty;
            this.ComparisonUp.SetActive(false);
            this.ComparisonDown.SetActive(false);
        }
        Multiplayer.endSearch = true;
    }

    [Header("Local Player")]
    public GameObject LocalPlayer;

    public Image AvatarLocalPlayer;

    public Text NameLocalPlayer;

    public Text PositionLocalPlayer;

    public Text PowerLocalPlayer;

    [Header("Player Online")]
    public GameObject OnlinePlayer;

    public Image AvatarOnlinePlayer;

    public Text NameOnlinePlayer;

    public Text PositionOnlinePlayer;

    public Text PowerOnlinePlayer;

    [Header("Comparison")]
    public GameObject ComparisonUp;

    public GameObject ComparisonDown;

    public Text ComparisonText;

    [Header("Other object")]
    public GameObject Refresh;

    public GameObject Offline;

    public GameObject NoLogin;

    public GameObject Vs;

    public GameObject Lock;

    public Sprite DefaultAvatar;

    public static MultiplayerStage Instance;

    public static bool EnableMultiplayer;

    public static int? SelectedTier;

    private bool ClickLoginButton;
}

public class MultiplayerStageSummary : MonoBehaviour
{
    private void OnEnable()
    {
        Multiplayer.local.raceTime = new float?(GameController.instance.raceTime);
        Multiplayer.local.carID = new int?(GarageController.selectedCarIndex);
        Multiplayer.local.setName(LocalizationManager.GetText("you_new"));
        Multiplayer.local.endRace = new int?(GameController.instance.StageWon ? 0 : 1);
        int? endRace = Multiplayer.online.endRace;
        if (endRace != null && endRace.GetValueOrDefault() > 0 && !GameController.instance.StageWon)
        {
            this.win = Multiplayer.local;
            this.lose = Multiplayer.online;
            this.Logo1.GetComponent<SpriteRenderer>().sprite = (this.Logo2.GetComponent<SpriteRenderer>().sprite = this.loseSprite);
            this.Blenda1.GetComponent<MeshRenderer>().material = this.red;
        }
        else
        {
            float? raceTime = Multiplayer.online.raceTime;
            if ((raceTime != null && raceTime.GetValueOrDefault() > GameController.instance.raceTime && GameController.instance.StageWon) || ((endRace = Multiplayer.online.endRace) != null && endRace.GetValueOrDefault() > 0))
            {
                this.win = Multiplayer.local;
                this.lose = Multiplayer.online;
            }
            else
            {
                this.lose = Multiplayer.local;
                this.win = Multiplayer.online;
            }
        }
        this.name1.text = this.win.getName();
        this.motorName1.text = ((CarsData.instance.cars.Length > this.win.carID.Value) ? CarsData.instance.cars[this.win.carID.Value].displayName : CarsData.instance.cars[0].displayName);
        this.power1.text = this.win.power.Value.ToString();
        endRace = this.win.endRace;
        this.time1.text = ((endRace.GetValueOrDefault() == 0 && endRace != null) ? this.win.raceTime.Value.ToString("0.00") : "--.--");
        this.name2.text = this.lose.getName();
        this.motorName2.text = ((CarsData.instance.cars.Length > this.lose.carID.Value) ? CarsData.instance.cars[this.lose.carID.Value].displayName : CarsData.instance.cars[0].displayName);
        this.power2.text = this.lose.power.Value.ToString();
        endRace = this.lose.endRace;
        this.time2.text = ((endRace.GetValueOrDefault() == 0 && endRace != null) ? this.lose.raceTime.Value.ToString("0.00") : "--.--");
    }

    [SerializeField]
    public TextMesh name1;

    [SerializeField]
    public TextMesh motorName1;

    [SerializeField]
    public TextMesh power1;

    [SerializeField]
    public TextMesh time1;

    [SerializeField]
    public TextMesh name2;

    [SerializeField]
    public TextMesh motorName2;

    [SerializeField]
    public TextMesh power2;

    [SerializeField]
    public TextMesh time2;

    private MultiplayerUser win;

    private MultiplayerUser lose;

    [SerializeField]
    public GameObject Logo1;

    [SerializeField]
    public GameObject Blenda1;

    [SerializeField]
    public GameObject Logo2;

    [SerializeField]
    public GameObject Blenda2;

    [SerializeField]
    public Material red;

    [SerializeField]
    public Material green;

    [SerializeField]
    public Sprite winSprite;

    [SerializeField]
    public Sprite loseSprite;
}

public class MultiplayerStoreModeUI : Touchable
{
    public static event Action RefreshUI;

    private void OnEnable()
    {
        this.Refresh();
        MultiplayerStoreModeUI.RefreshUI = (Action)Delegate.Combine(MultiplayerStoreModeUI.RefreshUI, new Action(this.Refresh));
    }

    private void OnDisable()
    {
        MultiplayerStoreModeUI.RefreshUI = (Action)Delegate.Remove(MultiplayerStoreModeUI.RefreshUI, new Action(this.Refresh));
    }

    public override void OnTouchUp()
    {
        this.Refresh();
    }

    public void Refresh()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            foreach (GameObject gameObject in this.HideObjectMultiplayer)
            {
                if (gameObject != null)
                {
                    gameObject.SetActive(false);
                }
            }
            return;
        }
        foreach (GameObject gameObject in this.HideObjectMultiplayer)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }
        this.text.text = ((Connectivity.IsInternetConnected() && GPSManager.instance.IsLoggedIn()) ? LocalizationManager.GetText("on_new") : LocalizationManager.GetText("off_new"));
    }

    public static void RefreshUIAction()
    {
        if (MultiplayerStoreModeUI.RefreshUI != null)
        {
            MultiplayerStoreModeUI.RefreshUI();
        }
    }

    [SerializeField]
    private TextMesh text;

    [SerializeField]
    private TextMesh textshadow;

    [SerializeField]
    private GameObject[] HideObjectMultiplayer;

    public Color red;

    public Color green;
}

public class MultiplayerUser
{
    public MultiplayerUser()
    {
        this.crash = new int[0];
    }

    public MultiplayerUser(string name, int? power, int? position, Sprite avatar = null, int? raceTime = null, int? endRace = null, int? carID = null, params int[] crash)
    {
        this.name = name;
        this.power = power;
        this.position = position;
        if (avatar != null)
        {
            this.avatar = avatar;
        }
        this.raceTime = ((raceTime != null) ? new float?((float)raceTime.Value) : null);
        this.endRace = endRace;
        this.carID = carID;
        if (crash != null)
        {
            this.crash = crash;
        }
    }

    public void setName(string playerName)
    {
        this.name = ((playerName.Length <= 7) ? playerName : (playerName.Substring(0, 7) + "."));
    }

    public string getName()
    {
        return this.name;
    }

    public void setAvatar(Texture2D avatar)
    {
        Texture2D tex = this.CalculateTexture(avatar.height, avatar.width, (float)(avatar.height / 2), (float)(avatar.height / 2), (float)(avatar.width / 2), avatar);
        this.avatar = Sprite.Create(tex, new Rect(0f, 0f, (float)avatar.width, (float)avatar.height), new Vector2(0.5f, 0.5f), 39f);
    }

    private Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
    {
        Color[] pixels = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
        Texture2D texture2D = new Texture2D(h, w);
        for (int i = 0; i < h * w; i++)
        {
            int y = Mathf.FloorToInt((float)i / (float)w);
            int x = Mathf.FloorToInt((float)i - (float)(y * w));
            if (r * r >= ((float)x - cx) * ((float)x - cx) + ((float)y - cy) * ((float)y - cy))
            {
                texture2D.SetPixel(x, y, pixels[i]);
            }
            else
            {
                texture2D.SetPixel(x, y, Color.clear);
            }
        }
        texture2D.Apply();
        return texture2D;
    }

    public void setAvatar(Sprite avatar)
    {
        this.avatar = avatar;
    }

    public bool AvatarIsReady()
    {
        return this.avatar != null && this.avatar.texture != null;
    }

    public Sprite getAvatar()
    {
        return this.avatar;
    }

    public bool isMultiplayerReady()
    {
        if (this.name == null)
        {
            return false;
        }
        int? power = this.power;
        if (power == null)
        {
            return false;
        }
        int? position = this.position;
        if (position == null)
        {
            return false;
        }
        float? raceTime = this.raceTime;
        if (raceTime == null)
        {
            return false;
        }
        int? endRace = this.endRace;
        if (endRace == null)
        {
            return false;
        }
        return raceTime != null && raceTime.GetValueOrDefault() > 30f;
    }

    private string name;

    public int? power;

    public int? position;

    private Sprite avatar;

    public int[] crash;

    public float? raceTime;

    public int? endRace;

    public int? carID;

    public bool bot;

    public float progress;

    public bool stop;
}

public class Multitouchable : MonoBehaviour
{
    public virtual void OnTouchDown(Vector3 touchPos)
    {
    }

    public virtual void OnTouchDrag(Vector3 touchPos)
    {
    }

    public virtual void OnTouchUp()
    {
    }

    public bool canMoveOutside;
}

namespace MIVEFEN.Notifications
{
    public class Notification
    {
        public Notification(int id, NotificationChannel channel)
        {
            this.id = id;
            this.idString = id.ToString();
            this.channel = channel;
        }

        public int Id
        {
            get
            {
                return this.id;
            }
            private set
            {
                this.id = value;
            }
        }

        public string IdString
        {
            get
            {
                return this.idString;
            }
            private set
            {
                this.idString = value;
            }
        }

        public DateTime TimeToFire
        {
            get
            {
                return this.timeToFire;
            }
            set
            {
                this.timeToFire = value;
            }
        }

        public long MillisToRepeat
        {
            get
            {
                return this.millisToRepeat;
            }
            set
            {
                this.millisToRepeat = value;
            }
        }

        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        public string IconName
        {
            get
            {
                return this.iconName;
            }
            set
            {
                this.iconName = value;
            }
        }

        public bool ClearPreviousNotifications
        {
            get
            {
                return this.clearPreviousNotifications;
            }
            set
            {
                this.clearPreviousNotifications = value;
            }
        }

        public NotificationChannel Channel
        {
            get
            {
                return this.channel;
            }
            private set
            {
                this.channel = value;
            }
        }

        private int id;

        private string idString;

        private DateTime timeToFire;

        private long millisToRepeat;

        private string status;

        private string title;

        private string content;

        private string iconName;

        private NotificationChannel channel;

        private bool clearPreviousNotifications = true;
    }
}

public class Notifications : NotificationsBase<Notifications>
{
    private void Awake()
    {
        Notifications.instance = this;
        this.Init();
    }

    public void Init()
    {
        base.InitInternal(true);
        NotificationsAndroid.Init(true);
    }

    public DateTime CreateNotificationNextWeekday(DayOfWeek day, int hour, TimeSpan offset, string message = Notifications.defaultMessage, int id = 0)
    {
        DateTime dateTime = Notifications.NearestDay(day, hour, offset);
        if ((dateTime - DateTime.Now).TotalHours < 4.0)
        {
            dateTime = dateTime.AddDays(7.0);
        }
        this.CreateNotification(dateTime, Notifications.defaultTitle, message, id);
        return dateTime;
    }

    public void CreateNotification(DateTime date, string title, string message, int id = 0)
    {
        if (date.Subtract(DateTime.Now).TotalMinutes < 59.0)
        {
            return;
        }
        base.SetNotification(new global::MIVEFEN.Notifications.Notification(id, new NotificationChannel(id.ToString()))
        {
            Title = title,
            Content = message,
            TimeToFire = date
        });
    }

    public void CreateNotification(DateTime date, string message, int id = 0)
    {
        this.CreateNotification(date, Notifications.defaultTitle, message, id);
    }

    public void RemoveNotification(int id = 0)
    {
        base.Remove(new int[] { id });
    }

    private static DateTime NearestDay(DayOfWeek dayOfWeek, int hour, TimeSpan offset)
    {
        DateTime now = DateTime.Now;
        int daysAhead = ((int)(dayOfWeek - now.DayOfWeek) + 7) % 7;
        DateTime dateTime = now.AddDays((double)daysAhead);
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour, 0, 0, 0).Add(offset);
    }

    protected override void InitChannels()
    {
    }

    public static Notifications instance;

    private static readonly string defaultTitle = "Start The Engine";

    private const string defaultMessage = "Become Racing Legend";
}

public class OfferBox : MonoBehaviour
{
    private void Start()
    {
        this._StartPos = this._Container.transform.localPosition;
    }

    private void OnEnable()
    {
        if (StarterPack.CurrentPack == null)
        {
            this._Container.SetActive(false);
            return;
        }
        this._Container.SetActive(true);
        base.InvokeRepeating("Shake", 5f, 15f);
        base.StartCoroutine("CountDown");
    }

    private void OnDisable()
    {
        base.StopCoroutine("CountDown");
        base.CancelInvoke("Shake");
    }

    public void Shake()
    {
        if (base.gameObject.activeSelf)
        {
            base.StartCoroutine(this.MoveAndShake());
        }
    }

    private IEnumerator MoveAndShake()
    {
        yield return base.StartCoroutine(this.Move(this._Container.transform, 5f, 0.5f));
        base.StartCoroutine(this.Shaking(this._Container.transform, 3f, 1f));
        yield break;
    }

    private IEnumerator Move(Transform trans, float delta, float time = 1f)
    {
        Vector3 currPos = this._StartPos;
        float step = 0f;
        while (step < 6.2831855f)
        {
            step += 6.2831855f / time * Time.deltaTime;
            currPos.y = this._StartPos.y + Mathf.Sin(step) * delta;
            trans.localPosition = currPos;
            yield return null;
        }
        yield break;
    }

    private IEnumerator Shaking(Transform trans, float angle = 3f, float time = 1f)
    {
        Quaternion currentRotation = trans.localRotation;
        Vector3 currentAng = currentRotation.eulerAngles;
        float step = 0f;
        while (step < 6.2831855f)
        {
            step += 6.2831855f / time * Time.deltaTime;
            currentAng.z = Mathf.Sin(step) * angle;
            currentRotation.eulerAngles = currentAng;
            trans.localRotation = currentRotation;
            yield return null;
        }
        yield break;
    }

    private IEnumerator CountDown()
    {
        for (; ; )
        {
            TimeSpan timeSpan = InGameTSVManager.StarterPack.HideDate - DateTime.Now;
            yield return new WaitForEndOfFrame();
            this._Timer.text = string.Format("{0:0}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            yield return new WaitForSeconds(0.3f);
        }
    }

    [SerializeField]
    private TextMesh _Timer;

    [SerializeField]
    private GameObject _Container;

    private Vector3 _StartPos;
}

public class OilWellAnimatorController : MonoBehaviour
{
    private void Awake()
    {
        if (this._Animator == null)
        {
            this._Animator = base.GetComponent<Animator>();
        }
    }

    private IEnumerator Start()
    {
        while (this._Animator == null || GameController.instance == null)
        {
            yield return null;
        }
        if (!OilWellAnimatorController._Animators.Contains(this._Animator))
        {
            OilWellAnimatorController._Animators.Add(this._Animator);
        }
        yield break;
    }

    private void OnDestroy()
    {
        OilWellAnimatorController._Animators.Remove(this._Animator);
    }

    public static void PlayAnimations(bool state)
    {
        foreach (Animator animator in OilWellAnimatorController._Animators)
        {
            animator.speed = (state ? 1f : 0f);
        }
    }

    [SerializeField]
    private Animator _Animator;

    private static List<Animator> _Animators = new List<Animator>();
}

public class OneButtonPopupController : MonoBehaviour
{
    public TextMesh text;

    public TextMesh button;
}
