/*
 * Makes one drop image fall repeatedly: it stays transparent for hzTime seconds, then appears at
 * its anchor origin and tweens toward (0, -300) over 0.3 s. It then hides and restarts its timer,
 * so one cycle lasts about hzTime + 0.3 s. Disabling the object cancels its tweens and destroys
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class HairSalonDropWaterControl : MonoBehaviour
{
    public Image img;
    public RectTransform imgRect;
    public float hzTime;
    private float hasTime;
    private bool running;

    void Awake()
    {
        Color fcolor = Color.white;
        fcolor.a = 0;
        img.color = fcolor;
    }

    void Update()
    {
        if (!running) {
            hasTime += Time.deltaTime;

            if (hasTime >= hzTime) {
                beginRun();
            }
        }
    }

    void OnDisable()
    {
        LeanTween.cancel(gameObject);
        DestroyObject(this.gameObject);
    }

    public void beginRun()
    {

        imgRect.anchoredPosition = Vector2.zero;
        img.color = Color.white;
        LeanTween.move(imgRect, new Vector3(0f,-300f,0f), 0.3f).setOnComplete(runEnd);
        running = true;
    }

    void runEnd()
    {
        Color fcolor = Color.white;
        fcolor.a = 0;
        img.color = fcolor;

        running = false;
        hasTime = 0;
    }
}
