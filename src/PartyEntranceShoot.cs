/*
 * Photo popup: on start it pauses the game, captures a screenshot from the screen's left edge,
 * saves it, shows it as a sprite and dispatches the save-image signal. The game resumes when the
 * popup's PlayEnd runs.
 */
using UnityEngine;
using TabTale;
using UnityEngine.UI;

public class PartyEntranceShoot : CCPopupView
{
    [SerializeField]
    private Image m_Picture;

    [Inject]
    public SaveImageSignal m_SavePhotoSingal { get; set; }

    protected override void Start()
    {
        base.Start();

        Shoot();
    }

    private void Shoot()
    {
        m_MainCtrl.PauseGame();

        // The width is 4:3 of the screen height; a 1080-pixel-high screen gives a 1440-pixel-wide
        // capture.
        Texture2D tmpTexture2D = CCLoad.GetScreenShotWithRect(new Rect(0, 0, Screen.height * 700f / 525f, Screen.height), null, TextureFormat.RGB24);
        string _photoFilePath = CCLoad.SaveTexture("PartyEntrance_Photo", tmpTexture2D);

        m_Picture.sprite = CCTool.TextureToSprite(tmpTexture2D);

        m_SavePhotoSingal.Dispatch(_photoFilePath, (bool isok) => { });
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();

        m_MainCtrl.ResumeGame();
    }
}
