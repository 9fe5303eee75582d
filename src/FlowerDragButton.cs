/*
 * Swaps a draggable image to a drag sprite on drag start and restores the original once it has
 * moved back. During every drag move it checks whether its local position lies within 80 units of
 * targetPos and, if so, raises OnCloseCenter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FlowerDragButton : CCDragButton
{
    public Vector2 targetPos;

    public System.Action OnCloseCenter;

    Image mImage;
    [SerializeField]
    Sprite DragSprite;
    Sprite DefaultSrite;


    #region  system

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        base.OnCCDragMove(eventData);
        
        // This runs on each move event, so OnCloseCenter can fire many times while the button
        // stays inside the radius.
        if(CloseToCenter() && OnCloseCenter != null)
            OnCloseCenter();


    }

    bool CloseToCenter()
    {
        // Only local x and y are compared. For example, (50,60) against a target of (0,0) gives
        // about 78.1, which is inside the 80 radius.
        float disValue = Vector2.Distance(new Vector2(transform.localPosition.x,transform.localPosition.y), targetPos);
        if(disValue < 80)
            return true;

        return false;
    }
    #endregion

    protected override void OnRegister()
    {
        base.OnRegister();
        mImage = GetComponent<Image>();
        // The starting sprite is kept so that MoveBackFinish can put it back after the drag sprite
        // was shown.
        DefaultSrite = mImage.sprite;
    }

    public override void  OnBeginDrag(PointerEventData eventData){
       base.OnBeginDrag(eventData);
       if(DragSprite != null)
        {   
            mImage.sprite = DragSprite;
            mImage.SetNativeSize();
        }
    }


    public override void MoveBackFinish (){
        base.MoveBackFinish ();
        mImage.sprite = DefaultSrite;
        mImage.SetNativeSize();
    }


    public bool IsDrag
    {
        get{return this.InDrag;}
    }
}
