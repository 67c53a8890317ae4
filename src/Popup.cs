/*
 * Simple message dialog. Show sets the texts, stores a close callback and activates the popup.
 * Escape hides it and then runs that callback.
 */
using UnityEngine;
using System;

public class Popup : MonoBehaviour
{

    [SerializeField]
    private TextMesh _Message;
    [SerializeField]
    private TextMesh _ButtonText;

    private Action _OnClose;

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && gameObject.activeInHierarchy)
        {
            Hide();
        }
    }

    public void Show(string message, string buttonText = "OK", Action onShow = null, Action onClose = null)
    {
        _Message.text = message;
        _ButtonText.text = buttonText;
        // Replaces any earlier callback, so only the latest Show's onClose runs on hide.
        _OnClose = onClose;
        gameObject.SetActive(true);
        if(onShow != null)
        {
            onShow();
        }
    }

    private void Hide()
    {
        // Deactivating before the callback lets the callback call Show to reopen the popup.
        gameObject.SetActive(false);
        if (_OnClose != null)
        {
            _OnClose();
        }
    }
}
