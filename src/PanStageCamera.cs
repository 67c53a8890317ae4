/*
 * Drag-to-pan controller for a stage map camera, fed by UI drag events on an Image. Init derives a
 * clamp rectangle from two marker transforms, shrunk by half the visible area so the view stays
 * inside the map, and normalized positions 0..1 map onto that rectangle. Dragging moves the camera
 * directly and records the last delta. On release, Update continues that motion with fading
 * velocity and eases the vertical position back toward a curve evaluated at the horizontal
 * position. OnEnable centres the camera on the current stage and opens it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class PanStageCamera : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{

    [SerializeField]
    private Transform _panCamera;
    [SerializeField]
    private Transform _leftBotClampPos, _rightTopClampPos;
    /// <summary>
    /// Half the visible area in world units, with 3 extra on x, measured from the screen centre to
    /// the bottom-left corner.
    /// </summary>
    private float xOffsetFromCenter, yOffsetFromCenter;
    Vector3 calculatedLeftBotClampPos, calculatedRightTopClampPos;

    /// <summary>
    /// Last per-frame drag offset; after release it is applied in the opposite direction and fades
    /// each frame.
    /// </summary>
    private Vector3 velocity;
    private bool slowingDown;
    private float slowingDownTimer;
    [SerializeField]
    private float _decelerationSpeed = 1;
    [SerializeField]
    private float _dragScaleSpeed = 1;

    float mapHeight, mapWidth;
    /// <summary>
    /// True after a release, and also from the start, so the first frames may pull the view toward
    /// the curve.
    /// </summary>
    bool resetingVerticalPos = true;
    float resetingTime = 0;
    [SerializeField]
    float _resetingSpeed = 1f;
    [SerializeField]
    AnimationCurve _resetingVerticalPosCurve;

    /// <summary>
    /// Setters clamp to 0..1, so a point outside the map snaps the camera to its edge.
    /// </summary>
    public float verticalNormalizedPos
    {
        get { return (_panCamera.position.y - calculatedLeftBotClampPos.y)/ mapHeight;}
        set 
        {
            value = Mathf.Clamp01(value);
            _panCamera.position = new Vector3(_panCamera.position.x, value * mapHeight+ calculatedLeftBotClampPos.y, _panCamera.position.z);
        }
    }

    public float horizontalNormalizedPos
    {
        get { return (_panCamera.position.x - calculatedLeftBotClampPos.x) / mapWidth; }
        set
        {
            value = Mathf.Clamp01(value);
            _panCamera.position = new Vector3(value * mapWidth + calculatedLeftBotClampPos.x, _panCamera.position.y, _panCamera.position.z);
        }
    }
    private bool inited;

    public StageController[] mapStageControllers;

    void OnEnable()
    {//automatically movement to the current stage
        // Init must run before any positioning, because the clamp rectangle and map size come from
        // it.
        if (!inited) Init();

        // A stage ID of -1 means no current stage, so the camera stays where it was.
        if (StageController.s_currentStageID != -1)
        {
            Vector3 pos = new Vector3(
                mapStageControllers[StageController.s_currentStageID].transform.position.x,
                mapStageControllers[StageController.s_currentStageID].transform.position.y);

            MoveCameraToWorldPoint(pos);
            StageController._CurentStageController = mapStageControllers[StageController.s_currentStageID];
            StageController._CurentStageController.OpenStage();
        }
    }
    
	// Use this for initialization
	void Start () {
	}

    void Init()
    {
        Camera cam = _panCamera.GetComponent<Camera>();
        // The depth argument is the distance from the camera to this object's plane, so the corner
        // is projected onto the plane of the map.
        Vector3 evaluateleftBotCorner = cam.ScreenToWorldPoint(new Vector3(0 , 0, transform.position.z - _panCamera.position.z));
        evaluateleftBotCorner.x -= 3;// my custom offset :)
        
        Vector3 evaluateCenter = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth / 2f, cam.pixelHeight / 2f, transform.position.z - _panCamera.position.z));

        xOffsetFromCenter = evaluateCenter.x - evaluateleftBotCorner.x;
        yOffsetFromCenter = evaluateCenter.y - evaluateleftBotCorner.y;
        // Moving each marker inward by the half-view offset bounds the camera centre, which keeps
        // the screen edges between the markers.
        calculatedLeftBotClampPos = _leftBotClampPos.position + new Vector3(xOffsetFromCenter, yOffsetFromCenter);
        calculatedRightTopClampPos = _rightTopClampPos.position - new Vector3(xOffsetFromCenter, yOffsetFromCenter);

        mapHeight = calculatedRightTopClampPos.y; // minHeight is zero!
        mapWidth = calculatedRightTopClampPos.x; // minWidth is zero!

        inited = true;
    }
	
	// Update is called once per frame
	void Update () {
        
        if(slowingDown)
        {
            MoveCameraBy(-velocity);
            // This accumulates: velocity loses a growing fraction each frame, and the fling ends once
            // it passes 1, after 1/_decelerationSpeed seconds.
            slowingDownTimer += Time.deltaTime*_decelerationSpeed;
            velocity = new Vector3(Mathf.Lerp(velocity.x, 0, slowingDownTimer), Mathf.Lerp(velocity.y, 0, slowingDownTimer));
            if (slowingDownTimer > 1) slowingDown = false;
        }
        else
        {
            slowingDownTimer = 0;
        }


        // Pulls the view back only when it lies more than 0.15 from the curve, and aims at a point
        // 0.15 short of the curve on the camera's side. For example, with the curve at 0.5 and the
        // view at 0.8, it lerps toward 0.65 with a growing factor.
        if (resetingVerticalPos)
        {
            float desiredVerticalNormalizedPos = _resetingVerticalPosCurve.Evaluate(horizontalNormalizedPos);
            if (Mathf.Abs(desiredVerticalNormalizedPos - verticalNormalizedPos) > 0.15f)
            {
                resetingTime += Time.deltaTime * _resetingSpeed;

                if (verticalNormalizedPos > desiredVerticalNormalizedPos)
                    desiredVerticalNormalizedPos += 0.15f; 
                else
                    desiredVerticalNormalizedPos -= 0.15f; 

                verticalNormalizedPos= Mathf.Lerp(verticalNormalizedPos, desiredVerticalNormalizedPos, resetingTime);//set normalized pos

            }

            // The ease ends once its factor passes 1, and vertical fling velocity is dropped so
            // the fling cannot drift the view off the curve again. Within the 0.15 band the factor
            // never grows, so the check keeps running.
            if (resetingTime > 1f)
            {
                resetingVerticalPos = false;
                velocity = new Vector3(velocity.x, 0, 0);
            }
        }
	}

    /// <summary>
    /// Both axes are clamped to the computed rectangle after each move.
    /// </summary>
    void MoveCameraBy(Vector3 offset)
    {
        _panCamera.position = _panCamera.position + offset;

        Vector3 cameraPos = _panCamera.position;
        Vector3 clampedNewPos = new Vector3(Mathf.Clamp(cameraPos.x, calculatedLeftBotClampPos.x, calculatedRightTopClampPos.x),
                                            Mathf.Clamp(cameraPos.y, calculatedLeftBotClampPos.y, calculatedRightTopClampPos.y), cameraPos.z);

        _panCamera.position = clampedNewPos;
    
    }

    /// <summary>
    /// The explicit check only stops a point left of the map giving a negative x; the setters clamp
    /// both axes to 0..1 in any case.
    /// </summary>
    void MoveCameraToWorldPoint(Vector3 point)
    {
        float normalizedX;

        if(point.x < calculatedLeftBotClampPos.x)
        {//out of left bot
            normalizedX = 0;
        }
        else
            normalizedX = (point.x - calculatedLeftBotClampPos.x)/ mapWidth;

        horizontalNormalizedPos = normalizedX;

        float normalizedY = (point.y - calculatedLeftBotClampPos.y) / mapHeight;
        verticalNormalizedPos = normalizedY;
        
    }

    public void OnDrag(PointerEventData pointerData)
    {
        float desiredVerticalNormalizedPos = _resetingVerticalPosCurve.Evaluate(horizontalNormalizedPos);

        // Far from the curve, vertical drag is damped. With drag scale 1, an offset of 0.3 gives a
        // damping of 0.8, so vertical movement is scaled by 0.2.
        float verticalDamping = Mathf.Abs(desiredVerticalNormalizedPos - verticalNormalizedPos);
        if (verticalDamping < 0.15f) verticalDamping = 0.0f;
        else verticalDamping += 0.5f;

        verticalDamping *= _dragScaleSpeed;

        Vector3 change = new Vector3(pointerData.delta.x * _dragScaleSpeed, pointerData.delta.y * (_dragScaleSpeed - verticalDamping));
        velocity = change;
        // The camera moves against the finger, so the map appears to follow the drag.
        MoveCameraBy(-change);
    }

    /// <summary>
    /// A new drag cancels any fling and vertical easing still in progress.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        velocity = Vector3.zero;
        slowingDown = false;
        resetingVerticalPos = false;
    }
    /// <summary>
    /// Release starts both the fling and the vertical ease from the beginning.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        resetingVerticalPos = true;
        resetingTime = 0;
        slowingDown = true;
    }
}
