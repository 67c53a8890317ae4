/*
 * Moves one cloud in a straight line from a random point between two anchors, stepped from outside
 * through UpdateExternal. The first call initializes. Later calls advance progress and lerp the
 * position, and past 1 the cloud respawns with a new start, sprite, rotation and scale.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour
{
    [SerializeField]
    [Header("Spwans cloud between 2 points")]
    private Transform _startPoint1;
    [SerializeField]
    private Transform _startPoint2;

    [SerializeField]
    [Header("Cloud respawns after reaching distance * move_direction")]
    private float _distance;
    [SerializeField]
    private float _speed = 1;
    [SerializeField]
    private Vector3 _moveDirection;
    [SerializeField]
    [Header("Current progress in distance, 0 = start, 1 = finish")]
    private float _progress;

    [SerializeField]
    private Sprite[] clouds;
    [SerializeField]
    private SpriteRenderer shadow;

    private float _randSpeed;
    private Vector3 _startPos;
    private Vector3 _startScale;
    private Vector3 _endPos;
    private SpriteRenderer myRenderer;
    private bool inited;

    private static int orderInLayerCounter = 6;

    private void RespawnCloud()
    {
        _startPos = RandStartPoint();
        _endPos = _startPos + _moveDirection * _distance;
        transform.position = _startPos;
        _progress = 0;
        if (clouds.Length > 0)
        {
            int rand = Random.Range(0, clouds.Length);
            myRenderer.sprite = clouds[rand];
            shadow.sprite = clouds[rand];
        }
        SetRandomRotationAndScale();
    }

    private void SetRandomRotationAndScale()
    {
        // The int overload gives whole degrees 0 to 359.
        transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        foreach (Transform item in transform)
        {
            item.position = transform.position - (Vector3.up * 20 + Vector3.right * 20);
            item.localPosition = new Vector3(item.localPosition.x, item.localPosition.y, 130);
        }
        transform.localScale = _startScale * Random.Range(0.7f, 1.1f);
    }

    private void Init()
    {
        // The renderer must be fetched before RandStartPoint sets its sorting order.
        myRenderer = GetComponent<SpriteRenderer>();

        _startPos = RandStartPoint();
        // The scale is captured before RespawnCloud rescales it.
        _startScale = transform.localScale;

        // Progress is measured against the first random start before RespawnCloud picks another.
        // Restoring it places the cloud partway along its new path on the next step.
        float tempProgress = (Vector3.Distance(transform.position, _startPos) / (_moveDirection * _distance).magnitude);
        RespawnCloud();
        _progress = tempProgress;

        _randSpeed = _speed * Random.Range(0.8f, 1.2f);
        _endPos = _startPos + _moveDirection * _distance;
    }

    private Vector3 RandStartPoint()
    {
        orderInLayerCounter++;
        // The counter is shared by all clouds, so sorting orders cycle 7, 8, 9, 10, 6, 7.
        if (orderInLayerCounter > 10)
            orderInLayerCounter = 6;
        myRenderer.sortingOrder = orderInLayerCounter;
        _startPos = Vector3.Lerp(_startPoint1.position, _startPoint2.position, Random.Range(0, 1f));
        return _startPos;
    }

    public void UpdateExternal()
    {
        if (inited == false)
        {
            Init();
            inited = true;
        }
        else
        {
            // At _randSpeed 1 progress rises 0.1 per second, so a crossing takes about 10 seconds;
            // _randSpeed is _speed times 0.8 to 1.2.
            _progress += Time.deltaTime * _randSpeed * 0.1f;
            transform.position = Vector3.Lerp(_startPos, _endPos, _progress);

            if (_progress > 1)
            {
                RespawnCloud();
            }
        }
    }
}
