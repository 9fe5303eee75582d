/*
 * Drives the spa scene's category bar: it builds one button per category from SpaData, keeps the
 * button for the current category highlighted, and switches the character and tools into the
 * chosen category. A selection comes either from a button click or from the next signal. Both
 * paths hide the nozzle view first and call SetCategory only from its hide callback. SetCategory
 * resets the character's paint kit, runs that category's init, dispatches the category signal that
 * SpaPlantControl listens to, and scrolls the bar to the selected button. A finished category is
 * marked on its button and adds progress-bar stars once. Drag gestures either move the nozzle or
 * rotate the character.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using TabTale;
using TabTale.Zenmenia;

public class SpaCategoryControl : GameView
{
    /// <summary>
    /// Currently highlighted button. Both OnCategoryClick and CheckSelectStates set it, and
    /// CheckScorll reads it, so it must be non-null before a scroll check.
    /// </summary>
    SpaCategoryButton m_SelectedButton;

    List<SpaCategoryButton> m_ButtonList;

    /// <summary>
    /// Categories that have already added their stars to the progress bar; SetNext checks it so the
    /// same category never adds the score twice.
    /// </summary>
    List<SpaCategory> m_FinishList;

    SpaCharacterControl m_CharacterControl;

    [SerializeField]
    Collider m_UICollider;

    [SerializeField]
    CCScrollControl m_CategoryScroll;

    [SerializeField]
    GameSpaNozzleItemView m_NozzleView;

    [SerializeField]
    SceneNextButton m_NextSceneButton;

    [SerializeField]
    SpaPlantControl m_PlantControl;

    [Inject]
    public GameMainController m_MainControl { get; set;}

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set;}

    [Inject]
    public SpaCategorySignal m_CategorySignal { get; set; }

    [Inject]
    public SpaNextSignal m_NextSingal { get; set; }

    [Inject]
    public TabTale.Zenmenia.DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public ProcessBarFinishedSignal m_FinishedSignal { get; set; }

    /// <summary>
    /// Set to true by CheckAllFinished once every button reports finished, and never reset in this
    /// class.
    /// </summary>
    bool m_Finished = false;
    /// <summary>
    /// Starts at Cleanser, the same category InitCategory selects first, so CheckSelectStates
    /// highlights that button before any SetCategory runs.
    /// </summary>
    SpaCategory m_Category = SpaCategory.Cleanser;

    /// <summary>
    /// Each subscription here has a matching removal in RemoveListeners; keep the two lists in step
    /// when adding a signal.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        m_NextSingal.AddListener(SetNext);

        dragGestureSignal.AddListener(OnSceneDrag);

        m_FinishedSignal.AddListener(SpaFinished);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_NextSingal.RemoveListener(SetNext);

        dragGestureSignal.RemoveListener(OnSceneDrag);

        m_FinishedSignal.RemoveListener(SpaFinished);
    }

    protected override void Start()
    {
        base.Start();
        m_NextSceneButton.Hide();
        m_CharacterControl = FindObjectOfType<SpaCharacterControl>();
        // Created here rather than in InitCategory, so SetNext depends on Start having run before
        // the first next signal arrives.
        m_FinishList = new List<SpaCategory>();
    }

    /// <summary>
    /// Called from SpaSceneManager.Start. It creates buttons in the order SpaData.GetCategory
    /// returns them and parents each one to the scroll grid.
    /// </summary>
    public void InitCategory()
    {
        m_ButtonList = new List<SpaCategoryButton>();
        SpaCategory[] categories = SpaData.GetCategory();
        foreach(SpaCategory category in categories)
        {
            SpaCategoryButton button = SpaCategoryButton.Create(category, m_CategoryScroll.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;
            // The Cleanser button is clicked before it is added to m_ButtonList, so it is the
            // CheckSelectStates call after the loop that applies highlighting across the whole
            // list.
            if(button.Category == SpaCategory.Cleanser)
               OnCategoryClick(button);
            m_ButtonList.Add(button);
        }
        m_CategoryScroll.InitSize();
        CheckSelectStates();
    }

    /// <summary>
    /// A click on the button that is already selected is ignored. Any other click moves the
    /// highlight, turns dragging back on, clears the paste-mask flag and waits for the nozzle to
    /// hide before setting up the category.
    /// </summary>
    void OnCategoryClick(SpaCategoryButton button)
    {
        if (m_SelectedButton == button) return;
        if (m_SelectedButton != null)
        {
            m_SelectedButton.SetUnSeclected();
        }
        
        button.SetSelected();
        // This runs only when leaving a previous category; the first click from InitCategory has
        // no previous button, so there is no face-to-camera turn or guide stop.
        if (m_SelectedButton != null)
        {
            SpaData.CharacterControl.FaceToCamera(); 
            if(m_SelectedButton.Category == SpaCategory.Nosestrip)
            {
                SpaNosestripControl control = FindObjectOfType<SpaNosestripControl>();
                control.StopsGuide();
            }
        }
        m_SelectedButton = button;
        SpaData.Instance.canDrag = true;
        SpaData.Instance.isPasteMask = false;
        // SetCategory and CCDragButton.Clear run only inside the hide callback, so the new
        // category's setup starts only after the nozzle view has hidden.
        m_NozzleView.Hide(()=> {
            SetCategory(button.Category);
            CCDragButton.Clear();
        });
    }

    /// <summary>
    /// Handler for the next signal, which carries the category just completed. It marks that button
    /// finished, adds stars once, and after the nozzle hides it moves on to category.GetNext().
    /// </summary>
    void SetNext(SpaCategory category)
    {
        SetFinished(category);
        if(!m_FinishList.Contains(category))
        {
            m_FinishList.Add(category);
            // Each newly finished category adds the scene's released star value to the progress
            // bar; finishing the same category again adds nothing.
            int score = TabTale.Zenmenia.GameData.Instance.GetSceneStar(GameSceneID.Spa, SceneStarState.Released);
            GameSignal.Instance.ProcessBarAdd(score);
        }

        SpaData.Instance.canDrag = true;
        SpaData.Instance.isPasteMask = false;

        // Perfume gets an explicit plant-control hide; for other categories the plant moves only
        // through the category signal.
        if(category == SpaCategory.Perfume)
        {
            m_PlantControl.Hide();
        }

        m_NozzleView.Hide(()=>{

            SpaCategory nextCategory = category.GetNext();
            SetCategory(nextCategory);
        });
    }

    /// <summary>
    /// Order matters here: the paint kit is reset and m_Category updated before CheckSelectStates,
    /// and the category signal is dispatched only after that category's character init.
    /// </summary>
    void SetCategory(SpaCategory category)
    {
        SpaData.CharacterControl.DetailPaintKit.Reset();
        m_Category = category;
        CheckSelectStates();
        SpaData.CharacterControl.HidePouchGuide();

        // Mask reruns the cleanser data init before its own mask data init, and both Cleanser and
        // Mask use the cleaner setup; categories not listed here get no character init.
        if(category == SpaCategory.Cleanser)
        {
            SpaData.Instance.InitCleanserData();
            m_CharacterControl.InitCleaner();
        }
        else if(category == SpaCategory.Mask)
        {
            SpaData.Instance.InitCleanserData();
            SpaData.Instance.InitMaskData();
            m_CharacterControl.InitCleaner();
        }else if(category == SpaCategory.Pimple)
        {
            m_CharacterControl.InitPimple();
        }else if(category == SpaCategory.Concealer)
        {
            m_CharacterControl.InitConcealer();
        }else if(category == SpaCategory.Pouch)
        {
            m_CharacterControl.InitPouch();
        }


        // Only Pimple disables the cross animation; every other category turns it back on, so
        // leaving Pimple restores it.
        if(category == SpaCategory.Pimple)
        {
            SpaData.CharacterControl.Character.Animation.SetCrossEnable(false);
        }else
        {
            SpaData.CharacterControl.Character.Animation.SetCrossEnable(true);
        }

        m_CategorySignal.Dispatch(category);
        SpaData.CharacterControl.RotateEnable = true;
        SpaData.CharacterControl.SetEyeOpenEnable(true);
        SpaData.CharacterControl.FaceToCamera();
        CheckScorll();
    }

    /// <summary>
    /// Highlights every button whose category equals m_Category and unhighlights the rest; if two
    /// buttons share a category, the last match ends up in m_SelectedButton.
    /// </summary>
    void CheckSelectStates()
    {
        foreach(var button in m_ButtonList)
        {
            if (button.Category == m_Category)
            {
                button.SetSelected();
                m_SelectedButton = button;
            }else
            {
                button.SetUnSeclected();
            }
        }

    }

    /// <summary>
    /// Keeps the selected button in view. Its position is the grid's local Y plus the button's
    /// local Y: below -690 the grid moves to a computed offset, and above 0 it moves back to 0.
    /// Example: grid at 100 and button at -900 give -800, so offset = 100 - (-800 + 710) + 79 =
    /// 269, reached in |100 - 269| / 100 * 0.3 = 0.507 s.
    /// </summary>
    public void CheckScorll()
    {
        GridLayoutGroup group = m_CategoryScroll.GridGroup;
        float scollY = group.transform.localPosition.y;
        Vector2 size = group.cellSize;
        float height = m_CategoryScroll.GetComponent<RectTransform>().GetHeight();

        float ButtonPos = scollY + m_SelectedButton.transform.localPosition.y;
        if(ButtonPos < -690)
        {
            float offset = scollY - (ButtonPos + 710) + 79;
            float time = Mathf.Abs(scollY - offset) / 100f * 0.3f;

            CCAction.MoveLocalY(group.gameObject, offset, time, LeanTweenType.linear);
        }else if(ButtonPos > 0)
        {
            float offset = scollY - Mathf.Abs(m_SelectedButton.transform.localPosition.y + 158);
             offset = 0;
            // The duration uses the same rate as the lower branch, 0.3 s per 100 units of travel.
            float time = Mathf.Abs(scollY - offset) / 100f * 0.3f;
            CCAction.MoveLocalY(group.gameObject, offset, time, LeanTweenType.linear);
        }
    }

    /// <summary>
    /// Marks only the first button with a matching category and then stops, so CheckAllFinished
    /// runs at most once per call; a category with no button changes nothing.
    /// </summary>
    void SetFinished(SpaCategory category)
    {
        foreach(var button in m_ButtonList)
        {
            if (button.Category == category)
            {
                button.SetFinished();
                CheckAllFinished();
                break;
            }

        }
    }

    void CheckAllFinished()
    {
        if(m_Finished) return;
        bool bFinished = true;
        foreach(var button in m_ButtonList)
        {
            if(!button.IsFinished())
            {
                bFinished = false;
                break;
            }
        }

        if(bFinished)
        {
            m_Finished = true;
        }
    }

    /// <summary>
    /// Returns the fraction of buttons finished, from 0 to 1; four done out of eight returns 0.5.
    /// InitCategory must have run first, and an empty list gives 0f / 0f, which is NaN.
    /// </summary>
    public float GetFinisehdScore()
    {
        int count = 0;
        foreach(var button in m_ButtonList)
        {
            if(button.IsFinished())
                count++;
        }
        return (float)count / (float)m_ButtonList.Count;
    }

    /// <summary>
    /// Drag state for a single gesture: set at Started, read at Updated and cleared at Finished.
    /// </summary>
    bool isUGUITouched = false;
    bool m_IsDragRotating = false;
    bool m_InDragNozzle = false;
    void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // A gesture that starts on the UI collider returns before setting either flag, so
                // its updates neither rotate the character nor drag the nozzle.
                isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera, m_UICollider);
                if(isUGUITouched)
                    return;
                // The nozzle comes first: only a touch outside it starts rotating the character.
                m_InDragNozzle = m_NozzleView.IsTouch();
                if (m_InDragNozzle)
                {
                    SpaData.CharacterControl.FaceToCamera();
                    m_NozzleView.DragStart();
                }else
                {
                    m_IsDragRotating = true;
                }

                if(m_Category == SpaCategory.Nosestrip)
                {
                    SpaNosestripControl control = FindObjectOfType<SpaNosestripControl>();
                    control.StopsGuide();
                }

                if(m_Category == SpaCategory.Pouch)
                {
                    SpaData.CharacterControl.HidePouchGuide();
                }
                break;

            case ContinuousGesturePhase.Updated:
                if (m_IsDragRotating)
                {
                    // canDrag is checked on every update, so a category can stop rotation in the
                    // middle of a gesture. The turn is -0.3 degrees around Y per unit of
                    // horizontal DeltaMove, so a move of 100 gives -30 degrees.
                    if (SpaData.Instance.canDrag)
                        m_CharacterControl.Character.transform.Rotate(0f, -pDragGesture.DeltaMove.x * 0.3f, 0f);
                }else if (m_InDragNozzle)
                {
                    m_NozzleView.OnDrag(pDragGesture.Position);
                }
                break;

            case ContinuousGesturePhase.Finished:
                if (m_InDragNozzle)
                {
                    m_NozzleView.DragEnd();
                    m_InDragNozzle = false;
                }
                    
                isUGUITouched = false;
                m_IsDragRotating = false;
                break;
        }
    }

    /// <summary>
    /// Handler for the progress-bar finished signal: shows the next-scene button that Start hid and
    /// plays its ping-pong and show effects.
    /// </summary>
    void SpaFinished()
    {
        m_NextSceneButton.Show();
        m_NextSceneButton.PlayPingpong();
        m_NextSceneButton.PlayShowEffect();
    }
}
