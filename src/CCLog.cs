using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Messages for the player: logged, and shown on the UI canvas for a while when the "pop_msg"
/// prefab (a panel with a Text) is there.
/// </summary>
public static class CCLog
{
    private const string PopMsgPrefab = "pop_msg";

    public static void ShowPopMsg(string msg, float time)
    {
        Debug.Log(msg);

        if (GameMainController.Instance == null)
        {
            return;
        }
        GameObject canvas = GameMainController.Canvas_UI;
        if (canvas == null)
        {
            return;
        }
        GameObject pop = CCLoad.LoadGameObject(PopMsgPrefab, canvas.transform, true);
        if (pop == null)
        {
            return;
        }
        Text text = pop.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = msg;
        }
        Object.Destroy(pop, time);
    }
}
