using UnityEngine;

/// <summary>
/// A move on its way into a slot of the dance list: the move tile it flies from, the slot it flies
/// to, and what the slot receives when it lands (slot index, move image, animation index, and
/// whether it is an advanced move).
/// </summary>
public class DesignDanceEffectData
{
    public Transform fromTrans { get; set; }
    public Transform toTrans { get; set; }
    public int targetIndex { get; set; }
    public Texture2D targetImage { get; set; }
    public int targetAnimIndex { get; set; }
    public bool isAdvanced { get; set; }

    public DesignDanceEffectData(Transform pFrom, Transform pTo, int pTargetIndex, Texture2D pImage, int pAnimIndex, bool pIsAdvanced)
    {
        fromTrans = pFrom;
        toTrans = pTo;
        targetIndex = pTargetIndex;
        targetImage = pImage;
        targetAnimIndex = pAnimIndex;
        isAdvanced = pIsAdvanced;
    }
}
