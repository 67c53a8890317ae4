/*
 * Keeps the car catalogue as a persistent singleton and the loaded CarInfo records as static
 * state. GenerateCarArray reorders cars and sets their prices from the TSV tables, then loads
 * records in the new order. The static queries read carsInfo and need that call first. The
 * context-menu tools prepare decal data.
 */
using System.Linq;
using UnityEngine;

public class CarsData : MonoBehaviour
{
    public static CarsData instance;
    public static CarInfo[] carsInfo;
    public CarData[] cars;
    public Decal[] Decals;

    private static bool _Initialized;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void GenerateCarArray()
    {
        ReorderCarsData();

        // carsInfo holds one entry fewer than cars, covering slots 0 to cars.Length - 2.
        carsInfo = new CarInfo[cars.Length - 1];

        for (int i = 0; i < carsInfo.Length; i++)
        {
            carsInfo[i] = CarInfo.Load(instance.cars[i]);
        }

        _Initialized = true;
    }

    private void ReorderCarsData()
    {
        CarData[] newCars = new CarData[instance.cars.Length];

        for (int i = 0; i < instance.cars.Length; i++)
        {
            // Slot i takes the car at GetCarModel(i). A model listed twice fills two slots with
            // one shared object, whose price the later slot sets.
            newCars[i] = instance.cars[InGameTSVManager.instance.GetCarModel(i)];
        }

        for (int i = 0; i < newCars.Length; i++)
        {
            newCars[i].price = InGameTSVManager.instance.GetCarPrice(i);
        }

        instance.cars = newCars;
    }

    public static bool IsInitialized
    {
        get
        {
            return _Initialized;
        }
    }

    public static bool HasAll
    {
        get
        {
            // This is true when no car is unavailable, including when carsInfo is empty.
            return carsInfo.Any(ci => ci.available == false) == false;
        }
    }

    public static int HighestUnlocked
    {
        get
        {
            for (int i = carsInfo.Length - 1; i >= 0; i--)
            {
                if (carsInfo[i].available)
                    return i;
            }
            return -1;
        }
    }

    public static int HighestNotUnlocked
    {
        get
        {
            for (int i = carsInfo.Length - 1; i >= 0; i--)
            {
                if (!carsInfo[i].available)
                    return i;
            }
            return -1;
        }
    }

    public static int NextNotUnlocked
    {
        get
        {
            // With 6 records and car 2 the highest owned, this gives 3. With none owned it gives
            // 0. When the last car is owned it gives the highest unowned car, or -1.
            return HighestUnlocked >= (carsInfo.Length - 1) ? HighestNotUnlocked : HighestUnlocked + 1;
        }
    }

    public static int OwnedCarsCount
    {
        get
        {
            int result = 0;
            foreach (CarInfo item in carsInfo)
            {
                if (item.available)
                {
                    result++;
                }
            }
            return result;
        }
    }

    #region Tools

    [ExecuteInEditMode]
    [ContextMenu("Blend Decals")]
    void BlendDecals()
    {
        foreach (CarData item in cars)
        {
            for (int i = 0; i < item.decalsColors.Length; i++)
            {
                // Sets the alpha of every car's decal colors to 0.5.
                item.decalsColors[i].a = 0.5f;
            }
        }
    }

    [ExecuteInEditMode]
    [ContextMenu("Fill Decals")]
    void FillDecals()
    {
        foreach (CarData item in cars)
        {
            // decalsOrder entries index the shared Decals array.
            item.decals = new Decal[item.decalsOrder.Length];
            for (int i = 0; i < item.decalsOrder.Length; i++)
            {
                item.decals[i] = Decals[item.decalsOrder[i]];
            }
        }
    }

    #endregion

    [System.Serializable]
    public class CarData
    {
        public Sprite carSprite;
        public string displayName = "Ubercar T500";

        public Color[] paintColors;
        public Color[] specularColors;

        public int[] decalsOrder;
        public Decal[] decals;
        public Color[] decalsColors;

        public PlayerCarControl.Gear[] gears;

        public PlayerCarControl.BreakController brakeController;

        public float rotTimeLR = 0.15f;
        public float rotTimeF = 0.25f;
        public float rotTimeB = 0.1f;
        public float turnSpeed;
        public float maxRotLR = 2;
        public float maxCarRot = 4;
        public float maxRotFB = 2;

        public int price;
        public string name;
        /// <summary>
        /// These three stats are not serialized, so inspector values are not kept.
        /// </summary>
        [System.NonSerialized]
        public int maxSpeed;
        [System.NonSerialized]
        public int braking;
        [System.NonSerialized]
        public int steering;

        public int[] upgradeCounts = new int[3];
        public int[] upgradePrice = new int[3];
    }
}
