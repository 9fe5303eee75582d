/*
 * Runs a bouquet step: a floor panel slides up, then the flower button can be dragged toward
 * targetPos. While the button is enabled and not being dragged, a looping hand guide shows the
 * drag path. Reaching the target lowers the panel, hides the flower and fires the panel's one-shot
 * OnCloseCenter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using TabTale;


public class PartyBouquesePanel: GameView
{
    [SerializeField]
    GameObject floorPanel;
    [SerializeField]
	GameObject flower;
    [SerializeField]
    FlowerDragButton flowerButton;

    [SerializeField]
    Sprite[] guideHandSprite;
    [SerializeField]
    float animSpeed;
    [SerializeField]
    Image guideHand;
    [SerializeField]
    GameObject guideTarge;
    Coroutine guideCoroutine;

    [SerializeField]
    Vector3 targetPos;

    public System.Action OnCloseCenter;
    /// <summary>
    /// This is the delay before the guide appears. It is zero for the first showing and becomes 3
    /// seconds once a drag has interrupted the guide.
    /// </summary>
    float guideInterval;

    [Inject]
    public GameMainController mainControl { get; set;}


    #region system

    protected override void Awake()
    {
        // The panel starts 250 units below its rest position and stays hidden until ShowFlower
        // slides it up.
        CCPosition.SetLocal_Y(floorPanel.transform,-250f);
        // Keeping the button disabled also keeps Update from starting the guide before the panel
        // has arrived.
        flowerButton.enabled = false;
        flowerButton.OnCloseCenter = OnDrageCloseCenter;
        guideInterval = 0;
        guideHand.gameObject.SetActive(false);
        flowerButton.targetPos = targetPos;

        base.Awake();
    }



    #endregion

    #region public

    public void ShowFlower()
    {
        StartCoroutine(ShowFlowerAnim());
    }
    IEnumerator ShowFlowerAnim()
    {
        transform.localScale = Vector3.one;

		yield return new WaitForEndOfFrame ();

        LeanTween.moveLocalY(floorPanel,0,0.4f);

        // The wait matches the 0.4 s tween, so the button becomes draggable only once the panel
        // has reached y = 0.
        yield return new WaitForSeconds(0.4f);

        flowerButton.enabled = true;

    }
    #endregion

    #region update
    void Update()
    {
        if(flowerButton.enabled == false)   return;
       
        if(flowerButton.IsDrag)
            ControlGuide(false);
        else
            ControlGuide(true);
        
    }


    #endregion
    #region private
    void OnDrageCloseCenter()
    {
        // Each repeated close-to-center call from the button runs these lines again, while the
        // callback below runs only once.
        LeanTween.moveLocalY(floorPanel,-250f,0.3f);
        flower.SetActive(false);
        GameMainController.Instance.SetTouchEnable(true);

        if(OnCloseCenter != null)
        {
            OnCloseCenter();
            // Clearing the callback after it is invoked keeps later proximity events from running
            // it a second time.
            OnCloseCenter = null;
        }
    }

    IEnumerator ShowGuide()
    {

        yield return new WaitForSeconds(guideInterval);

        guideHand.gameObject.SetActive(true);
        guideHand.sprite = guideHandSprite[0];

        while(true)
        {
            // Each cycle moves guideTarge back to the flower before the hand frames play.
            guideTarge.transform.position = flower.transform.position;
            for (int i = 0; i < guideHandSprite.Length; i++) {
               
                guideHand.sprite = guideHandSprite[i];
                // animSpeed acts as frames per second. For example, a value of 10 shows each
                // sprite for 0.1 s.
                yield return new WaitForSeconds(1/animSpeed);
            }

            LeanTween.moveLocal(guideTarge.gameObject, targetPos, 1);

            // This waits out the 1 s move tween before the loop restarts from the flower.
            yield return new WaitForSeconds(1);
        }

    }

    void ControlGuide(bool show)
    {
        if(show)
        {
            // The null check keeps a second guide coroutine from starting on every Update.
            if(guideCoroutine == null)
                guideCoroutine = StartCoroutine(ShowGuide());

        }else
        {
            if(guideCoroutine != null){

                StopCoroutine(guideCoroutine);
                guideCoroutine = null;

                // After the guide has been stopped by a drag, it returns only 3 seconds after the
                // user lets go.
                guideInterval = 3;
                guideHand.gameObject.SetActive(false);
            }
        }
    }
    #endregion


}
