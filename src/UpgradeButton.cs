using UnityEngine;

/// <summary>
/// A garage upgrade button: its next level and price, locked once the last level is bought.
/// </summary>
public class UpgradeButton : LockButton
{
    public TextMesh levelText;

    public void Lock(bool locked)
    {
        available = !locked;
        for (int i = 0; i < lockedObject.Length; i++)
            lockedObject[i].SetActive(locked);
    }
}
