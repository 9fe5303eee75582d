using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale.Zenmenia;

/// <summary>
/// The hair salon's style panel (the side panel HairSalonAllItemView slides in once the salon steps
/// are done, so it starts then): category tabs for the front hair, back hair, colour and head
/// dress, and their items. An item clicked, or dropped on the bride, is put on her: a hair style
/// replaces the salon wig with the real hair, a colour dyes the hair, a head dress is put on (or
/// taken off again). Each choice is saved with her outfit and a new item fills the progress bar.
/// </summary>
public class HairSalonUIControl : TabTale.GameView
{
    static readonly HairSalonStepType[] STYLE_STEPS = new HairSalonStepType[]
    {
        HairSalonStepType.HairFront,
        HairSalonStepType.HairBack,
        HairSalonStepType.HairColor,
        HairSalonStepType.HeadDress
    };

    /// <summary>
    /// One colour item for each entry of HairSalonData.GetChangeColorByIndex.
    /// </summary>
    const int HAIR_COLOR_COUNT = 21;

    [SerializeField]
    CCScrollControl m_CategoryScroll;

    [SerializeField]
    CCScrollControl m_ItemScroll;

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public HairSalonPlayCompletePSSignal m_CompleteSignal { get; set; }

    HairSalonCategoryButton m_SelectedCategory;
    List<HairSalonItemButton> m_ButtonList = new List<HairSalonItemButton>();

    /// <summary>
    /// Items already counted, so each fills the progress bar only once.
    /// </summary>
    List<string> m_UsedHistory = new List<string>();

    /// <summary>
    /// The item dropped on the bride; it is put on when it has moved back to the list.
    /// </summary>
    HairSalonItemButton m_DropButton;

    protected override void Start()
    {
        base.Start();
        InitCategories();
    }

    void InitCategories()
    {
        HairSalonCategoryButton first = null;
        foreach (HairSalonStepType step in STYLE_STEPS)
        {
            HairSalonCategoryButton button = CCLoad.Load<HairSalonCategoryButton>("hairsalon_category", m_CategoryScroll.GridGroup.transform);
            string iconName = "hairsalon_category/ico_" + step.ToString().ToLower();
            button.m_stepType = step;
            button.m_IconUnSelected = CCLoad.LoadSprite(iconName + "_01");
            button.m_IconSelected = CCLoad.LoadSprite(iconName + "_02");
            button.SetUnSeclected();
            button.onCategoryClick = OnCategoryClick;
            if (first == null)
            {
                first = button;
            }
        }
        m_CategoryScroll.InitSize();
        OnCategoryClick(first);
    }

    void OnCategoryClick(HairSalonCategoryButton button)
    {
        if (m_SelectedCategory != null)
        {
            m_SelectedCategory.SetUnSeclected();
        }
        m_SelectedCategory = button;
        button.SetSelected();
        StartCoroutine(UpdateItemList(button.m_stepType));
    }

    IEnumerator UpdateItemList(HairSalonStepType step)
    {
        m_MainControl.SetTouchEnable(false);
        m_ItemScroll.Clear();
        // The old buttons are gone only at the end of the frame.
        yield return new WaitForEndOfFrame();
        LoadItems(step);
        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);
        m_MainControl.SetTouchEnable(true);
    }

    /// <summary>
    /// Outside the default version the items go free, video, purchase in turn, as in the dress-up.
    /// </summary>
    void LoadItems(HairSalonStepType step)
    {
        m_ButtonList.Clear();
        int count = step == HairSalonStepType.HairColor ? HAIR_COLOR_COUNT : HairSalonData.Instance.GetHairTypeItemCounts(step);
        for (int i = 1; i <= count; i++)
        {
            HairSalonItemButton button;
            if (step == HairSalonStepType.HairColor)
            {
                button = HairSalonItemButton.Create(m_ItemScroll.GridGroup.transform, new CCDressItemData(), step, i);
                button.hairColor = HairSalonData.Instance.GetChangeColorByIndex(i);
            }
            else
            {
                CCDressItemData data = new CCDressItemData(DressType.Girl, GetDressCategory(step), i);
                button = HairSalonItemButton.Create(m_ItemScroll.GridGroup.transform, data, step);
            }
            button.onHairItemClick = OnItemClick;
            button.onDressDragEnd = OnItemDragEnd;
            button.onMoveBackFinish = OnItemMoveBack;
            if (!GameData.Instance.IsDefaultVersion && (i - 1) % 3 != 0)
            {
                string key = string.Format("{0}_{1}_{2:D3}", GameData.Instance.CurSceneID.GetFlurrySceneName(), step.ToString(), i);
                button.SetLockState((i - 1) % 3 == 2, key);
            }
            m_ButtonList.Add(button);
        }
        UpdateSelected();
    }

    #region item

    void OnItemClick(HairSalonItemButton button)
    {
        if (!HairSalonData.Instance.canDrag)
            return;
        PutOn(button);
    }

    void OnItemDragEnd(HairSalonItemButton button, DragMoveType moveType)
    {
        bool dragOut = moveType != DragMoveType.None && moveType != m_ItemScroll.DragType;
        m_DropButton = (dragOut && HairSalonData.Instance.canDrag && m_CharacterManager.MainCharacter.IsTouch()) ? button : null;
    }

    void OnItemMoveBack(HairSalonItemButton button, System.Action<bool> onSelected)
    {
        if (m_DropButton != button)
            return;
        m_DropButton = null;
        // A locked item offers its video or purchase instead, as its click does.
        HairSalonButtonState state = button.GetComponentInChildren<HairSalonButtonState>();
        if (state != null && state.IsLocked)
        {
            state.ShowRV();
            return;
        }
        PutOn(button);
        onSelected(button.InSelected);
    }

    void PutOn(HairSalonItemButton button)
    {
        CCCharacterControl character = m_CharacterManager.MainCharacter;
        HairSalonStepType step = button.categoryStep;
        if (step == HairSalonStepType.HairColor)
        {
            SetHairColor(character, button.hairColor);
        }
        else
        {
            CCDressItemData data = button.hairDressData;
            if (step == HairSalonStepType.HeadDress && character.Dress.GetDressItem(DressCategory.HeadDress) == data)
            {
                character.Dress.RemoveDeco(DressCategory.HeadDress);
            }
            else
            {
                character.Dress.AddDress(data);
            }

            if (step == HairSalonStepType.HairBack)
            {
                // The head dress hangs on an anchor chosen by the back hair, so it is put on again.
                CCDressItemData headDress = character.Dress.GetDressItem(DressCategory.HeadDress);
                if (headDress.itemIndex > 0)
                {
                    character.Dress.AddDress(headDress);
                }
            }
            if (step == HairSalonStepType.HairFront || step == HairSalonStepType.HairBack)
            {
                ShowStyledHair(character);
            }
        }
        m_CharacterManager.SaveCharacterDress(character);
        m_CompleteSignal.Dispatch(step);
        PlayStar(button);
        UpdateSelected();
    }

    /// <summary>
    /// The salon wig gives way to the bride's own hair in the chosen style, in the salon colour.
    /// </summary>
    void ShowStyledHair(CCCharacterControl character)
    {
        GameObject wig = HairSalonData.Instance.fakeHair;
        if (wig != null)
        {
            wig.SetActive(false);
        }
        character.Dress.SetObjectEnable(DressCategory.HairFront, true);
        character.Dress.SetObjectEnable(DressCategory.HairBack, true);
        character.Dress.SetObjectEnable(DressCategory.HeadDress, true);
        character.SetHairColor(character, HairSalonData.Instance.currentHairColor);
    }

    /// <summary>
    /// Dyes the hair shown (the wig, or the styled hair once chosen) and keeps the colour for the
    /// bride's outfit; the salon puts it on her own hair when it ends.
    /// </summary>
    void SetHairColor(CCCharacterControl character, Color color)
    {
        HairSalonData.Instance.currentHairColor = color;
        character.Dress.HairColor = color;
        GameObject wig = HairSalonData.Instance.fakeHair;
        if (wig != null && wig.activeSelf)
        {
            wig.GetComponent<DefaultHairMatCtrl>().InitDefaultHaitMat(color);
        }
        else
        {
            character.SetHairColor(character, color);
        }
    }

    void PlayStar(HairSalonItemButton button)
    {
        string key = button.categoryStep.ToString() + "_" + (button.categoryStep == HairSalonStepType.HairColor ? button.iconIndex : button.hairDressData.itemIndex);
        if (m_UsedHistory.Contains(key))
            return;
        m_UsedHistory.Add(key);
        GameSignal.Instance.ProcessBarAdd(GameData.Instance.GetSceneStar(GameSceneID.HairSalon, SceneStarState.Released));
    }

    /// <summary>
    /// Marks the items the bride wears: her front hair, back hair and head dress, and the salon
    /// colour.
    /// </summary>
    void UpdateSelected()
    {
        CCCharacterControl character = m_CharacterManager.MainCharacter;
        foreach (HairSalonItemButton button in m_ButtonList)
        {
            bool worn;
            if (button.categoryStep == HairSalonStepType.HairColor)
            {
                worn = button.hairColor == HairSalonData.Instance.currentHairColor;
            }
            else
            {
                worn = character.Dress.GetDressItem(button.hairDressData.category).itemIndex == button.hairDressData.itemIndex;
            }
            if (worn)
                button.SetSelected();
            else
                button.SetUnSelected();
        }
    }

    #endregion

    static DressCategory GetDressCategory(HairSalonStepType step)
    {
        switch (step)
        {
            case HairSalonStepType.HairFront:
                return DressCategory.HairFront;
            case HairSalonStepType.HairBack:
                return DressCategory.HairBack;
            default:
                return DressCategory.HeadDress;
        }
    }
}
