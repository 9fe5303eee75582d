/*
 * Builds and drives the spa scene's 3D character. Init creates the character, wraps its head
 * material in two paint kits, and pre-paints the pimple and step overlays onto separate canvas
 * layers. The per-step Init methods later switch the main kit into erase mode with the shared
 * round brush, so touches wipe an overlay away, and EraseTextures clears a whole layer at once.
 * The class registers itself in the SpaData singleton, resets that singleton's progress, and also
 * handles drag rotation, eye animation, guide overlays and face hit tests. Init must run before
 * any other member, because they all use the kits and the character.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
public class SpaCharacterControl : GameView
{
    CCCharacterControl m_CharacterControl;
    public CCCharacterControl Character { get { return m_CharacterControl; } }


    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }


    /// <summary>
    /// Set from the singleton in Init; PaintPimples reads the pimple positions from it.
    /// </summary>
    private SpaData m_SpaData;


    [SerializeField]
    private SpaGuide m_PimpleGuide = null;
    [SerializeField]
    private SpaGuide m_PouchGuide = null;
    [Inject]
    public GameData m_GameData { get; set; }


    /// <summary>
    /// Main kit paints on the head renderer's layered canvas; the detail kit paints into the face
    /// material's _DetailTex1.
    /// </summary>
    CocoMakeupPaintKit m_MainPaintKit;
    CocoMakeupPaintKit m_DetailPaintKit;

    public CocoMakeupPaintKit MainPaintKit { get { return m_MainPaintKit; } }
    public CocoMakeupPaintKit DetailPaintKit { get { return m_DetailPaintKit; } }
    MeshCollider m_HeadCollider;
    public MeshCollider HeadCollider { get { return m_HeadCollider; } }
    public void Init()
    {
        // Must come before InitCharacter and the painting, which both read m_SpaData.
        m_SpaData = SpaData.Instance;
        InitCharacter();

        InitSpaPaintTextures();

        // This round brush is shared by the cleaner, pimple, concealer and pouch steps.
        Texture2D texture = Resources.Load<Texture2D>("brush/brush");
        m_RoundBrush = new CocoMakeupBrush(texture);
        Resources.UnloadAsset(texture);

    }

    /// <summary>
    /// Frees both kits' textures before dropping the references, then destroys the character
    /// object.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_MainPaintKit != null)
        {
            m_MainPaintKit.CleanTexture();
            m_MainPaintKit = null;
        }
        if (m_DetailPaintKit != null)
        {
            m_DetailPaintKit.CleanTexture();
            m_DetailPaintKit = null;
        }

        if (m_CharacterControl != null)
        {
            GameObject.Destroy(m_CharacterControl.gameObject);
        }
    }

    private void InitCharacter()
    {
        // Morph data is fetched before the character is created and is applied below through
        // InitWithoutEye.
        CCCharacterMorphData _MorphData = m_CharacterManager.GetCharacterData(GameCharacterID.Girl).m_MorphData;

        m_CharacterControl = CCCharacterControl.CreateCharacter(GameCharacterID.Girl, transform);
        m_CharacterControl.Dress.AddDress("spa_towel");

        m_CharacterControl.transform.localPosition = new Vector3(-0.008f, 0.43f, 0.16f);
        m_CharacterControl.transform.localEulerAngles = new Vector3(0, -1, 0);

        Material _FaceMaterial = m_CharacterControl.Dress.body.Head.GetComponentInChildren<SkinnedMeshRenderer>().material;
        // Switches the face to the spa shader and empties its _DetailTex2 slot before any spa
        // layers are painted.
        _FaceMaterial.shader = Shader.Find("CUSTOM/Surface/Rim Wrapped Light Detail (3 Layer) SPA");
        _FaceMaterial.SetTexture("_DetailTex2", null);

        // 为了性能考虑 先默认闭眼 
        m_CharacterControl.Dress.body.InitWithoutEye(_MorphData);

        m_CharacterControl.Animation.SetCrossEnable(true);

        m_CharacterControl.Animation.SetAnimatorController("bride_makeup_animator");
        // Auto switching lets the animator choose its next clip from the data set below, which
        // here is always standby.
        m_CharacterControl.Animation.SetAutoSwithEnable(true);

        SpaAnimationData animationData = new SpaAnimationData();
        m_CharacterControl.Animation.SetAnimationData(animationData);

        // Starts playback right away, so the character idles with the standby clip.
        m_CharacterControl.Animation.SwitchAnimation();

        // Publishes this controller in the singleton and resets pimple, pouch and concealer
        // progress, so each new scene starts with nothing finished.
        SpaData.Instance.m_CharacterControl = this;
        SpaData.Instance.InitPimpleData();
        SpaData.Instance.m_PouchData.Clear();
        SpaData.Instance.m_ConcealerData.Clear();
    }

    private void InitSpaPaintTextures()
    {
        GameObject _HeadGameObject = m_CharacterControl.Dress.body.Head;
        SkinnedMeshRenderer _HeadRenderer = _HeadGameObject.GetComponentInChildren<SkinnedMeshRenderer>();

        // A 512x512 canvas on _DetailTex1, cleared to white with zero alpha, so it shows nothing
        // until painted.
        m_DetailPaintKit = new CocoMakeupPaintKit(_HeadRenderer.material, "_DetailTex1", 512, 512, new Color(1, 1, 1, 0));
        m_MainPaintKit = new CocoMakeupPaintKit(_HeadRenderer.gameObject, null);

        m_MainPaintKit.IsEraseMode = false;
        // A white mask leaves the whole canvas paintable.
        m_MainPaintKit.CurrentPaintMask = new CocoMakeupMask(Texture2D.whiteTexture);

        // pimple 
        PaintPimples();

        // The pimple pass leaves a pimple brush in place; a white brush is set before the
        // full-canvas overlays, which resize it.
        m_MainPaintKit.CurrentBrush = new CocoMakeupBrush(Texture2D.whiteTexture);
        // cleanser 
        PaintSpaTextures(SpaCategory.Cleanser);
        // Each category paints on its own layer (300 plus its enum value), so each overlay can be
        // erased on its own later.
        PaintSpaTextures(SpaCategory.Mask);
        PaintSpaTextures(SpaCategory.Nosestrip);
        PaintSpaTextures(SpaCategory.Steam);
        PaintSpaTextures(SpaCategory.Pouch);
        PaintSpaTextures(SpaCategory.Concealer);

        // IsTouchFace needs a MeshCollider built from the head mesh; one is added only if the head
        // has none.
        MeshCollider _MeshCollider = _HeadRenderer.GetComponent<MeshCollider>();
        if (_MeshCollider == null)
        {
            _MeshCollider = _HeadRenderer.gameObject.AddComponent<MeshCollider>();
            _MeshCollider.sharedMesh = _HeadRenderer.sharedMesh;
        }
        m_HeadCollider = _MeshCollider;
    }

    /// <summary>
    /// Stamps every stored pimple position twice: once on the pimple layer (302) and once on the
    /// swab layer (308), each with its own texture at 32x32. The two steps can then remove their
    /// marks separately.
    /// </summary>
    void PaintPimples()
    {
        string _PimpleZhenName = "Spa/pimple_001";
        Texture2D _PimpleZhenTexture = Resources.Load(_PimpleZhenName, typeof(Texture)) as Texture2D;
        Texture2D _PimpleSwabTextrue = Texture2D.whiteTexture;
        m_MainPaintKit.SetCurrentCanvasLayer(SpaCategory.Pimple.GetPaintLayer());
        m_MainPaintKit.CurrentBrush = new CocoMakeupBrush(_PimpleZhenTexture);
        m_MainPaintKit.CurrentPattern = new CocoMakeupPattern(_PimpleZhenTexture, CocoMakeupPattern.FillMode.BrushArea);
        m_MainPaintKit.CurrentBrush.Size = new Vector2(32, 32);



        var count = m_SpaData.m_PimplePos.Length;
        // Each position is painted and then ended as its own stroke.
        for (int i = 0; i < count; i++)
        {
            m_MainPaintKit.Paint(m_SpaData.m_PimplePos[i]);
            m_MainPaintKit.PaintEnd();
        }

        // The texture is unloaded once the stamps are done, before the swab texture is loaded.
        Resources.UnloadAsset(_PimpleZhenTexture);


        string _PimpleSwabName = "Spa/pimple_002";
        _PimpleSwabTextrue = Resources.Load(_PimpleSwabName, typeof(Texture)) as Texture2D;
        m_MainPaintKit.SetCurrentCanvasLayer(SpaCategory.PimpleSwab.GetPaintLayer());
        m_MainPaintKit.CurrentBrush = new CocoMakeupBrush(_PimpleSwabTextrue);
        m_MainPaintKit.CurrentPattern = new CocoMakeupPattern(_PimpleSwabTextrue, CocoMakeupPattern.FillMode.BrushArea);
        m_MainPaintKit.CurrentBrush.Size = new Vector2(32, 32);


        for (int i = 0; i < count; i++)
        {
            m_MainPaintKit.Paint(m_SpaData.m_PimplePos[i]);
            m_MainPaintKit.PaintEnd();
        }


        Resources.UnloadAsset(_PimpleSwabTextrue);
        _PimpleSwabTextrue = null;
    }

    /// <summary>
    /// Covers one category's whole layer with its mask texture. It uses CanvasArea fill, a brush
    /// twice the screen width, and a single stamp at the centre (0.5, 0.5) in the same 0–1
    /// coordinates as the pimple positions.
    /// </summary>
    void PaintSpaTextures(SpaCategory category)
    {

        Texture2D _MaskTexture = Resources.Load(category.GetMaskName(), typeof(Texture)) as Texture2D;
        m_MainPaintKit.SetCurrentCanvasLayer(SpaCategoryExtensions.GetPaintLayer(category));
        m_MainPaintKit.CurrentPattern = new CocoMakeupPattern(_MaskTexture, CocoMakeupPattern.FillMode.CanvasArea);
        m_MainPaintKit.CurrentBrush.SetSize(Screen.width * 2);
        m_MainPaintKit.Paint(new Vector2(0.5f, 0.5f));
        m_MainPaintKit.PaintEnd();
        Resources.UnloadAsset(_MaskTexture);
    }


    /// <summary>
    /// Resets the category's whole layer at once; for example, Mask clears layer 301.
    /// </summary>
    public void EraseTextures(SpaCategory category)
    {
        m_MainPaintKit.SetCurrentCanvasLayer(SpaCategoryExtensions.GetPaintLayer(category));
        m_MainPaintKit.ResetCurrentLayer();
    }

    #region rotate 
    public bool RotateEnable
    {
        get { return false; }
        set { m_RotateEnable = value; }
    }

    bool m_IsDragRotating;
    bool m_RotateEnable = true;
    /// <summary>
    /// The drag direction is decided once, at the start. A mostly horizontal first move (|x| &gt;
    /// |y|) locks the drag into rotation and stops any running tween on the character; a mostly
    /// vertical start leaves the drag ignored until it ends.
    /// </summary>
    public void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                m_IsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
                if (m_IsDragRotating)
                {
                    CCAction.Stop(m_CharacterControl.gameObject);
                }
                break;
            case ContinuousGesturePhase.Updated:
                if (m_IsDragRotating)
                {
                    // Horizontal movement is scaled by 0.3 into degrees about Y; a DeltaMove.x of
                    // 100 turns the character by -30 degrees.
                    m_CharacterControl.transform.Rotate(0, -pDragGesture.DeltaMove.x * 0.3f, 0);
                }
                break;
            case ContinuousGesturePhase.Ended:
                break;
        }
    }

    public void FaceToCamera()
    {
        // Tweens back over 0.3 seconds to the angle set in InitCharacter, (0, -1, 0).
        CCAction.RotateTo(m_CharacterControl.gameObject, new Vector3(0, -1, 0), 0.3f, LeanTweenType.linear);
    }


    #endregion

    #region eye 

    /// <summary>
    /// Compared against each request so that the eye clip plays only on a real change.
    /// </summary>
    bool IsEyeOpen = true;
    public void SetEyeOpenEnable(bool enable)
    {
        // Auto switching follows the request on every call, even when the eye state is unchanged
        // and the method returns early.
        Character.Animation.SetAutoSwithEnable(enable);
        if (IsEyeOpen == enable)
        {
            return;
        }
        IsEyeOpen = enable;
        if (enable)
        {
            Character.Animation.PlayAnimation(m_GameData.CA_Spa_Openeyes);
        }
        else
        {
            Character.Animation.PlayAnimation(m_GameData.CA_Spa_CloseEyes);
        }
    }

    #endregion

    #region pimple guide 

    /// <summary>
    /// Loads the guide with the progress list of the matching pimple step. Any other category shows
    /// the guide with whatever state it already had.
    /// </summary>
    public void ShowPimpleGuide(SpaCategory category)
    {
        if (category == SpaCategory.Pimple)
        {
            m_PimpleGuide.InitState(m_SpaData.m_PimpleData);
        }
        else if (category == SpaCategory.PimpleSwab)
        {
            m_PimpleGuide.InitState(m_SpaData.m_PimpleSwabData);
        }

        m_PimpleGuide.gameObject.SetActive(true);
    }

    public void HidePimpleGuide()
    {
        m_PimpleGuide.gameObject.SetActive(false);
    }

    #endregion

    #region pouch guide 

    public void ShowPouchGuide()
    {
        // The guide receives the indices of the pouch spots already finished.
        m_PouchGuide.InitState(m_SpaData.m_PouchData.m_FinishedData);
        m_PouchGuide.gameObject.SetActive(true);
    }

    public void HidePouchGuide()
    {
        m_PouchGuide.gameObject.SetActive(false);
    }

    #endregion

    #region effect 

    public void PlayFaceEffect()
    {
        Transform p = m_CharacterControl.Dress.body.Head.transform;
        // The effect is parented to the head and offset to sit at the face.
        GameObject _Effect = CCLoad.LoadGameObject("particle_spa_face", p, true);
        _Effect.transform.localPosition = new Vector3(0, 1.101f, 0.075f);
        CCSound.Play(GameAudioType.Button_Open);

    }
    #endregion

    #region touch 

    public bool IsTouchFace(Vector3 screenPos)
    {
        RaycastHit p = CCCollider.GetColliderHit(m_HeadCollider, screenPos);
        // The ray to the hit point is drawn for one second as a debug aid; the result comes only
        // from the collider test on the next line.
        Debug.DrawLine(Camera.main.transform.position, p.point, Color.red, 1f);
        return CCCollider.IsTouchCollider(Camera.main, m_HeadCollider, screenPos);
    }

    #endregion

    #region cleaner 
    public void InitCleaner()
    {
        // Readies the detail kit for the cleaner step: a whole-canvas mask and the shared round
        // brush.
        m_DetailPaintKit.CurrentPaintMask = new CocoMakeupMask(Texture2D.whiteTexture);
        m_DetailPaintKit.CurrentBrush = m_RoundBrush;
    }
    #endregion

    #region pimple 
    public void InitPimple()
    {
        // Erase mode makes touches remove paint. No layer is chosen here, so erasing works on
        // whichever layer was set last on the main kit.
        m_MainPaintKit.IsEraseMode = true;
        m_MainPaintKit.CurrentPaintMask = new CocoMakeupMask(Texture2D.whiteTexture);
        m_MainPaintKit.CurrentBrush = m_RoundBrush;
        m_MainPaintKit.CurrentBrush.Size = new Vector2(32, 32);
    }
    #endregion

    #region concealer 
    public void InitConcealer()
    {
        m_MainPaintKit.IsEraseMode = true;
        // Erases on the concealer layer (306) with a 64-sized round brush.
        m_MainPaintKit.SetCurrentCanvasLayer(SpaCategory.Concealer.GetPaintLayer());
        m_MainPaintKit.CurrentBrush = m_RoundBrush;
        m_MainPaintKit.CurrentBrush.SetSize(64);
    }
    #endregion

    #region pouch 

    public void InitPouch()
    {
        m_MainPaintKit.IsEraseMode = true;
        // Erases on the pouch layer (305) with a 64x64 round brush.
        m_MainPaintKit.SetCurrentCanvasLayer(SpaCategory.Pouch.GetPaintLayer());
        m_MainPaintKit.CurrentBrush = m_RoundBrush;
        m_MainPaintKit.CurrentBrush.Size = new Vector2(64, 64);
    }
    #endregion

    /// <summary>
    /// Created in Init from the loaded brush texture and reused by every erase and cleaner setup.
    /// </summary>
    CocoMakeupBrush m_RoundBrush;
}
