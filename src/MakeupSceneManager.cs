using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;

/// <summary>
/// Makeup scene: the bride's face gets one paint kit per face part (MakeupTargetType); the item
/// being dragged is painted where MakeupPaintSignal points, as its category's paint data says.
/// When a drag ends the item is recorded in the bride's makeup data and saved with her outfit;
/// the clear tool empties its category again. The object is named "SceneManager" and also holds
/// MakeupUIControl, which MakeupAnimationData looks up.
/// </summary>
public class MakeupSceneManager : CCSceneBase
{
    /// <summary>
    /// Size of the kits' own textures on the face material.
    /// </summary>
    const int CANVAS_SIZE = 512;

    /// <summary>
    /// A brush this wide covers a whole canvas, for an item put on at once.
    /// </summary>
    const int FULL_BRUSH_SIZE = CANVAS_SIZE * 4;

    [SerializeField]
    SceneNextButton m_NextButton;

    [Inject]
    public MakeupData m_MakeupData { get; set; }

    [Inject]
    public MakeupCategoryItemChangeSignal m_ItemChangeSignal { get; set; }

    [Inject]
    public MakeupPaintSignal m_PaintSignal { get; set; }

    [Inject]
    public MakeupPaintEndSignal m_PaintEndSignal { get; set; }

    [Inject]
    public MakeupClearSignal m_ClearSignal { get; set; }

    [Inject]
    public ProcessBarFinishedSignal m_ProcessFinishedSignal { get; set; }

    CCCharacterControl m_CharacterControl;

    Dictionary<MakeupTargetType, CocoMakeupPaintKit> m_PaintKits = new Dictionary<MakeupTargetType, CocoMakeupPaintKit>();
    Dictionary<MakeupTargetType, Collider> m_Colliders = new Dictionary<MakeupTargetType, Collider>();

    /// <summary>
    /// Colliders this scene added to the face, removed again when it ends.
    /// </summary>
    List<Collider> m_AddedColliders = new List<Collider>();

    MakeupItemData m_CurItem;

    /// <summary>
    /// The item the kit of its face part is set up for; set up again when another item paints.
    /// </summary>
    MakeupItemData m_ToolItem;

    bool m_Painted = false;

    /// <summary>
    /// Item keys that have already given stars in this visit.
    /// </summary>
    List<string> m_UsedHistory = new List<string>();

    protected override void AddListeners()
    {
        base.AddListeners();
        m_ItemChangeSignal.AddListener(OnItemChange);
        m_PaintSignal.AddListener(OnPaint);
        m_PaintEndSignal.AddListener(OnPaintEnd);
        m_ClearSignal.AddListener(OnClear);
        m_ProcessFinishedSignal.AddListener(OnProcessFinished);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_ItemChangeSignal.RemoveListener(OnItemChange);
        m_PaintSignal.RemoveListener(OnPaint);
        m_PaintEndSignal.RemoveListener(OnPaintEnd);
        m_ClearSignal.RemoveListener(OnClear);
        m_ProcessFinishedSignal.RemoveListener(OnProcessFinished);
    }

    /// <summary>
    /// Runs once the base has the bride out, before the list may come in.
    /// </summary>
    protected override void PlayInit()
    {
        base.PlayInit();
        m_CharacterControl = m_CharacterManager.MainCharacter;
        m_CharacterControl.Animation.SetAnimatorController(PlayerKey.MakeUp_Animator);
        // The veil would cover the face; PlayEnd puts it back.
        m_CharacterControl.Dress.SetObjectEnable(DressCategory.Veil, false);

        m_NextButton.Hide();
        m_NextButton.onClick = OnButtonClick;

        InitPaintKits();
        foreach (KeyValuePair<MakeupCategoryType, int> pair in m_CharacterControl.Dress.MakeupData.m_SaveDict)
        {
            MakeupCategoryTypeData categoryData = m_MakeupData.GetCategoryData(pair.Key);
            MakeupItemData itemData = categoryData != null ? categoryData.GetItemData(pair.Value) : null;
            if (itemData != null)
            {
                PaintWhole(itemData);
            }
        }
    }

    /// <summary>
    /// The list comes in once the scene is shown; the idle animations read its selected category,
    /// so they start after it.
    /// </summary>
    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        GetComponent<MakeupUIControl>().Init();

        CCCharacterAnimation anim = m_CharacterManager.MainCharacter.Animation;
        anim.SetAnimationData(new MakeupAnimationData());
        anim.SetAutoSwithEnable(true);
        anim.SwitchAnimation();
    }

    protected override void PlayEnd()
    {
        foreach (CocoMakeupPaintKit kit in m_PaintKits.Values)
        {
            kit.CleanTexture();
        }
        m_PaintKits.Clear();
        foreach (Collider collider in m_AddedColliders)
        {
            if (collider != null)
                Destroy(collider);
        }
        m_AddedColliders.Clear();
        m_Colliders.Clear();

        // The kits gave the face back its old textures; the recorded makeup is put on instead.
        m_CharacterControl.Dress.SetMakeup(m_CharacterControl.Dress.MakeupData);
        m_CharacterControl.Dress.SetObjectEnable(DressCategory.Veil, true);
        base.PlayEnd();
    }

    #region init

    /// <summary>
    /// Eyelid, lip and cheek makeup are painted into the face material's three detail textures,
    /// starting clear; eyelashes are painted over the eyelash texture.
    /// </summary>
    void InitPaintKits()
    {
        CCCharacterBody body = m_CharacterControl.Dress.body;
        Material faceMaterial = body.m_HeadMeshRenderer.material;
        Color clear = new Color(1, 1, 1, 0);

        AddPaintKit(MakeupTargetType.Eyelid, new CocoMakeupPaintKit(faceMaterial, "_DetailTex2", CANVAS_SIZE, CANVAS_SIZE, clear), body.m_HeadMeshRenderer);
        AddPaintKit(MakeupTargetType.Lip, new CocoMakeupPaintKit(faceMaterial, "_DetailTex3", CANVAS_SIZE, CANVAS_SIZE, clear), body.m_HeadMeshRenderer);
        AddPaintKit(MakeupTargetType.Cheek, new CocoMakeupPaintKit(faceMaterial, "_DetailTex1", CANVAS_SIZE, CANVAS_SIZE, clear), body.m_HeadMeshRenderer);
        AddPaintKit(MakeupTargetType.Eyelash, new CocoMakeupPaintKit(body.m_EyelashMeshRenderer.gameObject, "_MainTex"), body.m_EyelashMeshRenderer);
    }

    void AddPaintKit(MakeupTargetType target, CocoMakeupPaintKit kit, SkinnedMeshRenderer renderer)
    {
        m_PaintKits.Add(target, kit);

        MeshCollider collider = renderer.GetComponent<MeshCollider>();
        if (collider == null)
        {
            collider = renderer.gameObject.AddComponent<MeshCollider>();
            collider.sharedMesh = renderer.sharedMesh;
            m_AddedColliders.Add(collider);
        }
        m_Colliders[target] = collider;
    }

    #endregion

    #region paint

    void OnItemChange(MakeupItemData item)
    {
        m_CurItem = item;
    }

    /// <summary>
    /// Paints the item being dragged where the ray through screenPos meets its face part. The clear
    /// tool's item has no texture and paints nothing.
    /// </summary>
    void OnPaint(Vector2 screenPos)
    {
        if (m_CurItem == null || string.IsNullOrEmpty(m_CurItem.texturePath))
            return;
        MakeupCategoryTypeData categoryData = m_CurItem.belongCategoryData;
        RaycastHit hit = CCCollider.GetColliderHit(m_Colliders[categoryData.targetType], screenPos);
        if (hit.collider == null)
            return;

        if (categoryData.paintData.paintType == MakeupPaintType.ChangeTexture)
        {
            if (m_ToolItem != m_CurItem)
            {
                m_ToolItem = m_CurItem;
                PaintWhole(m_CurItem);
            }
        }
        else
        {
            CocoMakeupPaintKit kit = m_PaintKits[categoryData.targetType];
            if (m_ToolItem != m_CurItem)
            {
                m_ToolItem = m_CurItem;
                SetPaintTool(kit, m_CurItem);
            }
            kit.Paint(hit.textureCoord);
        }
        m_Painted = true;
    }

    /// <summary>
    /// Records what was painted in this drag on the bride and saves her outfit; a new item gives
    /// stars and counts towards the makeup achievement.
    /// </summary>
    void OnPaintEnd(string itemName)
    {
        foreach (CocoMakeupPaintKit kit in m_PaintKits.Values)
        {
            kit.PaintEnd();
        }
        m_ToolItem = null;
        bool painted = m_Painted;
        m_Painted = false;
        if (!painted || m_CurItem == null)
            return;

        MakeupItemData item = m_CurItem;
        m_CharacterControl.Dress.MakeupData.SetItem(item.belongCategoryData.type, item.textureIndex);
        m_CharacterManager.SaveCharacterDress(m_CharacterControl);

        if (!m_UsedHistory.Contains(item.key))
        {
            m_UsedHistory.Add(item.key);
            GameSignal.Instance.ProcessBarAdd(GetStarValue(itemName));
            m_MainController.SetMakeupAchievements(item.key);
        }
    }

    /// <summary>
    /// Empties the face part's layer of the clear tool's category and forgets every category
    /// painted on that layer (lipstick and lipgloss share one).
    /// </summary>
    void OnClear()
    {
        if (m_CurItem == null)
            return;
        MakeupCategoryTypeData categoryData = m_CurItem.belongCategoryData;
        int layer = GetPaintLayer(categoryData);
        CocoMakeupPaintKit kit = m_PaintKits[categoryData.targetType];
        kit.SetCurrentCanvasLayer(layer);
        kit.ResetCurrentLayer();

        foreach (MakeupCategoryTypeData data in m_MakeupData.CategoryList)
        {
            if (data.targetType == categoryData.targetType && GetPaintLayer(data) == layer)
            {
                m_CharacterControl.Dress.MakeupData.RemoveItem(data.type);
            }
        }
        m_CharacterManager.SaveCharacterDress(m_CharacterControl);
    }

    /// <summary>
    /// Sets the kit up to paint the item: its category's layer, brush, size and mask, with the
    /// item's texture (tinted by its colour where the category blends one) as the pattern.
    /// </summary>
    void SetPaintTool(CocoMakeupPaintKit kit, MakeupItemData item)
    {
        MakeupCategoryPaintData_PaintTexture paintData = (MakeupCategoryPaintData_PaintTexture)item.belongCategoryData.paintData;
        kit.SetCurrentCanvasLayer(paintData.paintLayerId);
        kit.IsEraseMode = false;
        kit.CurrentBrush = new CocoMakeupBrush(Resources.Load<Texture2D>(paintData.paintBrushPath));
        kit.CurrentBrush.Size = item.belongCategoryData.type.GetPaintSize();
        kit.CurrentPaintMask = LoadMask(paintData.paintMaskPath);
        kit.CurrentPattern = CreatePattern(item, paintData.paintBlendColor);
    }

    /// <summary>
    /// Puts the whole item on its face part at once, as a changed texture or a loaded save shows.
    /// </summary>
    void PaintWhole(MakeupItemData item)
    {
        MakeupCategoryTypeData categoryData = item.belongCategoryData;
        MakeupCategoryPaintData_PaintTexture paintData = categoryData.paintData as MakeupCategoryPaintData_PaintTexture;
        CocoMakeupPaintKit kit = m_PaintKits[categoryData.targetType];
        kit.SetCurrentCanvasLayer(GetPaintLayer(categoryData));
        kit.IsEraseMode = false;
        kit.CurrentBrush = new CocoMakeupBrush(Texture2D.whiteTexture);
        kit.CurrentBrush.SetSize(FULL_BRUSH_SIZE);
        kit.CurrentPaintMask = LoadMask(paintData != null ? paintData.paintMaskPath : string.Empty);
        kit.CurrentPattern = CreatePattern(item, paintData != null && paintData.paintBlendColor);
        kit.Paint(new Vector2(0.5f, 0.5f));
        kit.PaintEnd();
    }

    static int GetPaintLayer(MakeupCategoryTypeData categoryData)
    {
        MakeupCategoryPaintData_PaintTexture paintData = categoryData.paintData as MakeupCategoryPaintData_PaintTexture;
        return paintData != null ? paintData.paintLayerId : 0;
    }

    static CocoMakeupMask LoadMask(string maskPath)
    {
        Texture2D mask = string.IsNullOrEmpty(maskPath) ? null : Resources.Load<Texture2D>(maskPath);
        return new CocoMakeupMask(mask != null ? mask : Texture2D.whiteTexture);
    }

    /// <summary>
    /// The item's texture as a pattern over the whole face part; a colour item multiplies it by
    /// its colour when the category blends colours.
    /// </summary>
    static CocoMakeupPattern CreatePattern(MakeupItemData item, bool blendColor)
    {
        Texture2D texture = Resources.Load<Texture2D>(item.texturePath);
        MakeupItemData_ToolColor colorItem = item as MakeupItemData_ToolColor;
        if (!blendColor || colorItem == null || texture == null)
        {
            return new CocoMakeupPattern(texture, CocoMakeupPattern.FillMode.CanvasArea);
        }

        Color blend = colorItem.BlendColor;
        Texture2D tinted = new Texture2D(texture.width, texture.height);
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                Color c = texture.GetPixel(x, y);
                tinted.SetPixel(x, y, new Color(c.r * blend.r, c.g * blend.g, c.b * blend.b, c.a));
            }
        }
        // The pattern keeps its own copy of the pixels.
        CocoMakeupPattern pattern = new CocoMakeupPattern(tinted, CocoMakeupPattern.FillMode.CanvasArea);
        Destroy(tinted);
        return pattern;
    }

    /// <summary>
    /// Free items give the released value, video and purchase items the RV value, as in the other
    /// dress-up scenes; an item of no known kind gives 25.
    /// </summary>
    static int GetStarValue(string itemName)
    {
        switch (SceneItemData.Instance.GetDropTypeWithName(itemName))
        {
            case ButtonDropStarType.Free:
                return GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.Released);
            case ButtonDropStarType.Rv:
            case ButtonDropStarType.Iap:
                return GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.RV);
            default:
                return 25;
        }
    }

    #endregion

    void OnProcessFinished()
    {
        m_NextButton.Show();
        m_NextButton.PlayShowEffect();
        m_NextButton.PlayPingpong();
    }

    /// <summary>
    /// Next goes on to the hair salon, or to the party entrance once the stars for it are
    /// collected without the full version.
    /// </summary>
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        if (button.ButtonID != GameButtonID.Scene_Next)
            return;
        if (StarData.Instance.CurStar == StarData.Instance.NeedStarCount && !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
        {
            CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.MakeUp.GetFlurrySceneName());
            CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
            GameMainController.EnterScene(GameSceneID.PartyEntrance);
        }
        else
        {
            CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.HairSalon);
            GameMainController.EnterScene(GameSceneID.HairSalon);
        }
    }
}
