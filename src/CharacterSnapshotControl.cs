/*
 * Renders character and scene pictures and writes them as PNG files under
 * Application.persistentDataPath, at paths built by the static path helpers. Each camera shot
 * loads a prefab camera, places it and captures a texture through CCLoad. It then encodes and
 * writes the file, destroys the camera and texture, and forces an asset unload and garbage
 * collection. The transparent shots render the same view twice, once over black and once over
 * white, and recover each pixel's alpha from the difference. Cover shots first go to an indexed
 * temporary file, and SaveCoverShootScene later promotes one of them to the final cover path.
 */
using System;
using System.IO;
using UnityEngine;

public static class CharacterSnapshotControl
{
    private static string _PrefabName = "CharacterSnapshotPrefab";

    /// <summary>
    /// The result is persistentDataPath plus "/WeddingBook_" and the scene name, so each scene
    /// keeps one file that every new shot overwrites.
    /// </summary>
    public static string WeddingBookSnapPath(GameSceneID pScenedID, SnapShotPathModel pModel)
    {
        string tPath = string.Format("{0}{1}/WeddingBook_{2}.png", string.Empty, Application.persistentDataPath, pScenedID.GetSceneName());
        return tPath;
    }

    public static string WeddingBookCovershotTempPath(int pIndex, SnapShotPathModel pModel)
    {
        // {3:D3} zero-pads the index to three digits, so index 7 ends in "_007.png".
        string tPath = string.Format("{0}{1}/WeddingBook_{2}_{3:D3}.png", string.Empty, Application.persistentDataPath, GameSceneID.CoverShoot.GetSceneName(), pIndex);
        return tPath;
    }

    public static string SnapShotPath(SnapshotPath pPath)
    {
        if (pPath == SnapshotPath.NONE)
        {
            return string.Empty;
        }
        string tPath = string.Format("{0}{1}/SnapShot_{2}.png", string.Empty, Application.persistentDataPath, CCEnum.Get(pPath, 0));
        return tPath;
    }

    public static string PlayerDesignIconPath(int index, SnapShotPathModel pModel)
    {
        string tPath = string.Format("{0}{1}/playerdesign_{2}.png", string.Empty, Application.persistentDataPath, index);
        return tPath;
    }

    public static void ShotHead(CCCharacterBody pBody, string pPath)
    {
        Shot(pBody, pBody.m_ShotHeadPosition, pPath);
    }

    /// <summary>
    /// Captures a 300x300 rect from a camera placed at pCameraTrans, once over black and once over
    /// white, then turns the pair into one PNG with real transparency and a circular cut. The body
    /// is set active again after the two captures whether or not it was hidden.
    /// </summary>
    private static void Shot(CCCharacterBody pBody, Transform pCameraTrans, string pPath, bool pHideBody = false)
    {
        Texture2D tTexture_Black;
        Texture2D tTexture_White;

        GameObject tCameraObject = CCLoad.LoadGameObject(_PrefabName, pCameraTrans.position);
        tCameraObject.transform.rotation = pCameraTrans.rotation;
        Camera tCamera = tCameraObject.GetComponentInChildren<Camera>();

        if (pHideBody)
        {
            pBody.gameObject.SetActive(false);
        }

        tCamera.backgroundColor = Color.black;
        tTexture_Black = CCLoad.GetScreenShotWithRect(new Rect(0f, 0f, 300, 300), tCamera, TextureFormat.ARGB32);

        tCamera.backgroundColor = Color.white;
        tTexture_White = CCLoad.GetScreenShotWithRect(new Rect(0, 0, 300, 300), tCamera, TextureFormat.ARGB32);

        pBody.gameObject.SetActive(true);

        // Take a pixel with colour c and alpha a. The black render holds c·a and the white render
        // holds c·a + (1 − a), so the red difference between them gives alpha. Example: with c =
        // 0.8 and a = 0.5 the renders read 0.4 and 0.9, GetAlpha returns 1 + 0.4 − 0.9 = 0.5, and
        // GetColor restores 0.4 / 0.5 = 0.8.
        for (int i = 0; i < tTexture_White.width; i++)
        {
            for (int j = 0; j < tTexture_White.height; j++)
            {
                Color tWhich = tTexture_Black.GetPixel(i, j);
                Color tColorWhite = tTexture_White.GetPixel(i, j);
                if (tWhich != Color.clear)
                {
                    tTexture_White.SetPixel(i, j, GetColor(tWhich, tColorWhite));
                }
            }
        }
        for (int i = 0; i < tTexture_White.width; i++)
        {
            for (int j = 0; j < tTexture_White.height; j++)
            {
                // 22500 is 150 squared, so on a 300-wide capture every pixel more than 150 pixels
                // from the centre (150, 150) becomes fully transparent, which leaves a round
                // image. Only alpha changes here; the colour stays as it was.
                if ((new Vector2(tTexture_White.width * 0.5f, tTexture_White.height * 0.5f) - new Vector2(i, j)).sqrMagnitude > 22500f)
                {
                    Color tColor = tTexture_White.GetPixel(i, j);
                    tColor.a = 0;
                    tTexture_White.SetPixel(i, j, tColor);
                }
            }
        }

        byte[] headBytes = tTexture_White.EncodeToPNG();
        System.IO.File.WriteAllBytes(pPath, headBytes);
        UnityEngine.Object.Destroy(tCamera.gameObject);
        UnityEngine.Object.Destroy(tTexture_Black);
        UnityEngine.Object.Destroy(tTexture_White);
        tTexture_Black = null;
        tTexture_White = null;
        headBytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Only the red channel decides alpha. All three colour channels of the black render are then
    /// divided by that alpha to undo the blend with black.
    /// </summary>
    private static Color GetColor(Color pColorWhenBlack, Color pColorWhenWhite)
    {
        float alpha = GetAlpha(pColorWhenBlack.r, pColorWhenWhite.r);
        Color tColor = new Color(pColorWhenBlack.r / alpha, pColorWhenBlack.g / alpha, pColorWhenBlack.b / alpha, alpha);
        return tColor;
    }

    private static float GetAlpha(float pColorWhenZero, float pColorWhenOne)
    {
        return 1 + pColorWhenZero - pColorWhenOne;
    }

    public static void ShotGroomDressScene()
    {
        Vector3 pPosition = new Vector3(0.45f, 1.35f, 0.2f);
        Vector3 pAngle = new Vector3(12, -180, 0f);
        string pPath = WeddingBookSnapPath(GameSceneID.Dress_Boy, SnapShotPathModel.Write);

        // int.MaxValue as a culling mask sets bits 0 to 30, so every layer except 31 is drawn.
        Camera tCamera = ShotCamera(pPosition, pAngle, int.MaxValue);
        ShotByRatio(tCamera, pPath, 1f);
    }

    public static void ShotBrideDressScene()
    {

        Vector3 pPosition = new Vector3(0.4f, 1.28f, -0.035f);
        Vector3 pAngle = new Vector3(12, -180, 0f);
        string pPath = WeddingBookSnapPath(GameSceneID.Dress_Girl, SnapShotPathModel.Write);

        Camera tCamera = ShotCamera(pPosition, pAngle, int.MaxValue);
        ShotByRatio(tCamera, pPath, 1f);
    }

    public static void ShotCoverShotScene(int pIndex)
    {
        Vector3 pPosition = new Vector3(-0.1f, 1.5f, 2.8f);
        Vector3 pAngle = new Vector3(12, -180, 0f);
        string pPath = WeddingBookCovershotTempPath(pIndex, SnapShotPathModel.Write);

        Camera tCamera = ShotCamera(pPosition, pAngle, int.MaxValue);
        ShotByRatio(tCamera, pPath, 130f / 180f);
    }

    /// <summary>
    /// Promotes the temporary cover shot with this index to the single cover-shoot path, and does
    /// nothing if the temp file is missing. The old result is deleted first because File.Move
    /// throws when the destination exists. The move consumes the temp file.
    /// </summary>
    public static void SaveCoverShootScene(int pIndex)
    {
        var tTempPath = WeddingBookCovershotTempPath(pIndex, SnapShotPathModel.Read);
        var tResultPath = WeddingBookSnapPath(GameSceneID.CoverShoot, SnapShotPathModel.Read);

        if (!File.Exists(tTempPath))
        {
            return;
        }

        if (File.Exists(tResultPath))
        {
            File.Delete(tResultPath);
        }

        File.Move(tTempPath, tResultPath);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public static void ShotSpaScene()
    {
        string pPath = WeddingBookSnapPath(GameSceneID.Spa, SnapShotPathModel.Write);

        float tScreenWidth = Screen.width;
        float tScreenHeight = Screen.height;

        // W·tRatio works out to W/2 − 85·H/768, so the crop is centred left of the screen middle
        // by 85 pixels of a 768-tall reference and is tursor wide. Example at 1920x1080: the
        // centre is 960 − 119.5 = 840.5, the width is 1080·130/180 = 780, the left edge is 450.5,
        // and the height is the full screen.
        float tRatio = (1f - 170f * Screen.height / (768f * Screen.width)) / 2;
        float tursor = tScreenHeight * 130f / 180;
        float widthRatio = tursor / tScreenWidth;

        var tTexture = CCLoad.GetScreenShotWithRectaa(new Rect(tScreenWidth * tRatio - tScreenWidth * widthRatio / 2f, 0f, tursor, tScreenHeight), Camera.main);
        byte[] bytes = tTexture.EncodeToPNG();
        System.IO.File.WriteAllBytes(pPath, bytes);
        bytes = null;
        UnityEngine.Object.Destroy(tTexture);
        tTexture = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public static void ShotMakeupScene()
    {
        string pPath = WeddingBookSnapPath(GameSceneID.MakeUp, SnapShotPathModel.Write);

        float tScreenWidth = Screen.width;
        float tScreenHeight = Screen.height;

        // This is the spa crop with twice the offset, centred at W/2 − 170·H/768. At 1920x1080
        // that is 960 − 239 = 721, with the same 780-pixel width.
        float tRatio = (1f - 340f * Screen.height / (768f * Screen.width)) / 2;
        float tursor = tScreenHeight * 130f / 180;
        float widthRatio = tursor / tScreenWidth;

        var tTexture = CCLoad.GetScreenShotWithRectaa(new Rect(tScreenWidth * tRatio - tScreenWidth * widthRatio / 2f, 0f, tursor, tScreenHeight), Camera.main);
        byte[] bytes = tTexture.EncodeToPNG();
        System.IO.File.WriteAllBytes(pPath, bytes);
        UnityEngine.Object.Destroy(tTexture);
        tTexture = null;
        bytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public static void ShotHairSalonScene()
    {
        string pPath = WeddingBookSnapPath(GameSceneID.HairSalon, SnapShotPathModel.Write);
        // CopyFrom takes the main camera's settings and transform, so it replaces the zero pose
        // given here and the shot matches what Camera.main sees.
        Camera tCamera = ShotCamera(Vector3.zero, Vector3.zero);
        tCamera.CopyFrom(Camera.main);
        ShotByRatio(tCamera, pPath, 130f / 180f);
    }

    public static void ShotGownDesignDress(string pPath)
    {
        Vector3 pPosition = new Vector3(0.96f, 1f, 0.25f);
        Vector3 pAngle = new Vector3(14.2f, 180f, 0f);
        // 1024 is used as a culling mask with only bit 10 set, so only objects on layer 10 are
        // rendered, at a width of 512 pixels.
        Shot(pPosition, pAngle, pPath, 512, 1024);
    }

    /// <param name="pRatio">width / height</param>
    private static void ShotByRatio(Camera pCamera, string pPath, float pRatio)
    {
        // The height is half the screen height and the width follows the ratio. A 1080-pixel-tall
        // screen with ratio 130/180 gives a 390x540 RGB24 capture, which has no alpha.
        float tWidth = Screen.width / 2f;
        float tHeight = Screen.height / 2f;
        var tTexture = CCLoad.GetScreenShotWithRect(new Rect(0f, 0f, tHeight * pRatio, tHeight), pCamera, TextureFormat.RGB24);
        byte[] bytes = tTexture.EncodeToPNG();
        System.IO.File.WriteAllBytes(pPath, bytes);
        UnityEngine.Object.Destroy(pCamera.gameObject);
        UnityEngine.Object.Destroy(tTexture);
        tTexture = null;
        bytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    private static Camera ShotCamera(Vector3 pPosition, Vector3 pAngle, int pMask = int.MaxValue)
    {
        GameObject tCameraObject = CCLoad.LoadGameObject(_PrefabName, Vector3.zero);
        tCameraObject.transform.position = pPosition;
        tCameraObject.transform.eulerAngles = pAngle;
        Camera tCamera = tCameraObject.GetComponentInChildren<Camera>();
        tCamera.cullingMask = pMask;
        return tCamera;
    }

    /// <summary>
    /// Uses the same black/white alpha recovery as the head shot, but with a width and culling mask
    /// given by the caller, no circular cut and no body to hide. The whole loaded prefab object is
    /// destroyed afterwards.
    /// </summary>
    public static void Shot(Vector3 pCameraPos, Vector3 pCameraAngle, string pPath, int pWidth, int pLayer)
    {
        GameObject tCameraObject = CCLoad.LoadGameObject(_PrefabName, Vector3.zero);
        tCameraObject.transform.position = pCameraPos;
        tCameraObject.transform.eulerAngles = pCameraAngle;
        Camera tCamera = tCameraObject.GetComponentInChildren<Camera>();

        tCamera.cullingMask = pLayer;
        tCamera.backgroundColor = Color.black;
        Texture2D tTexture_Black = CCLoad.GetScreenShotWithWidth(pWidth, tCamera, TextureFormat.ARGB32);
        tCamera.backgroundColor = Color.white;
        Texture2D tTexture_White = CCLoad.GetScreenShotWithWidth(pWidth, tCamera, TextureFormat.ARGB32);

        for (int i = 0; i < tTexture_White.width; i++)
        {
            for (int j = 0; j < tTexture_White.height; j++)
            {
                Color tWhich = tTexture_Black.GetPixel(i, j);
                Color tColorWhite = tTexture_White.GetPixel(i, j);
                if (tWhich != Color.clear)
                {
                    tTexture_White.SetPixel(i, j, GetColor(tWhich, tColorWhite));
                }
            }
        }

        byte[] tBytes = tTexture_White.EncodeToPNG();
        File.WriteAllBytes(pPath, tBytes);
        UnityEngine.Object.Destroy(tCameraObject);
        UnityEngine.Object.Destroy(tTexture_Black);
        tTexture_Black = null;
        UnityEngine.Object.Destroy(tTexture_White);
        tTexture_White = null;
        tBytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
