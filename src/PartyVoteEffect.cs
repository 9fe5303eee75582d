/*
 * Short popup for a vote tap. The create methods place a good prefab (randomly one of two) or a
 * bad prefab at the item's world position under the item's parent. Start then moves it by offset_y
 * and destroys it.
 */
using UnityEngine;

public class PartyVoteEffect : MonoBehaviour
{
    public static PartyVoteEffect CreateGood(Transform root)
    {
        string path = CCRandom.Bool ? "vote/PartyVoteItem_cool" : "vote/PartyVoteItem_wow";
        var obj = CCLoad.Load<PartyVoteEffect>(path, root.parent);
        obj.transform.position = root.position;
        return obj;
    }

    public static PartyVoteEffect CreateBad(Transform root)
    {
        string path = "vote/PartyVoteItem_bad";
        var obj = CCLoad.Load<PartyVoteEffect>(path, root.parent);
        obj.transform.position = root.position;
        return obj;
    }

    [SerializeField]
    private float offset_y;

    private void Start()
    {
        float y = transform.localPosition.y + offset_y;
        // Rising popups ease out over 0.5 s; zero or negative offsets move over 0.4 s with the
        // default ease.
        if (offset_y > 0)
        {
            LeanTween.moveLocalY(gameObject, y, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => { Destroy(gameObject); });
        }
        else
        {
            LeanTween.moveLocalY(gameObject, y, 0.4f).setOnComplete(() => { Destroy(gameObject); });
        }
    }
}
