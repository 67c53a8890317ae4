/*
 * A scene tile: touching it selects the scene when available, otherwise asks SceneSelectController
 * to buy it.
 */
using UnityEngine;

public class SceneButton : LockButton
{
    public SceneSelectController sceneController;
    public Global.SceneType sceneType;
    public Renderer scenePlaceholder;

    public override void OnTouchUp()
    {
        if (available)
        {
            sceneController.SelectScene(this);
        }
        else
        {
            sceneController.BuyScene(this);
        }
    }
}
