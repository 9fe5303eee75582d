/*
 * Scrolls the map sideways from drag gestures. Inside a free band around the rest position it
 * moves at full speed. Beyond the band it slows down, and it is hard-clamped at a maximum
 * distance. When a drag ends, the map coasts and then snaps back to the band edge. Awake measures
 * both distances at local x 0 and then parks the map at local x -300. PlayMove slides the map in
 * to local x 160 with touch disabled. MoveWithSceneID pans the map so a chosen house lines up with
 * the guide transform. SetMoveEnable turns drag handling on and off.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
public class MapMoveTool : GameView
{

    /// <summary>
    /// Half-width of the free-scroll band around recordPos, measured from the image and view
    /// top-left markers.
    /// </summary>
    float DragEndDis = 0;  
    /// <summary>
    /// Hard limit on offset from recordPos, used by the clamp and as the point where the slow-down
    /// reaches zero speed.
    /// </summary>
    float DragMaxDis = 0;
    Vector3 recordPos;

    public Transform ViewTopleft;
    public Transform ImageTopleft;
    public Transform MaxTopleft;
    [SerializeField]
    Transform m_NailGuidePos;
    bool m_MoveEnable = true;
    [Inject]
    public TabTale.Zenmenia.DragGestureSignal dragGestureSignal { get; set; }

    public void SetMoveEnable(bool enable)
    {
        m_MoveEnable = enable;
    }

    #region lifecycle
    protected override void AddListeners()
    {
        base.AddListeners();
        dragGestureSignal.AddListener(ProcessDragGesture);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        dragGestureSignal.RemoveListener(ProcessDragGesture);
    }
    #endregion


    protected override void Awake()
    {
        base.Awake();
        // Measuring at local x 0 makes recordPos the rest position that all bounds are relative
        // to. The -300 shift comes only after the measurements are taken.
        transform.SetLocal_X(0);
        recordPos = transform.position;
        DragEndDis = Mathf.Abs(ImageTopleft.position.x -ViewTopleft.position.x);
        DragMaxDis = Mathf.Abs(MaxTopleft.position.x - ViewTopleft.position.x);
        transform.SetLocal_X(-300);
    }

    public void PlayMove(System.Action onFinished)
    {
        GameMainController.Instance.SetTouchEnable(false);
        // With NailSalon in forceID, the same slide starts after a 0.5 s delay. Touch is then
        // restored after a fixed 1 s wait instead of on the tween's completion callback.
        if (StarData.Instance.forceID.Contains(GameSceneID.NailSalon))
        {
            StartCoroutine(showTime(onFinished));
        }
        else
        {
            LeanTween.moveLocalX(gameObject, 160f, 1f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                GameMainController.Instance.SetTouchEnable(true);
				if(onFinished != null)
                onFinished.Invoke();

            });
        }
    }
    private IEnumerator showTime(System.Action onFinished)
    {
        yield return new WaitForSeconds(0.5f);
        LeanTween.moveLocalX(gameObject, 160f, 1f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(1f);
        GameMainController.Instance.SetTouchEnable(true);
        if (onFinished != null)
            onFinished.Invoke();
    }

    void ProcessDragGesture(DragGesture pDragGesture)
    {
        if (!m_MoveEnable)
        {
            return;
        }
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                break;
            case ContinuousGesturePhase.Updated:
                UpdateBuildPos (pDragGesture.DeltaMove.x);
                break;
            case ContinuousGesturePhase.Finished:
                StartCoroutine (endInertia(pDragGesture.DeltaMove.x));
                break;
        }
    }

    void UpdateBuildPos(float disx)
    {
        

        float mLerpPosX = transform.position.x;
        float speedCoefficient = 0.6f; //速度系数
        // Example: with DragEndDis 200 and DragMaxDis 400, a position 300 past recordPos gives
        // anotherDis 100 and allDis 200. The coefficient becomes 0.6 × 0.5 = 0.3 and falls to 0 at
        // 400.
        if (mLerpPosX> recordPos.x + DragEndDis  ||mLerpPosX< recordPos.x - DragEndDis )  //平滑减速
        {
            float anotherDis = 0;
            if (mLerpPosX > recordPos.x +DragEndDis)
            {
                anotherDis = mLerpPosX - (recordPos.x + DragEndDis );
            }
            else {
                anotherDis = recordPos.x - DragEndDis - mLerpPosX;
            }
            float allDis = DragMaxDis - DragEndDis;
            speedCoefficient *= 1 - anotherDis / allDis;
        }

        // Scaling by Time.deltaTime ties the distance moved to frame duration as well as to the
        // gesture delta.
        mLerpPosX = transform.position.x +disx * Time.deltaTime * speedCoefficient;
        mLerpPosX = Mathf.Clamp(mLerpPosX, recordPos.x - DragMaxDis, recordPos.x + DragMaxDis);
        transform.Set_X(mLerpPosX);
    }

    //惯性
    IEnumerator endInertia(float disx)
    {
        int frames = 20;
        int i = frames;
        float mLerpPosX = 0;
        while (i > 0)
        {
            i--;
            // The last delta is replayed with linearly shrinking weight: 19/20 on the first frame,
            // down to 0 on the twentieth. The coast stops early once the map reaches the band
            // edge.
            UpdateBuildPos(disx*i / frames);
            mLerpPosX = transform.position.x;
            if (mLerpPosX <= recordPos.x - DragEndDis || mLerpPosX >= recordPos.x + DragEndDis)
            {
                break;
            }
            yield return new WaitForEndOfFrame ();
        }
        mLerpPosX = transform.position.x;
        // Past the band, the map eases back to the nearest edge over 0.2 s. Inside it, the map
        // stays where the coast left it.
        if (mLerpPosX < recordPos.x - DragEndDis)
        {
            LeanTween.moveX(this.gameObject, recordPos.x - DragEndDis, 0.2f).setEase(LeanTweenType.easeOutQuad);
        }
        else if (mLerpPosX > recordPos.x + DragEndDis)
        {
            LeanTween.moveX(this.gameObject, recordPos.x + DragEndDis, 0.2f).setEase(LeanTweenType.easeOutQuad);
        }
    }

    public void MoveWithSceneID(GameSceneID _Id,System.Action  onFinished)
    {
        MapHouseButton[] _Btns = GameObject.FindObjectsOfType<MapHouseButton>();
        // If no button matches the id, endPos stays at the world origin and the pan is computed
        // against that.
        Vector3 endPos = Vector3.zero;
        foreach (var iter in _Btns)
        {
            if (iter.sceneId == _Id)
            {
                endPos = iter.transform.position;
                break;
            }
        }
        // This is the offset that moves the house's x onto the guide's x. Adding it to the map's x
        // gives the target.
        float nailEndPos = m_NailGuidePos.position.x - endPos.x;
        float mtargetPos = this.transform.position.x + nailEndPos;

        // Cancels any tween still running on the map, such as PlayMove's slide, so two tweens do
        // not fight over x.
        LeanTween.cancel(gameObject);
        LeanTween.moveX(gameObject, mtargetPos, 0.7f).setOnComplete(onFinished);
        // Touch is re-enabled right away, while the 0.7 s pan is still running.
        GameMainController.Instance.SetTouchEnable(true);
    }

}
