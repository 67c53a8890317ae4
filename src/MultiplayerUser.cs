/*
 * Holds one racer's multiplayer data: name, power, position, avatar, race time, end race, car id,
 * crash values and flags. A racer counts as ready only when name and the nullable numbers are set
 * and the race time is over 30. A texture avatar is cut to a circle before it becomes a sprite.
 */
using UnityEngine;

public class MultiplayerUser
{
    public MultiplayerUser()
    {
        // Starting with an empty array lets readers take its length without a null check.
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
        // The int time becomes a float?; null stays null.
        this.raceTime = ((raceTime != null) ? new float?(raceTime.Value) : null);
        this.endRace = endRace;
        this.carID = carID;
        // With params, passing no crash values gives an empty array; only an explicit null leaves
        // the field null.
        if (crash != null)
        {
            this.crash = crash;
        }
    }

    public void setName(string playerName)
    {
        // Names longer than 7 characters keep the first 7 plus a dot: "Alexander" becomes
        // "Alexand."; a null name throws.
        this.name = ((playerName.Length <= 7) ? playerName : (playerName.Substring(0, 7) + "."));
    }

    public string getName()
    {
        return this.name;
    }

    public void setAvatar(Texture2D avatar)
    {
        // Radius and both centre coordinates are all half the height, so a 128x128 picture gets a
        // circle of radius 64 centred at (64, 64).
        Texture2D tex = this.CalculateTexture(avatar.height, avatar.width, avatar.height / 2, avatar.height / 2, avatar.width / 2, avatar);
        this.avatar = Sprite.Create(tex, new Rect(0f, 0f, avatar.width, avatar.height), new Vector2(0.5f, 0.5f), 39f);
    }

    private Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
    {
        Color[] pixels = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
        Texture2D texture2D = new Texture2D(h, w);
        for (int i = 0; i < h * w; i++)
        {
            // i walks the pixels row by row in GetPixels order: with w = 128, i = 300 gives y = 2
            // and x = 44.
            int y = Mathf.FloorToInt(i / (float)w);
            int x = Mathf.FloorToInt(i - (float)(y * w));
            // Pixels inside the circle are copied; those outside become transparent.
            if (r * r >= (x - cx) * (x - cx) + (y - cy) * (y - cy))
            {
                texture2D.SetPixel(x, y, pixels[i]);
            }
            else
            {
                texture2D.SetPixel(x, y, Color.clear);
            }
        }
        // SetPixel changes reach the texture only after Apply.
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
