using UnityEngine;

public class LockButton : Touchable
{
    public GameObject[] lockedObject;   // Объекты, которые вкл/выкл в зависимости от доступности данного элемента (что за элемент не важно)
    public TextMesh priceText; // Текст с ценой
    public int price;       // Цена

    protected bool available;
    // Use this for initialization
    void Start()
    {
    }


    /// <summary>
    /// true hides the locked objects and false shows them. The price text is updated either way.
    /// </summary>
    public virtual void SetAvailable(bool value)
    {
        priceText.text = price.ToString();
        available = value;
        for (int inx = 0; inx < lockedObject.Length; inx++)
            lockedObject[inx].SetActive(!value);
    }
}
