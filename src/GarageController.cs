/*
 * Runs a garage screen where the player cycles through a fixed ring of vehicles, previews paint
 * colors and decals on a freshly loaded model, buys vehicles, colors, decals and upgrades, and
 * reads stat bars. OnEnable shows the scene objects and starts a coroutine that waits for tuning
 * data from InGameTSVManager, then selects the car saved under the PlayerPrefs key "car".
 * SelectCar is the hub: it rebuilds the model, restores the saved choices and refreshes every
 * panel, price and button. Purchases come in pairs: a Try method checks the balance and opens a
 * confirm popup, and the popup's callback re-reads the price and debits it. Selection lives in
 * instance indices plus the static selectedCarIndex and currentPurchaseType, and each choice is
 * persisted through Save on the car's CarsData.carsInfo entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageController : MonoBehaviour
{
    /// <summary>
    /// A tab button built from three objects. Select shows the big text and the plain backdrop and
    /// hides the small text, and Unselect does the reverse. All three fields must be assigned,
    /// because neither method checks for null.
    /// </summary>
    [Serializable]
    public class GarageModeButton
    {
        public GameObject smallText;
        public GameObject bigText;
        public GameObject plain;

        public void Select()
        {
            smallText.SetActive(false);
            bigText.SetActive(true);
            plain.SetActive(true);
        }

        public void Unselect()
        {
            smallText.SetActive(true);
            bigText.SetActive(false);
            plain.SetActive(false);
        }
    }

    /// <summary>
    /// The tab being shown. StartGarage and SelectCar branch only on upgrade, decals and colors, so
    /// with tire no panel method runs there.
    /// </summary>
    public enum PurchaseType
    {
        upgrade,
        colors,
        tire,
        decals
    }

    /// <summary>
    /// Wrap bound for NextCar and PreviousCar, which therefore produce indices 0 to 9 whatever the
    /// length of CarsData.carsInfo; _Pages and the car arrays must hold at least this many entries.
    /// </summary>
    private const int TOTAL_CAR_NUM = 10;

    public GameObject decalsPanel;

    public GameObject upgrade;

    public GameObject buttonNext;

    public GameObject buttonPrevious;

    public GameObject purchaseBar;

    public GameObject buttonPlay;

    public GameObject buttonBuy;

    public GameObject lockedObject;

    public GameObject colorBorder;

    public GameObject colors;

    public GarageModeButton buttonTiresSelected;

    public GarageModeButton buttonColorsSelected;

    public GarageModeButton buttonUpgradeSelected;

    public ColorButton[] colorButtons;

    public SpriteRenderer SR_DecalColor;

    public SpriteRenderer SR_Decal;

    public UpgradeButton buttonSpeedUpgrade;

    public UpgradeButton buttonLifeUpgrade;

    public UpgradeButton buttonBrakeUpgrade;

    public StatisticBar barSpeed;

    public StatisticBar barSteering;

    public StatisticBar barBrake;

    public TextMesh carPrice;

    public TextMesh carPricePremium;

    /// <summary>
    /// Gap added to the fixed 110-unit button width when LocateButtons spaces the color buttons.
    /// </summary>
    public float buttonDistance;

    public GameObject carsObject;

    public GameObject padlock;

    public Transform carCamera;

    public TextMesh carDisplayName;

    public GameObject decalLock;

    public TextMesh decalPrice;

    private GarageCar selectedCar;

    /// <summary>
    /// Static, so it keeps its value between garage openings. SelectCar reads the old value to
    /// reset the previous page sprite before it overwrites it.
    /// </summary>
    public static int selectedCarIndex;

    /// <summary>
    /// Previewed color. currentColor holds the owned color to fall back to, and SelectLastColor
    /// returns to it when the preview is not bought.
    /// </summary>
    private int selectedColorIndex;

    private int selectedDecalIndex;

    private int selectedDecalColorIndex;

    /// <summary>
    /// Last owned decal, set by SelectCar, by ShowDecals when the previewed decal is owned, and by
    /// BuyDecal; SelectLastDecal falls back to it.
    /// </summary>
    private int currentDecal;

    private int currentColor;

    /// <summary>
    /// Stored by BuyColor(ColorButton) and BuyDecalAndColor, so the parameterless BuyColor popup
    /// callback knows which button is being bought.
    /// </summary>
    private ColorButton colorToBuy;

    private DecalButton decalToBuy;

    /// <summary>
    /// Static, so the open tab survives leaving and re-entering the garage; SelectCar and
    /// StartGarage reopen it.
    /// </summary>
    public static PurchaseType currentPurchaseType;

    [SerializeField]
    private Sprite _ActivePage;

    [SerializeField]
    private Sprite _InactivePage;

    [SerializeField]
    private SpriteRenderer[] _Pages;

    [SerializeField]
    private Extras _Extras;

    [SerializeField]
    private GameObject _spawnedCar;

    [SerializeField]
    private GameObject _showCase;

    [SerializeField]
    private GameObject _canvas;

    [SerializeField]
    private GameObject _buyHardButton;

    [SerializeField]
    private Transform _positionIfOneAvailable;

    /// <summary>
    /// Captured in Awake, so SetBuyButtonsPositions can put both price groups back before it moves
    /// either one.
    /// </summary>
    private Vector3 _startCarPricePos;

    private Vector3 _startCarPricePremiumPos;

    [SerializeField]
    private Transform _carPriceParent;

    [SerializeField]
    private Transform _carPricePremiumParent;

    /// <summary>
    /// Entry for the selected car; it throws if selectedCarIndex is outside CarsData.carsInfo.
    /// </summary>
    public static CarInfo CurrentCarInfo
    {
        get
        {
            return CarsData.carsInfo[selectedCarIndex];
        }
    }

    private void Awake()
    {
        // Recorded before any SelectCar run can move the parents, so these are the layout
        // positions.
        _startCarPricePos = _carPriceParent.localPosition;
        _startCarPricePremiumPos = _carPricePremiumParent.localPosition;
    }

    private void OnEnable()
    {
        _spawnedCar.SetActive(value: true);
        _showCase.SetActive(value: true);
        _canvas.SetActive(value: true);
        // Started by name; the selection work waits inside the coroutine until the tuning data is
        // ready.
        StartCoroutine("StartGarage");
    }

    private void OnDisable()
    {
        // Checked because these objects may already be destroyed during scene teardown, and Unity
        // then compares destroyed objects equal to null.
        if (_spawnedCar != null)
        {
            _spawnedCar.SetActive(value: false);
        }
        if (_showCase != null)
        {
            _showCase.SetActive(value: false);
        }
        if (_canvas != null)
        {
            _canvas.SetActive(value: false);
        }
    }

    private IEnumerator StartGarage()
    {
        // Button layout needs only TouchManager, so it runs before the wait.
        LocateButtons();
        // Polls once per frame. SelectCar reads prices, power and stats from InGameTSVManager, so
        // it must not run before the data is ready.
        while (!InGameTSVManager.instance.IsSteeringDataReady)
        {
            yield return null;
        }
        // The saved index defaults to 0 when the key is missing and is clamped before SelectCar
        // uses it.
        SelectCar(Mathf.Clamp(PlayerPrefs.GetInt("car", 0), 0, CarsData.carsInfo.Length));
        // SelectCar has already run this same dispatch on the remembered tab; this reapplies it
        // after selection.
        if (currentPurchaseType == PurchaseType.upgrade)
        {
            ShowUpgrade();
        }
        else if (currentPurchaseType == PurchaseType.decals)
        {
            ShowDecals();
        }
        else if (currentPurchaseType == PurchaseType.colors)
        {
            ShowColors();
        }
    }

    private void LocateButtons()
    {
        // Centers the row around center.x, with each button taking 110 + buttonDistance. With 4
        // buttons and a gap of 10, the row starts at center.x − 4·0.5·120 = center.x − 240 and
        // places buttons at −240, −120, 0 and +120. Only x changes.
        float posX = TouchManager.instance.center.x;
        if (colorButtons.Length > 1)
        {
            // A single button skips the shift and sits at the center.
            posX -= colorButtons.Length * 0.5f * (110f + buttonDistance);
        }
        for (int i = 0; i < colorButtons.Length; i++)
        {
            colorButtons[i].transform.position = new Vector3(posX, colorButtons[i].transform.position.y, colorButtons[i].transform.position.z);
            posX += 110f + buttonDistance;
        }
    }

    private void ShowColors()
    {
        // The tires tab is unselected only when the color panel is not yet visible in the
        // hierarchy.
        if (!colors.activeInHierarchy)
        {
            buttonTiresSelected.Unselect();
        }
        buttonColorsSelected.Select();
        buttonUpgradeSelected.Unselect();
        // The panel appears only for an owned car, although the tab is still marked selected.
        colors.SetActive(CarsData.carsInfo[selectedCarIndex].available);
        currentPurchaseType = PurchaseType.colors;
        decalsPanel.SetActive(value: false);
        upgrade.SetActive(value: false);
    }

    private void ShowDecals()
    {
        buttonTiresSelected.Select();
        buttonColorsSelected.Unselect();
        buttonUpgradeSelected.Unselect();
        colors.SetActive(value: false);
        upgrade.SetActive(value: false);
        // Locked cars keep the decal panel hidden.
        decalsPanel.SetActive(CarsData.carsInfo[selectedCarIndex].available);
        // An owned preview becomes the fallback, so a later SelectLastDecal keeps it.
        if (CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex])
        {
            currentDecal = selectedDecalIndex;
        }
        currentPurchaseType = PurchaseType.decals;
    }

    private void ShowUpgrade()
    {
        // Previews that were not bought are reverted to the owned decal and color, and saved,
        // before the upgrade panel opens, so the model never keeps an unpaid look.
        SelectLastDecal();
        SelectLastColor();
        buttonTiresSelected.Unselect();
        buttonColorsSelected.Unselect();
        buttonUpgradeSelected.Select();
        colors.SetActive(value: false);
        decalsPanel.SetActive(value: false);
        upgrade.SetActive(CarsData.carsInfo[selectedCarIndex].available);
        currentPurchaseType = PurchaseType.upgrade;
    }

    /// <summary>
    /// A first tap on a different color only previews it; buy: false stops it from being saved as
    /// the car's color. Tapping the already previewed button opens the purchase popup, whose cancel
    /// callback reverts to the owned color. When the soft balance is short, the top-up popup opens
    /// instead.
    /// </summary>
    public void BuyColor(ColorButton colorButton)
    {
        if (selectedColorIndex != colorButton.id)
        {
            SelectColor(colorButton.id, buy: false);
            return;
        }
        colorToBuy = colorButton;
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= colorButton.price)
        {
            MenuController.instance.ShowBuyPopup(Translations.Get("buy_color"), colorButton.price, BuyColor, SelectLastColor);
        }
        else
        {
            ShowBuyMoneyPopup(colorButton.price);
        }
    }

    /// <summary>
    /// Popup confirm callback. Because &amp;&amp; short-circuits, DebitBalance runs only when the
    /// previewed color is unowned, so an owned color is never charged. Ownership is written at
    /// colorToBuy's position in colorButtons, which becomes the fallback and is then applied and
    /// saved.
    /// </summary>
    public void BuyColor()
    {
        if (!CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex] && ShopManager.instance.DebitBalance(colorToBuy.price))
        {
            int id = Array.IndexOf(colorButtons, colorToBuy);
            CarsData.carsInfo[selectedCarIndex].colors[id] = true;
            CarsData.carsInfo[selectedCarIndex].Save();
            currentColor = id;
            SelectColor(id);
            MenuController.instance.UpdateMoney();
            colorToBuy.SetAvailable(true);
        }
    }

    /// <summary>
    /// Does nothing at all for a special car, so the index, border and material keep their previous
    /// state. colorIndex addresses colorButtons, paintColors and specularColors alike, so those
    /// arrays must line up. The car's saved color changes only when buy is true, while the material
    /// always shows the preview.
    /// </summary>
    public void SelectColor(int colorIndex, bool buy = true)
    {
        if (!selectedCar.special)
        {
            selectedColorIndex = colorIndex;
            colorBorder.transform.position = new Vector3(colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y, colorButtons[selectedColorIndex].transform.position.z);
            if (buy)
            {
                CarsData.carsInfo[selectedCarIndex].color = selectedColorIndex;
                CarsData.carsInfo[selectedCarIndex].Save();
            }
            selectedCar.GetComponent<Renderer>().material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
            selectedCar.GetComponent<Renderer>().material.SetColor("_SpecColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);
            ShowBuyPlayButton();
        }
    }

    /// <summary>
    /// Variant that always saves the choice. The index comes from the button's position in
    /// colorButtons, so a button that is not in the array gives −1 and the indexing throws.
    /// </summary>
    public void SelectColor(ColorButton colorButton)
    {
        if (!selectedCar.special)
        {
            selectedColorIndex = Array.IndexOf(colorButtons, colorButton);
            colorBorder.transform.position = new Vector3(colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y, colorButtons[selectedColorIndex].transform.position.z);
            CarsData.carsInfo[selectedCarIndex].color = selectedColorIndex;
            CarsData.carsInfo[selectedCarIndex].Save();
            ShowBuyPlayButton();
            selectedCar.GetComponent<Renderer>().material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
            selectedCar.GetComponent<Renderer>().material.SetColor("_SpecColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);
        }
    }

    private void TryUpgradeSpeed()
    {
        // Offered only below the cap from the tuning data. The price depends on the current level
        // and is paid in soft currency, and the popup has no cancel action.
        if (CarsData.carsInfo[selectedCarIndex].speed < InGameTSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
        {
            int speedUpgradePrice = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= speedUpgradePrice)
            {
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeSpeed"), speedUpgradePrice, UpgradeSpeed);
            }
            else
            {
                ShowBuyMoneyPopup(speedUpgradePrice);
            }
        }
    }

    /// <summary>
    /// Example: index 2, name "Alpha" and suffix "_s" give "2_Alpha_3_s", the one-based number
    /// following the name.
    /// </summary>
    public string ItemName(string suffix)
    {
        return $"{selectedCarIndex}_{CurrentCarInfo.name}_{selectedCarIndex + 1}{suffix}";
    }

    private void UpgradeSpeed()
    {
        // The price is recomputed at confirm time from the current level, so the charge matches
        // the level being bought. The level rises only if the debit succeeds.
        int speedUpgradePrice = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
        if (ShopManager.instance.DebitBalance(speedUpgradePrice))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].speed++;
            CarsData.carsInfo[selectedCarIndex].Save();
            UpdateUpgradeButtons();
            UpdateStatistic();
        }
    }

    private void TryUpgradeExtraTime()
    {
        // Same pattern as speed, but paid in hard currency.
        if (CarsData.carsInfo[selectedCarIndex].extraTime < InGameTSVManager.instance.GetExtraTimeUpgradesCount(selectedCarIndex))
        {
            int extraTimePrice = InGameTSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= extraTimePrice)
            {
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeExtraTime"), extraTimePrice, UpgradeExtraTime, null, ShopManager.CurrencyType.hard);
            }
            else
            {
                ShowBuyMoneyPopup(extraTimePrice, ShopManager.CurrencyType.hard);
            }
        }
    }

    private void UpgradeExtraTime()
    {
        int extraTimePrice = InGameTSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime);
        if (ShopManager.instance.DebitBalance(extraTimePrice, ShopManager.CurrencyType.hard))
        {
            MenuController.instance.UpdateMoney();
            UpgradeExtraTimeSelectedCar();
        }
    }

    /// <summary>
    /// Shared by the paid upgrade and by BuyCarPremium. It does no cap check of its own.
    /// </summary>
    private void UpgradeExtraTimeSelectedCar()
    {
        CarsData.carsInfo[selectedCarIndex].extraTime++;
        CarsData.carsInfo[selectedCarIndex].Save();
        UpdateUpgradeButtons();
        UpdateStatistic();
    }

    private void TryUpgradeLives()
    {
        // The cap is the upgrade count plus one, because totalLives includes the base life. With 3
        // upgrades, buying is allowed while totalLives is below 4. The price is looked up by
        // lives, not totalLives.
        if (CarsData.carsInfo[selectedCarIndex].totalLives < InGameTSVManager.instance.GetLivesUpgradesCount(selectedCarIndex) + 1)
        {
            int lifePrice = InGameTSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= lifePrice)
            {
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeExtraLife"), lifePrice, UpgradeLives, null, ShopManager.CurrencyType.hard);
            }
            else
            {
                ShowBuyMoneyPopup(lifePrice, ShopManager.CurrencyType.hard);
            }
        }
    }

    private void UpgradeLives()
    {
        int lifePrice = InGameTSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
        if (ShopManager.instance.DebitBalance(lifePrice, ShopManager.CurrencyType.hard))
        {
            MenuController.instance.UpdateMoney();
            UpgradeLivesSelectedCar();
        }
    }

    /// <summary>
    /// Both counters rise together, so lives and totalLives keep a constant difference. _Extras is
    /// refreshed because it displays these fields.
    /// </summary>
    private void UpgradeLivesSelectedCar()
    {
        CarsData.carsInfo[selectedCarIndex].lives++;
        CarsData.carsInfo[selectedCarIndex].totalLives++;
        CarsData.carsInfo[selectedCarIndex].Save();
        UpdateUpgradeButtons();
        UpdateStatistic();
        _Extras.UpdateFields();
    }

    /// <summary>
    /// The outgoing car is reverted to its owned decal and color first, so it is saved with owned
    /// choices. Index 9 wraps to 0.
    /// </summary>
    private void NextCar()
    {
        int nextIndex = selectedCarIndex + 1;
        SelectLastDecal();
        SelectLastColor();
        print("车子Id"+nextIndex);
        if (nextIndex > TOTAL_CAR_NUM - 1)
        {
            nextIndex = 0;
        }
        SelectCar(nextIndex);
    }

    private void PreviousCar()
    {
        // Index 0 wraps to TOTAL_CAR_NUM − 1, which is 9.
        int previousIndex = selectedCarIndex - 1;
        SelectLastDecal();
        SelectLastColor();
        if (previousIndex < 0)
        {
            previousIndex = TOTAL_CAR_NUM - 1;
        }
        print("车子Id"+previousIndex);
        SelectCar(previousIndex);
    }

    /// <summary>
    /// Replaces the displayed model with the prefab at Resources path "Garage/" plus the car's
    /// name, parented under carsObject at zero local position and rotation. It then seeds the
    /// preview and fallback indices from the saved color, decal and decal color, reapplies them,
    /// reopens the current tab, and refreshes locks, prices, buttons and stats. The choice is
    /// stored under "car".
    /// </summary>
    public void SelectCar(int index)
    {
        if (selectedCar != null)
        {
            // Frees the previous model and asks Unity to release assets no longer referenced.
            UnityEngine.Object.Destroy(selectedCar.gameObject);
            Resources.UnloadUnusedAssets();
        }
        // Runs before selectedCarIndex is updated, so the old page gets the inactive sprite.
        _Pages[selectedCarIndex].sprite = _InactivePage;
        _Pages[index].sprite = _ActivePage;
        selectedCarIndex = index;
        // Arguments: display name, power at the current speed level, base power and maximum power.
        // UpdateStatistic writes the same text again later in this method.
        carDisplayName.text = string.Format(Translations.Get("info_motocycle_power"), CarsData.instance.cars[index].displayName, InGameTSVManager.instance.GetCarPower(index, CurrentCarInfo.speed), InGameTSVManager.instance.GetCarPower(index), InGameTSVManager.instance.GetCarMaxPower(index));
        string path = "Garage/";
        path += CarsData.instance.cars[index].name;
        print(path);
        GameObject carObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
        selectedCar = carObject.GetComponent<GarageCar>();
        selectedCar.transform.parent = carsObject.transform;
        selectedCar.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        selectedCar.transform.localPosition = Vector3.zero;
        currentColor = CarsData.carsInfo[index].color;
        selectedDecalIndex = CarsData.carsInfo[index].decal;
        currentDecal = selectedDecalIndex;
        selectedDecalColorIndex = CarsData.carsInfo[index].decalColor;
        // Called with buy left true, so the saved color is saved again. For a special car
        // SelectColor does nothing, so selectedColorIndex keeps its earlier value.
        SelectColor(currentColor);
        SelectDecal();
        SelectDecalColor();
        if (currentPurchaseType == PurchaseType.upgrade)
        {
            ShowUpgrade();
        }
        else if (currentPurchaseType == PurchaseType.colors)
        {
            ShowColors();
        }
        else if (currentPurchaseType == PurchaseType.decals)
        {
            ShowDecals();
        }
        // An owned car shows the purchase bar, and a locked car shows the lock overlay and
        // padlock.
        purchaseBar.SetActive(CarsData.carsInfo[index].available);
        lockedObject.SetActive(!CarsData.carsInfo[index].available);
        padlock.SetActive(!CarsData.carsInfo[index].available);
        int _carPrice = InGameTSVManager.instance.GetCarPrice(index);
        int _carPricePremium = InGameTSVManager.instance.GetCarPremiumPrice(index);
        // Runs before the price texts are set, so both parents are visible and placed first.
        SetBuyButtonsPositions(_carPrice, _carPricePremium);
        carPrice.text = _carPrice.ToString();
        carPricePremium.text = _carPricePremium.ToString();
        UpdateColorButtons();
        UpdateUpgradeButtons();
        UpdateStatistic();
        _Extras.UpdateFields();
        ShowBuyPlayButton();
        // Read again by StartGarage and by CheckFavouriteCar.
        PlayerPrefs.SetInt("car", index);
    }

    /// <summary>
    /// Both price groups are reset to their Awake positions and shown. If exactly one price is
    /// positive, it moves to _positionIfOneAvailable and the other is hidden. Example: price 0 and
    /// premium 50 move the premium group and hide the soft one. When both are zero or both
    /// positive, both stay in place.
    /// </summary>
    private void SetBuyButtonsPositions(int _carPrice, int _carPricePremium)
    {
        _carPriceParent.localPosition = _startCarPricePos;
        _carPricePremiumParent.localPosition = _startCarPricePremiumPos;
        _carPriceParent.gameObject.SetActive(value: true);
        _carPricePremiumParent.gameObject.SetActive(value: true);
        if (_carPrice <= 0 && _carPricePremium > 0)
        {
            _carPricePremiumParent.localPosition = _positionIfOneAvailable.localPosition;
            _carPriceParent.gameObject.SetActive(value: false);
        }
        else if (_carPricePremium <= 0 && _carPrice > 0)
        {
            _carPriceParent.localPosition = _positionIfOneAvailable.localPosition;
            _carPricePremiumParent.gameObject.SetActive(value: false);
        }
    }

    private void NextDecalColor()
    {
        selectedDecalColorIndex++;
        // Wraps past the last color back to 0; PreviousDecalColor wraps below 0 to the last index.
        if (selectedDecalColorIndex >= CarsData.instance.cars[selectedCarIndex].decalsColors.Length)
        {
            selectedDecalColorIndex = 0;
        }
        SelectDecalColor();
    }

    private void PreviousDecalColor()
    {
        selectedDecalColorIndex--;
        if (selectedDecalColorIndex < 0)
        {
            selectedDecalColorIndex = CarsData.instance.cars[selectedCarIndex].decalsColors.Length - 1;
        }
        SelectDecalColor();
    }

    /// <summary>
    /// Applies the color to the shader's _DecalColor and to the preview sprite, then saves it.
    /// Decal colors carry no ownership check.
    /// </summary>
    private void SelectDecalColor()
    {
        selectedCar.GetComponent<Renderer>().material.SetColor("_DecalColor", CarsData.instance.cars[selectedCarIndex].decalsColors[selectedDecalColorIndex]);
        SR_DecalColor.color = CarsData.instance.cars[selectedCarIndex].decalsColors[selectedDecalColorIndex];
        CarsData.carsInfo[selectedCarIndex].decalColor = selectedDecalColorIndex;
        CarsData.carsInfo[selectedCarIndex].Save();
    }

    private void NextDecal()
    {
        selectedDecalIndex++;
        // Wraps over the car's decal list; PreviousDecal wraps the other way.
        if (selectedDecalIndex >= CarsData.instance.cars[selectedCarIndex].decals.Length)
        {
            selectedDecalIndex = 0;
        }
        SelectDecal();
    }

    private void PreviousDecal()
    {
        selectedDecalIndex--;
        if (selectedDecalIndex < 0)
        {
            selectedDecalIndex = CarsData.instance.cars[selectedCarIndex].decals.Length - 1;
        }
        SelectDecal();
    }

    /// <summary>
    /// Saves even a decal that is not owned. SelectLastDecal, called from ShowUpgrade, the car
    /// switches and the buy popup's cancel, puts an owned one back.
    /// </summary>
    private void SelectDecal()
    {
        selectedCar.GetComponent<Renderer>().material.SetTexture("_DecalTex", CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalTexture);
        SR_Decal.sprite = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalIcon;
        CarsData.carsInfo[selectedCarIndex].decal = selectedDecalIndex;
        CarsData.carsInfo[selectedCarIndex].Save();
        ShowBuyPlayButton();
    }

    private void SelectLastDecal()
    {
        // Falls back to decal 0 when currentDecal is not owned, so index 0 serves as the default.
        selectedDecalIndex = (CarsData.carsInfo[selectedCarIndex].decals[currentDecal] ? currentDecal : 0);
        SelectDecal();
    }

    private void SelectLastColor()
    {
        selectedColorIndex = (CarsData.carsInfo[selectedCarIndex].colors[currentColor] ? currentColor : 0);
        SelectColor(selectedColorIndex);
    }

    private void ShowBuyPlayButton()
    {
        // An item counts as owned if its flag is set or its price is 0. Decal ownership is checked
        // first: an unowned decal shows its price and the lock whatever the color. An unowned
        // color alone hides the lock but still swaps Play for Buy. When both are owned, Play
        // appears only for an owned car.
        bool decalOwned = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] || CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price == 0;
        bool colorOwned = CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex] || colorButtons[selectedColorIndex].price == 0;
        if (!decalOwned)
        {
            decalPrice.text = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price.ToString();
            decalLock.SetActive(value: true);
            buttonPlay.SetActive(value: false);
            buttonBuy.SetActive(value: true);
        }
        else if (!colorOwned)
        {
            decalLock.SetActive(value: false);
            buttonPlay.SetActive(value: false);
            buttonBuy.SetActive(value: true);
        }
        else
        {
            buttonPlay.SetActive(CarsData.carsInfo[selectedCarIndex].available);
            buttonBuy.SetActive(value: false);
            decalLock.SetActive(value: false);
        }
    }

    private void TryBuyingDecal()
    {
        // A short soft balance opens the top-up popup; cancelling the buy popup reverts the decal.
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price)
        {
            MenuController.instance.ShowBuyPopup(Translations.Get("buy_decal"), CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price, BuyDecal, SelectLastDecal);
        }
        else
        {
            ShowBuyMoneyPopup(CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price);
        }
    }

    /// <summary>
    /// Ownership here uses only the stored flags. The total and the cancel action cover just the
    /// unowned parts. Example: an unowned 200 decal with an owned color gives 200, the buy_decal
    /// text and a cancel that runs only SelectLastDecal. Both unowned give the sum, the fixed
    /// English text and a cancel that reverts both.
    /// </summary>
    private void TryBuyingDecalAndColor()
    {
        bool decalOwned = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex];
        bool colorOwned = CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex];
        Action action = null;
        if (!colorOwned)
        {
            action += SelectLastColor;
        }
        if (!decalOwned)
        {
            action += SelectLastDecal;
        }
        int totalPrice = (decalOwned ? 0 : CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price) + (colorOwned ? 0 : colorButtons[selectedColorIndex].price);
        string text = "buy ";
        if (!colorOwned && !decalOwned)
        {
            text += "this\n decal and color";
        }
        else if (!colorOwned)
        {
            text = Translations.Get("buy_color");
        }
        else if (!decalOwned)
        {
            text = Translations.Get("buy_decal");
        }
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= totalPrice)
        {
            MenuController.instance.ShowBuyPopup(text, totalPrice, BuyDecalAndColor, action);
        }
        else
        {
            ShowBuyMoneyPopup(totalPrice);
        }
    }

    private void BuyDecal()
    {
        // An owned decal is priced at 0 here.
        int price = (CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] ? 0 : CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price);
        if (ShopManager.instance.DebitBalance(price))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] = true;
            CarsData.carsInfo[selectedCarIndex].Save();
            currentDecal = selectedDecalIndex;
            ShowBuyPlayButton();
        }
    }

    /// <summary>
    /// The two debits are separate, and BuyColor runs even when the decal debit fails. currentColor
    /// and colorToBuy are set from the previewed index before BuyColor, which skips already owned
    /// colors.
    /// </summary>
    private void BuyDecalAndColor()
    {
        BuyDecal();
        currentColor = selectedColorIndex;
        colorToBuy = colorButtons[selectedColorIndex];
        BuyColor();
    }

    public void UpdateColorButtons()
    {
        // Loops over the car's color flags, so colorButtons must be at least that long.
        for (int i = 0; i < CarsData.carsInfo[selectedCarIndex].colors.Length; i++)
        {
            colorButtons[i].UpdateButton();
        }
    }

    private void UpdateUpgradeButtons()
    {
        // The lock happens at exact equality with the cap. Otherwise the label shows the next
        // level, current + 1, and the price is for the current level. Example: speed 2 of 5 shows
        // level 3 priced at level 2.
        if (CarsData.carsInfo[selectedCarIndex].speed == InGameTSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
        {
            buttonSpeedUpgrade.Lock(locked: true);
        }
        else
        {
            buttonSpeedUpgrade.levelText.text = string.Format(Translations.Get("upgrade_lvl"), CarsData.carsInfo[selectedCarIndex].speed + 1);
            buttonSpeedUpgrade.priceText.text = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed).ToString();
            buttonSpeedUpgrade.Lock(locked: false);
        }
        // Uses the same count + 1 cap as TryUpgradeLives.
        if (CarsData.carsInfo[selectedCarIndex].totalLives == InGameTSVManager.instance.GetLivesUpgradesCount(selectedCarIndex) + 1)
        {
            buttonLifeUpgrade.Lock(locked: true);
        }
        else
        {
            buttonLifeUpgrade.levelText.text = string.Format(Translations.Get("upgrade_lvl"), CarsData.carsInfo[selectedCarIndex].lives + 1);
            buttonLifeUpgrade.priceText.text = InGameTSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives).ToString();
            buttonLifeUpgrade.Lock(locked: false);
        }
        // The brake button displays and sells the extraTime upgrade.
        if (CarsData.carsInfo[selectedCarIndex].extraTime == InGameTSVManager.instance.GetExtraTimeUpgradesCount(selectedCarIndex))
        {
            buttonBrakeUpgrade.Lock(locked: true);
        }
        else
        {
            buttonBrakeUpgrade.levelText.text = string.Format(Translations.Get("upgrade_lvl"), CarsData.carsInfo[selectedCarIndex].extraTime + 1);
            buttonBrakeUpgrade.priceText.text = InGameTSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime).ToString();
            buttonBrakeUpgrade.Lock(locked: false);
        }
    }

    private void UpdateStatistic()
    {
        // Speed is the max velocity times the speed modifier for the current level. Each bar gets
        // its value over the Global maximum. All three sub-bar values go to barSpeed, indices 0 to
        // 2, as a percentage over 120, 35 and 30. Example: a ratio of 0.6 gives 60 / 120 = 0.5.
        float value = InGameTSVManager.instance.GetVelocityCarsMax(selectedCarIndex) * InGameTSVManager.instance.GetCarSpeedMod(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
        barSpeed.SetValue(value / Global.maxSpeed);
        barSpeed.SetSubBarProgress(0, (value / Global.maxSpeed * 100f) / 120f);
        value = InGameTSVManager.instance.GetCarSteering(selectedCarIndex);
        barSteering.SetValue(value / Global.maxSteer);
        barSpeed.SetSubBarProgress(1, (value / Global.maxSteer * 100f) / 35f);
        value = InGameTSVManager.instance.GetBrakeVelocityMax(selectedCarIndex);
        barBrake.SetValue(value / Global.maxBrake);
        barSpeed.SetSubBarProgress(2, (value / Global.maxBrake * 100f) / 30f);
        carDisplayName.text = string.Format(Translations.Get("info_motocycle_power"), CarsData.instance.cars[selectedCarIndex].displayName, InGameTSVManager.instance.GetCarPower(selectedCarIndex, CurrentCarInfo.speed), InGameTSVManager.instance.GetCarPower(selectedCarIndex), InGameTSVManager.instance.GetCarMaxPower(selectedCarIndex));
    }

    private void TryBuyCar()
    {
        // When purchase order is enforced, the previous car must be owned. The clamp keeps index 0
        // from reading below the array.
        if (InGameTSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available)
        {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous bikes first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }
        int carPrice = InGameTSVManager.instance.GetCarPrice(selectedCarIndex);
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= carPrice)
        {
            MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), carPrice, BuyCar);
        }
        else
        {
            ShowBuyMoneyPopup(carPrice);
        }
    }

    /// <summary>
    /// Premium purchase in hard currency, under the same order rule as TryBuyCar.
    /// </summary>
    private void TryBuyCarPremium()
    {
        if (InGameTSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available)
        {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous bikes first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }
        int carPremiumPrice = InGameTSVManager.instance.GetCarPremiumPrice(selectedCarIndex);
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= carPremiumPrice)
        {
            MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), carPremiumPrice, BuyCarPremium, null, ShopManager.CurrencyType.hard);
        }
        else
        {
            ShowBuyMoneyPopup(carPremiumPrice, ShopManager.CurrencyType.hard);
        }
    }

    /// <summary>
    /// A buy the balance falls short of: the popup that offers the missing amount of the price's currency.
    /// </summary>
    private void ShowBuyMoneyPopup(int price, ShopManager.CurrencyType currency = ShopManager.CurrencyType.soft)
    {
        // Example: price 500 and balance 320 request 180.
        MenuController.instance.ShowBuyMoneyPopup(price - (int)ShopManager.instance.GetMoney(currency), currency);
    }

    private void BuyCar()
    {
        int carPrice = InGameTSVManager.instance.GetCarPrice(selectedCarIndex);
        // The price is re-read at confirm time. On success the car is unlocked and saved, Play
        // appears, and the upgrade tab opens.
        if (ShopManager.instance.DebitBalance(carPrice))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].available = true;
            CarsData.carsInfo[selectedCarIndex].Save();
            purchaseBar.SetActive(value: true);
            lockedObject.SetActive(value: false);
            buttonPlay.SetActive(value: true);
            padlock.SetActive(value: false);
            ShowUpgrade();
        }
    }

    /// <summary>
    /// Like BuyCar in hard currency, plus one free extra-time and one life upgrade, which skip the
    /// cap checks.
    /// </summary>
    private void BuyCarPremium()
    {
        int carPremiumPrice = InGameTSVManager.instance.GetCarPremiumPrice(selectedCarIndex);
        if (ShopManager.instance.DebitBalance(carPremiumPrice, ShopManager.CurrencyType.hard))
        {
            MenuController.instance.UpdateMoney();
            CarsData.carsInfo[selectedCarIndex].available = true;
            CarsData.carsInfo[selectedCarIndex].Save();
            purchaseBar.SetActive(value: true);
            lockedObject.SetActive(value: false);
            buttonPlay.SetActive(value: true);
            padlock.SetActive(value: false);
            ShowUpgrade();
            UpgradeExtraTimeSelectedCar();
            UpgradeLivesSelectedCar();
        }
    }

    /// <summary>
    /// Turns the camera pivot by a drag: yaw by −delta.x/2 and roll by −delta.y/5, clamped to ±3
    /// per call. Example: delta (−20, 0) yaws +10°. Euler angles read back in 0–360, so z is held
    /// to 325–360 or 0–3, that is −35° to 3°, and y to 350–360 or 0–90. It returns false when the
    /// yaw hit a limit. Roll is then copied into pitch.
    /// </summary>
    public bool RotateCar(Vector2 delta)
    {
        bool result = true;
        carCamera.Rotate(0f, (0f - delta.x) / 2f, Mathf.Clamp((0f - delta.y) / 5f, -3f, 3f));
        Vector3 eulerAngles = carCamera.eulerAngles;
        if (eulerAngles.z > 3f && eulerAngles.z < 180f)
        {
            eulerAngles.z = 3f;
        }
        else if (eulerAngles.z < 325f && eulerAngles.z > 180f)
        {
            eulerAngles.z = 325f;
        }
        if (eulerAngles.y > 180f && eulerAngles.y < 350f)
        {
            eulerAngles.y = 350f;
            result = false;
        }
        else if (eulerAngles.y < 180f && eulerAngles.y > 90f)
        {
            eulerAngles.y = 90f;
            result = false;
        }
        eulerAngles.x = eulerAngles.z;
        carCamera.eulerAngles = eulerAngles;
        return result;
    }

    public void MoveButtons(float xDelta)
    {
    }

    /// <summary>
    /// Counts a finished race for the saved car, except in daily races. The favourite's count is
    /// read before the increment. Example: favourite at 5 and current at 5 becomes 6, and 6 &gt; 5
    /// makes the current car the favourite, storing its index and display name. A car that is
    /// already the favourite simply re-stores itself.
    /// </summary>
    public static void CheckFavouriteCar()
    {
        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            int carIndex = PlayerPrefs.GetInt("car", 0);
            int favouriteCarRaces = CarsData.carsInfo[PlayerPrefs.GetInt("favouriteCarIndex", 0)].races;
            CarsData.carsInfo[carIndex].races++;
            CarsData.carsInfo[carIndex].Save();
            if (favouriteCarRaces < CarsData.carsInfo[carIndex].races)
            {
                PlayerPrefs.SetInt("favouriteCarIndex", carIndex);
                PlayerPrefs.SetString("favouriteCar", CarsData.instance.cars[carIndex].displayName);
            }
        }
    }
}
