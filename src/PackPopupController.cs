/*
 * Popup that displays the contents of StarterPack.CurrentPack when it becomes active and lets the
 * player buy it. Show turns the object on, which triggers the OnEnable fill-in, and replaces the
 * menu's back action with Hide. Hide turns the object off and puts the earlier back action back.
 * SetBonuses lets the caller override the lives count and bonus icons with custom content after
 * the popup is shown.
 */
using UnityEngine;

public class PackPopupController : MonoBehaviour {

    [SerializeField] private StarterPack _StarterPack;
    [SerializeField] private SpriteRenderer _CarIcon;
    [SerializeField] private TextMesh _LifeAmount;
    [SerializeField] private TextMesh _CashAmount;
    [SerializeField] private TextMesh _CashAmountHard;
    [SerializeField] private TextMesh _Price;
    [SerializeField] private GameObject _ExtraLife;
    [SerializeField] private GameObject _NoAds;
    [SerializeField] private GameObject _DoubleCash;
    [SerializeField] private GameObject _WrongWay;
    [SerializeField] private GameObject _NearMiss;
    [SerializeField] private GameObject _Speeding;

    /// <summary>
    /// Back handler that was installed before Show, kept so Hide can restore it.
    /// </summary>
    System.Action previousBackAction;

    void OnEnable()
    {//Show the pack contents here.
        // With no current pack, the labels and icons keep whatever they showed before.
        if (StarterPack.CurrentPack != null)
        {
            string key = string.Empty;
            _Price.text = ShopManager.instance.GetPrice(key); 

            // load info into UI:
            _CarIcon.sprite = CarsData.instance.cars[StarterPack.CurrentPack.CarOrder].carSprite;
            _LifeAmount.text = StarterPack.CurrentPack.ExtraLife.ToString();
            _ExtraLife.SetActive(StarterPack.CurrentPack.ExtraLife > 0);
            _CashAmount.text = StarterPack.CurrentPack.CashAmount.ToString();
            _CashAmountHard.text = StarterPack.CurrentPack.HardAmount.ToString();
            // NoAds and DoubleCash count as on when nonzero, while the lives, speeding and
            // near-miss icons need a positive value.
            _NoAds.SetActive(StarterPack.CurrentPack.NoAds != 0);
            _DoubleCash.SetActive(StarterPack.CurrentPack.DoubleCash != 0);
            _Speeding.SetActive(StarterPack.CurrentPack.SpeedingBonus > 0);
            _NearMiss.SetActive(StarterPack.CurrentPack.NearMissBonus > 0);
        }
    }

    void Update()
    {
    }

    
    public void Show()
    {
        gameObject.SetActive(true);
        previousBackAction = MenuController.instance.backAction;
        MenuController.instance.backAction = Hide;
    }

    /// <summary>
    /// Overwrites what OnEnable showed; it can also switch the wrong-way icon, which OnEnable
    /// leaves unchanged.
    /// </summary>
    public void SetBonuses(int livesAmount, bool noAds, bool doubleCash, bool wrongWay, bool nearMiss, bool speeding)
    {
        //custom pack content
        _LifeAmount.text = livesAmount.ToString();
        _ExtraLife.SetActive(livesAmount > 0);
        _NoAds.SetActive(noAds);
        _DoubleCash.SetActive(doubleCash);
        _WrongWay.SetActive(wrongWay);
        _NearMiss.SetActive(nearMiss);
        _Speeding.SetActive(speeding);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        MenuController.instance.backAction = previousBackAction;
    }

    /// <summary>
    /// Attempts the purchase and then closes the popup.
    /// </summary>
    public void Buy()
    {
        _StarterPack.TryBuying();
        Hide();
    }
}
