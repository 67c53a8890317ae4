/*
 * Spins the showcase camera by defaultRotation every frame until a touch lands, follows the drag
 * while touched, and resumes on release.
 */
using UnityEngine;

public class CarRotate : Touchable
{
     private bool isAutoRotating = true;

    public ShowcaseCamera showcaseCamera;
    private Vector2 lastPosition;
    public Vector2 defaultRotation = new Vector2(1f, 0);

    public override void OnTouchDown(Vector2 touchPos)
    {
        lastPosition = touchPos;
        isAutoRotating = false;
    }

    public override void OnTouchUp()
    {
        base.OnTouchUp();
        isAutoRotating = true;
    }

    public override void OnTouchDrag(Vector2 touchPos)
    {
        // The step is the reversed finger movement: a drag from (100,50) to (90,50) passes (10,0).
        Vector2 rotation = lastPosition - touchPos;
        lastPosition = touchPos;
        showcaseCamera.Rotate(rotation);
    }

    void Update()
    {
        if (isAutoRotating)
            showcaseCamera.Rotate(defaultRotation);
    }
}
