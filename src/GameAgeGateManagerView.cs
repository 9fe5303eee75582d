/*
 * Presents an age picker as an endless vertical wheel and saves the chosen age on confirm.
 * InitAgeItems builds the items once, around a "--" placeholder. Dragging moves every item
 * directly, while item clicks, arrow buttons and drag release offset dragRolerTrans and let Update
 * ease it back to zero, passing each frame's movement on to every item. After each move,
 * CheckoutItemPos wraps items that leave the band, SetItemScaleAndColor styles them by distance
 * from the centre, and SetCurAge reads the age of the centred item.
 */
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameAgeGateManagerView : CCPopupView
{
    public int minAge;
    public int maxAge = 99;
    /// <summary>
    /// Age placed next to the "--" placeholder at start; InitAgeItems ends with SetCurAge, which
    /// sets this to -1 while the placeholder is centred.
    /// </summary>
    public int curAge = 26;
    public float itemSizeY = 60;
    public GameObject scaleParent;
    public GameObject scrollRect;
    public GameObject itemPrefab;
    private List<GameObject> ageGateItemList = new List<GameObject>();
    private Transform itemUIParent;
    private Camera uiCamera;
    /// <summary>
    /// Band half-height beyond which an item wraps, and the distance it jumps when it does; both
    /// follow from the item count.
    /// </summary>
    private float limitPosY;
    private float totalLengthY;
    /// <summary>
    /// Offset marker that Update eases back to zero; its per-frame world movement is added to every
    /// item, so moving it away from rest schedules a scroll of that length.
    /// </summary>
    public Transform dragRolerTrans;
    public GameObject disableOkButton;
    public GameObject imageBgUI;
    public float clickScrollSpeed=15;
    public float dragScrollSpeed = 15;
    private bool isDragItems;
    private bool clickToScrollItems;
    private bool dragToScrollitems;
    private Vector3 recrodPos= Vector2.zero;
    private Vector2 startDragPos = Vector3.zero;
    private float dragEndSpeed;
    private float startTime;
    private float distance;
    public float dragFactor = 10f;
    private bool setDefaultAge=false;

    [Inject]
    public GameRecordStateModel recordStateModel
    {
        set;
        get;
    }

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        for (int i = 0; i < ageGateItemList.Count; i++)
        {
            ageGateItemList[i].GetComponent<GameAgeGateDragView>().onClickSignal.RemoveListener(onClickEvent);
            ageGateItemList[i].GetComponent<GameAgeGateDragView>().onBeginDragSignal.RemoveListener(onBeginDragEvent);
            ageGateItemList[i].GetComponent<GameAgeGateDragView>().onDragSignal.RemoveListener(onDragEvent);
            ageGateItemList[i].GetComponent<GameAgeGateDragView>().onEndDragSignal.RemoveListener(onEndDragEvent);
        }

        imageBgUI.GetComponent<GameAgeGateDragView>().onBeginDragSignal.RemoveListener(onBeginDragEvent);
        imageBgUI.GetComponent<GameAgeGateDragView>().onDragSignal.RemoveListener(onDragEvent);
        imageBgUI.GetComponent<GameAgeGateDragView>().onEndDragSignal.RemoveListener(onEndDragEvent);

        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();
        if (scaleParent == null)
        {
            scaleParent = gameObject;
        }
        itemUIParent = scrollRect.transform;
        InitAgeItems();

        uiCamera = GameObject.Find("DialogCanvas Camera").GetComponent<Camera>();
        // The background feeds the same drag handlers, so dragging outside the items scrolls the
        // wheel too; its clicks are not listened to.
        imageBgUI.GetComponent<GameAgeGateDragView>().onBeginDragSignal.AddListener(onBeginDragEvent);
        imageBgUI.GetComponent<GameAgeGateDragView>().onDragSignal.AddListener(onDragEvent);
        imageBgUI.GetComponent<GameAgeGateDragView>().onEndDragSignal.AddListener(onEndDragEvent);
        CCFlurry.Count("Age_Gate_Impression");
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.AgeArrowUp:
                onClickArrawButton(true);
                break;
            case GameButtonID.AgeArrowDown:
                onClickArrawButton(false);
                break;
            case GameButtonID.AgeGateOK:
                onClickOkButton();
                break;
            default:
                break;
            }
    }

    void InitAgeItems()
    {
        // showAge keeps the starting age, because curAge is reset here and set again only by
        // SetCurAge.
        int showAge = curAge;
        curAge = -1;

        for (int i = minAge; i <= maxAge; i++)
        {
            GameObject cloneObj = GameObject.Instantiate(itemPrefab) as GameObject;
            cloneObj.name = itemPrefab.name + "_" + i.ToString();
            cloneObj.transform.SetParent(itemUIParent);
            cloneObj.transform.localScale = Vector3.one;
            cloneObj.GetComponent<RectTransform>().SetHeight(itemSizeY);
            ageGateItemList.Add(cloneObj);
            int targetAge = i;
            // Item n sits (showAge - minAge - n + 1) item heights above the centre, so the item
            // for showAge lands at y 0, the "--" slot.
            cloneObj.transform.localPosition = Vector3.up * itemSizeY * (showAge - minAge - ageGateItemList.Count + 1);
            CheckoutItemPos(cloneObj);
            Text cloneText = cloneObj.GetComponentInChildren<Text>();
            cloneText.text = targetAge.ToString();
            // The first time the loop reaches showAge, this item becomes the placeholder with age
            // -1 and i steps back, so the next item repeats showAge as a real age; with minAge 0
            // and showAge 26 the order is 0 to 25, "--", then 26 upward.
            if (!setDefaultAge && i == showAge)
            {
                targetAge = -1;
                cloneText.text = "--";
                i--;
                setDefaultAge = true;
            }
            cloneObj.GetComponent<GameAgeGateDragView>().targetAge = targetAge;
            cloneObj.GetComponent<GameAgeGateDragView>().onClickSignal.AddListener(onClickEvent);
            cloneObj.GetComponent<GameAgeGateDragView>().onBeginDragSignal.AddListener(onBeginDragEvent);
            cloneObj.GetComponent<GameAgeGateDragView>().onDragSignal.AddListener(onDragEvent);
            cloneObj.GetComponent<GameAgeGateDragView>().onEndDragSignal.AddListener(onEndDragEvent);

            // When maxAge is at least 81, the item built for 81 shows "80+" but keeps targetAge 81
            // and the loop ends; with minAge 0 and showAge 26 this gives 83 items.
            if (i>80)
            {
                cloneText.text = "80+";
                break;
            }
        }
        // With 83 items of height 60, limitPosY is 85 × 30 = 2550 and totalLengthY is 4981, so an
        // item passing either limit jumps the whole list length to the other end.
        limitPosY = (ageGateItemList.Count+2) * itemSizeY * 0.5f;
        totalLengthY = ageGateItemList.Count * itemSizeY+1;
        dragRolerTrans.localPosition = Vector3.zero;
        SetCurAge();
    }

    private void Update()
    {
        // Each frame the roller covers deltaTime × speed of its remaining offset, about a quarter
        // at speed 15 and 60 frames per second, then snaps to zero within 0.05, ending the scroll;
        // the roller's movement is applied to each item, so in total the items shift by the
        // roller's starting offset.
        if (clickToScrollItems)
        {
            Vector3 lastPos = dragRolerTrans.position;
            dragRolerTrans.localPosition = Vector3.Lerp(dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime* clickScrollSpeed);
            if(Mathf.Abs(dragRolerTrans.localPosition.y)< 0.05f)
            {
                dragRolerTrans.localPosition = Vector3.zero; 
                clickToScrollItems = false;
            }
            Vector3 distance = dragRolerTrans.position - lastPos;
            for (int i = 0; i < ageGateItemList.Count; i++)
            {
                ageGateItemList[i].transform.position += Vector3.up * distance.y;
                CheckoutItemPos(ageGateItemList[i]);
            }
            SetCurAge();
        }

        if (dragToScrollitems)
        {
            Vector3 lastPos = dragRolerTrans.position;
            dragRolerTrans.localPosition = Vector3.Lerp(dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime * dragScrollSpeed);
            if (Mathf.Abs(dragRolerTrans.localPosition.y) < 0.05f)
            {
                dragRolerTrans.localPosition = Vector3.zero;
                dragToScrollitems = false;
            }
            Vector3 distance = dragRolerTrans.position - lastPos;
            for (int i = 0; i < ageGateItemList.Count; i++)
            {
                ageGateItemList[i].transform.position += Vector3.up * distance.y;
                CheckoutItemPos(ageGateItemList[i]);
            }
            SetCurAge();
        }
    }

    void onClickEvent(GameObject pSelectItem)
    {
        dragToScrollitems = false;
        // Clicking the item already at the centre starts no scroll; otherwise the roller jumps to
        // the clicked item, and easing it back slides that item to the roller's rest point.
        clickToScrollItems = pSelectItem.transform.localPosition.y!=0;
        dragRolerTrans.position = pSelectItem.transform.position;
    }

    void onBeginDragEvent(PointerEventData eventData)
    {
        dragToScrollitems = false;
        isDragItems = true;
        recrodPos = eventData.position;
        startDragPos = eventData.position;
        startTime = Time.time;
        clickToScrollItems = false;
    }

    void onDragEvent(PointerEventData eventData)
    {
        // Only the vertical change since the previous event moves the items, and recrodPos then
        // advances, so the moves add up over the drag.
        Vector3 oldWorldPos = uiCamera.ScreenToWorldPoint(recrodPos);
        Vector3 newWorldPos = uiCamera.ScreenToWorldPoint(eventData.position);
        Vector3 moveVector = Vector3.up * (newWorldPos.y - oldWorldPos.y);
        for (int i = 0; i < ageGateItemList.Count; i++)
        {
            ageGateItemList[i].transform.position += moveVector;
            CheckoutItemPos(ageGateItemList[i]);
            SetItemScaleAndColor(ageGateItemList[i]);
        }
        recrodPos = eventData.position;
    }

    void onEndDragEvent(PointerEventData eventData)
    {
        isDragItems = false;
        // The last event's vertical delta times dragFactor sets a roller offset in the opposite
        // direction: delta.y 5 with dragFactor 10 puts the roller 50 units below rest.
        dragEndSpeed = eventData.delta.y* dragFactor;
        Vector3 moveVector = Vector3.down * dragEndSpeed;
        dragRolerTrans.localPosition = moveVector;
        float shortestDis=float.MaxValue;
        Transform shortestTrans=null;
        // The roller is then snapped onto the nearest item, so the eased scroll ends with that
        // item at the roller's rest point.
        for (int i = 0; i < ageGateItemList.Count; i++)
        {
            float dis = Mathf.Abs(ageGateItemList[i].transform.position.y- dragRolerTrans.position.y);
            if (dis < shortestDis)
            {
                shortestDis = dis;
                shortestTrans = ageGateItemList[i].transform;
            }
        }
        dragRolerTrans.position = shortestTrans.position;
        dragToScrollitems = true;
    }

    /// <summary>
    /// Wraps an item to the far end of the wheel when its local y passes ±limitPosY, moving it by
    /// totalLengthY, then restyles it.
    /// </summary>
    void CheckoutItemPos(GameObject pItem)
    {
        if (pItem.transform.localPosition.y < -limitPosY)
        {
            pItem.transform.localPosition += Vector3.up * totalLengthY;
        }
        else if (pItem.transform.localPosition.y > limitPosY)
        {
            pItem.transform.localPosition -= Vector3.up * totalLengthY;
        }
        SetItemScaleAndColor(pItem);
    }

    void SetItemScaleAndColor(GameObject pItem)
    {
        Vector3 outScale = Vector3.one*1.2f;
        Vector3 inScale = Vector3.one;
        // t runs from 0 at the centre to 1 at one item height away, taking the text scale from 1.2
        // to 1 and the colour from the Color32 value to white; with itemSizeY 60, an item at y 30
        // gets t 0.5 and scale 1.1.
        float t = Mathf.Clamp(Mathf.Abs(pItem.transform.localPosition.y) / itemSizeY, 0, 1);
        Vector3 lerpScale = outScale - (outScale - inScale) * t;
        pItem.GetComponentInChildren<Text>().transform.localScale = lerpScale;

        Color outColor = new Color32(103, 31, 88, 255);
        Color inColor = Color.white;
        Color lerpColor = outColor - (outColor - inColor) * t;
        pItem.GetComponentInChildren<Text>().color = lerpColor;
    }

    void SetCurAge()
    {
        // Picks the item whose local y is nearest zero; because the comparison is strict, the
        // earlier item wins a tie.
        float shortestDis = float.MaxValue;
        GameObject shortestItem=null;
        for (int i = 0; i < ageGateItemList.Count; i++)
        {
            float dis = Mathf.Abs(ageGateItemList[i].transform.localPosition.y);
            if (dis < shortestDis)
            {
                shortestDis = dis;
                shortestItem = ageGateItemList[i];
            }
        }
        if (shortestItem == null)
        {
            return;
        }
        curAge = shortestItem.GetComponent<GameAgeGateDragView>().targetAge;
        // A negative age, which only the "--" placeholder has, activates the object that disables
        // confirming.
        disableOkButton.SetActive(curAge < 0);
    }

    void onClickArrawButton(bool pIsUp)
    {
        // An up press moves the roller one item height down, so easing it back lifts every item
        // one height and brings the next item below to the centre; adding to the current offset
        // lets quick presses accumulate.
        Vector3 moveVector = pIsUp? Vector3.down * itemSizeY: Vector3.up * itemSizeY;
        dragRolerTrans.localPosition += moveVector;
        dragToScrollitems = false;
        clickToScrollItems = true;
    }

    void onClickOkButton()
    {
        recordStateModel.SetData<int>("GameAgeKey", curAge);
        recordStateModel.SetData<string>("AgeGatePopupShowed", "AgeGatePopupShowed");
        IPsdkAudience psdkAudience = PSDKMgr.Instance.GetAudience();
        // The birth year is the current year minus the age, so an age of 20 gives the year 20
        // before the current one.
        psdkAudience.SetBirthYear(DateTime.Now.Year - curAge);
        CCFlurry.Count("Age", "Age", curAge.ToString());
        if (curAge <= 13)
        {
            CCFlurry.Count("Age_less_than_or_equal_13");
        }
        else
        {
            CCFlurry.Count("Age_more_than_13");
        }
        ClosePopup();
    }

    protected override void PlayEnd()
    {
        itemPrefab = null;
        scrollRect = null;
        scaleParent = null;
        base.PlayEnd();
    }

    protected override bool OnBackButtonPress()
    {
        // Back confirms only for ages above 13 and returns true; otherwise nothing is saved and
        // false is returned.
        if (curAge > 13)
        {
            onClickOkButton();
            return true;
        }
        return false;
    }
}
