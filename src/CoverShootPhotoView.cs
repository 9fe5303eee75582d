/*
 * One photo slot in the shoot scene. TakeShoot captures the screen into a texture, shows it as
 * this slot's sprite, writes it as a PNG to the temporary cache and keeps the path in SavePath. It
 * then animates the photo from the screen centre into the slot. The scene manager reads Photo and
 * SavePath to fill the result popup and to delete the files. OnDisable destroys the texture.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CoverShootPhotoView : TabTale.GameView
{
    [SerializeField] CoverPhotoID m_PhotoID;

    [Inject]
    public GameMainController m_MainControl { get; set; }
    [Inject]
    public CSCoverShowSingal m_CoverShowSingal { get; set; }

    [SerializeField]
    GameObject m_Selected;
    [SerializeField] Image m_Photo;
    Texture2D m_ShotTexture;
    string m_SavePath;

    public Image Photo
    {
        get
        {
            return m_Photo;
        }
    }

    public string SavePath
    {
        get
        {
            return m_SavePath;
        }

        set
        {
            m_SavePath = value;
        }
    }

    public CoverPhotoID PhotoID
    {
        get
        {
            return m_PhotoID;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// The capture runs synchronously and the coroutine finishes when the fly-in animation does,
    /// about 1.1 s later.
    /// </summary>
    public IEnumerator TakeShoot()
    {
        CaptureScreenshot();
        yield return StartCoroutine(DelayMove());
    }

    void CaptureScreenshot()
    {
        // The main camera is moved to X 0 only for the capture and then restored to its saved
        // position at the end.
        Vector3 cameraPos = Camera.main.transform.position;
        Camera.main.transform.position = new Vector3(0, Camera.main.transform.position.y, Camera.main.transform.position.z);

        // The true and false dispatches bracket the capture so that listeners can change what is
        // shown only while the frame is grabbed.
        m_CoverShowSingal.Dispatch(true);
        m_ShotTexture = CCLoad.GetScreenShotWithWidth(592, null, TextureFormat.RGB24);

        m_Photo.sprite = CCTool.TextureToSprite(m_ShotTexture);

        byte[] pngData = m_ShotTexture.EncodeToPNG();
        // The time-based name gives each shot a new file, and m_SavePath keeps only the latest
        // one.
        string path = string.Format("{0}/shot_{1}.png", Application.temporaryCachePath, CCTool.GetTime());
        System.IO.File.WriteAllBytes(path, pngData);
        m_SavePath = path;
        pngData = null;

        m_CoverShowSingal.Dispatch(false);

        Camera.main.transform.position = cameraPos;
    }

    /// <summary>
    /// With scale 0.22, the photo starts at the screen centre at 1.2 (3 × 0.4). It shrinks to 0.44
    /// over 0.3 s, then to 0.33 over 0.3 s, then moves to local zero at 0.22 over 0.5 s. Meanwhile
    /// it spins to 180° and then to 360° in two 0.25 s steps. Touch is off for the 1.1 s.
    /// </summary>
    IEnumerator DelayMove()
    {
        float scale = 0.22f;
        m_MainControl.SetTouchEnable(false);
        m_Photo.transform.position = GameMainController.UICamera.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2));
        m_Photo.transform.localScale = Vector3.one * 3 * 0.4f;
        m_Photo.gameObject.SetActive(true);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * 2 * scale, 0.3f);
        yield return new WaitForSeconds(0.3f);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * 1.5f * scale, 0.3f);
        yield return new WaitForSeconds(0.3f);
        LeanTween.moveLocal(m_Photo.gameObject, Vector3.zero, 0.5f);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * scale, 0.5f);
        LeanTween.rotateZ(m_Photo.gameObject, 180, 0.25f);
        yield return new WaitForSeconds(0.25f);
        LeanTween.rotateZ(m_Photo.gameObject, 360, 0.25f);
        yield return new WaitForSeconds(0.25f);
        GetComponentInChildren<ParticleSystem>().Play();
        m_MainControl.SetTouchEnable(true);
        SetSelectedEnable(true);
    }

    public void SetSelectedEnable(bool enable)
    {
        m_Selected.SetActive(enable);
    }

    /// <summary>
    /// The sprite is cleared before the texture is destroyed, so after this GetPhotoSprite returns
    /// null for this slot.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        m_Photo.sprite = null;
        if (m_ShotTexture != null)
        {
            Destroy(m_ShotTexture);
            m_ShotTexture = null;
        }
    }
}
