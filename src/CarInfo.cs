/*
 * Stores one car's progress in PlayerPrefs as a single semicolon-separated string keyed by the
 * car's name. Save writes fifteen fixed fields, then a 1/0 flag per paint color and then per
 * decal. Load reads them back by position, or builds defaults when nothing is stored. IsAvailable
 * reads only the availability field.
 */
using System;
using UnityEngine;

public class CarInfo
{
    /// <summary>
    /// >>> If changed something, update Load and Save functions. New attributes should be attached at the end of SCV file. <<<
    /// </summary>    

    public static readonly char CAR_INFO_SEPARATOR = ';';

    public string name;
    public int color;
    public int decal;
    public int decalColor;
    public int speed;
    public int steer;
    public int brake;
    public int races;
    public int lives;
    public int totalLives;
    public int extraTime;
    public float nearMissBonus;
    public float speedingBonus;
    public float wrongWayBonus;
    public float displayDuration;

    public bool[] colors;
    public bool[] decals;
    public bool available;


    public void Save()
    {
        // Field order fixes the indices Load reads: color 0, decal 1, decalColor 2, speed 3, steer
        // 4, brake 5, races 6, lives 7, totalLives 8, extraTime 9, bonuses 10 to 12, available 13,
        // displayDuration 14.
        string data = color.ToString();
        data += CAR_INFO_SEPARATOR;
        data += decal.ToString();
        data += CAR_INFO_SEPARATOR;
        data += decalColor.ToString();
        data += CAR_INFO_SEPARATOR;
        data += speed.ToString();
        data += CAR_INFO_SEPARATOR;
        data += steer.ToString();
        data += CAR_INFO_SEPARATOR;
        data += brake.ToString();
        data += CAR_INFO_SEPARATOR;
        data += races.ToString();
        data += CAR_INFO_SEPARATOR;
        data += lives.ToString();
        data += CAR_INFO_SEPARATOR;
        data += totalLives.ToString();
        data += CAR_INFO_SEPARATOR;
        data += extraTime.ToString();
        data += CAR_INFO_SEPARATOR;
        data += nearMissBonus.ToString();
        data += CAR_INFO_SEPARATOR;
        data += speedingBonus.ToString();
        data += CAR_INFO_SEPARATOR;
        data += wrongWayBonus.ToString();
        data += CAR_INFO_SEPARATOR;
        data += available ? "1" : "0";
        data += CAR_INFO_SEPARATOR;
        data += displayDuration.ToString();

        // Color flags start at index 15 and decal flags follow them, so a car with 3 colors and 2
        // decals saves 20 fields.
        for (int i = 0; i < colors.Length; i++)
        {
            data += CAR_INFO_SEPARATOR;
            data += colors[i] ? "1" : "0";
        }

        for (int i = 0; i < decals.Length; i++)
        {
            data += CAR_INFO_SEPARATOR;
            data += decals[i] ? "1" : "0";
        }

        // The name is the key, so two cars with one name share a record.
        PlayerPrefs.SetString(name, data);
    }

    public static CarInfo Load(CarsData.CarData carData)
    {
        CarInfo carInfo = new CarInfo();

        carInfo.name = carData.name;
        // Flag arrays are sized from the car's current colors and decals, not from the saved
        // string.
        carInfo.colors = new bool[carData.paintColors.Length];
        carInfo.decals = new bool[carData.decals.Length];

        string data = PlayerPrefs.GetString(carData.name, string.Empty);
        if (data != string.Empty)
        {
            // Indices 0 to 14 are read without a length check, so a saved string must hold the 15
            // fixed fields. A field that fails to parse reads as 0.
            string[] carStats = data.Split(CAR_INFO_SEPARATOR);
            int.TryParse(carStats[0], out carInfo.color);
            int.TryParse(carStats[1], out carInfo.decal);
            int.TryParse(carStats[2], out carInfo.decalColor);
            int.TryParse(carStats[3], out carInfo.speed);
            int.TryParse(carStats[4], out carInfo.steer);
            int.TryParse(carStats[5], out carInfo.brake);
            int.TryParse(carStats[6], out carInfo.races);
            int.TryParse(carStats[7], out carInfo.lives);
            int.TryParse(carStats[8], out carInfo.totalLives);
            int.TryParse(carStats[9], out carInfo.extraTime);
            float.TryParse(carStats[10], out carInfo.nearMissBonus);
            float.TryParse(carStats[11], out carInfo.speedingBonus);
            float.TryParse(carStats[12], out carInfo.wrongWayBonus);
            int tempInt;
            int.TryParse(carStats[13], out tempInt);
            carInfo.available = tempInt == 1;
            float.TryParse(carStats[14], out carInfo.displayDuration);
            int previousColLength = carInfo.colors.Length;
            for (int i = 0; i < carInfo.colors.Length; i++)
            {
                // Flags beyond the end of the string stay false, so newly added colors start
                // locked.
                if (i < previousColLength && (15 + i) < carStats.Length)
                {
                    int.TryParse(carStats[15 + i], out tempInt);
                    carInfo.colors[i] = tempInt == 1;
                }
                else
                {
                    carInfo.colors[i] = false;
                }
            }
            int previousDecLength = carInfo.decals.Length;
            for (int i = 0; i < carInfo.decals.Length; i++)
            {
                // Decal flags are read from 15 plus the current color count, so they line up only
                // when the saved color count equals paintColors.Length.
                if (i < previousDecLength && (15 + previousColLength + i) < carStats.Length)
                {
                    int.TryParse(carStats[15 + previousColLength + i], out tempInt);
                    carInfo.decals[i] = tempInt == 1;
                }
                else
                {
                    carInfo.decals[i] = false;
                }
            }

        }
        else
        {
            carInfo.color = 0;
            carInfo.decal = 0;
            carInfo.decalColor = 0;
            carInfo.speed = 0;
            carInfo.steer = 0;
            carInfo.brake = 0;
            carInfo.races = 0;
            carInfo.lives = 0;
            carInfo.totalLives = 1;
            carInfo.extraTime = 0;
            // Default bonuses come from the TSV tables by the car's index in
            // CarsData.instance.cars.
            int carIndex = Array.IndexOf(CarsData.instance.cars, carData);
            carInfo.nearMissBonus = InGameTSVManager.instance.GetCarNearMissScore(carIndex);
            carInfo.speedingBonus = InGameTSVManager.instance.GetCarSpeedingScore(carIndex);
            carInfo.wrongWayBonus = InGameTSVManager.instance.GetCarWrongWayScore(carIndex);
            // A free car starts owned. Every car starts with its first color and first decal and
            // one total life.
            carInfo.available = carData.price == 0;
            carInfo.displayDuration = 0;
            if (carInfo.colors.Length > 0)
            {
                carInfo.colors[0] = true;
                for (int i = 1; i < carInfo.colors.Length; i++)
                {
                    carInfo.colors[i] = false;
                }
            }
            if (carInfo.decals.Length > 0)
            {
                carInfo.decals[0] = true;
                for (int i = 1; i < carInfo.decals.Length; i++)
                {
                    carInfo.decals[i] = false;
                }
            }
        }
        return carInfo;
    }

    /// <summary>
    /// Doesn't initialize whole object like Load function above. It's mainly to find out if car is available.
    /// </summary>    
    public static bool IsAvailable(CarsData.CarData carData)
    {
        int tempInt = 0;

        string data = PlayerPrefs.GetString(carData.name, string.Empty);

        if (!string.IsNullOrEmpty(data))
        {
            string[] carStats = data.Split(CAR_INFO_SEPARATOR);
            // The car is available when it is free or field 13 parses above 0; a missing record
            // leaves 0.
            int.TryParse(carStats[13], out tempInt);
        }

        return carData.price == 0 || tempInt > 0;
    }
}
