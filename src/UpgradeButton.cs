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
        for (int inx = 0; inx < lockedObject.Length; inx++)
            lockedObject[inx].SetActive(locked);
    }
}
