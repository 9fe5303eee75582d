/*
 * A single tappable bug in the find-bug panel. While alive it flips between sp1 and sp2 every 0.1
 * seconds and moves in a pattern chosen by index 1 to 4. Tapping it shows the death sprite,
 * cancels its movement, shrinks it to zero and plays the sound for its index. When the shrink
 * ends, it hides itself and increments the shared hitBugs count, and reaching four calls
 * bugPanel.doneExit. OnEnable resets the scale and sprite, and OnDisable resets isDead and cancels
 * tweens, so re-enabling the bug restarts it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

public class HairSalonBug1View : GameView
{
    public Image bug;
    public RectTransform bugRect;
    public Sprite sp1, sp2,sp3, dieSp;

    public int index;
    public HairSalonFindBugView bugPanel;
    public ParticleSystem ps;
    private float countTime = 0;
    private bool isDead;
    private float hzTime = 0.1f;

    private int spIndex = 1;
    private void Update()
    {
        if (isDead)
        {
            return;
        }

        if (countTime >= hzTime)
        {
            // Subtracting the interval keeps the remainder, so a countTime of 0.13 becomes 0.03
            // rather than 0.
            countTime -= hzTime;
            if (spIndex == 1)
            {
                bug.sprite = sp2;
                spIndex = 2;
            }
            else
            {
                bug.sprite = sp1;
                spIndex = 1;
            }
        }
        countTime += Time.deltaTime;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        bugRect.localScale = Vector3.one;
        bug.sprite = sp1;
        switch (index)
        {
            case 1:
                // Snaps to x -220 with zero duration, then ping-pongs to 220 over 1.5 seconds
                // after a 0.2-second delay.
                LeanTween.moveLocalX(this.bug.gameObject, -220, 0);
                LeanTween.moveLocalX(this.bug.gameObject, 220, 1.5f).setDelay(0.2f).setLoopPingPong();
                break;
            case 2:
                // The starting anchored position is used as the distance origin for every
                // randomRun leg.
                bug2Pos = this.bugRect.anchoredPosition;
                randomRun();
                break;
            case 3:
                bug3Move(-100);
                break;
            case 4:
                // Snaps to y 180, then ping-pongs to -110 over 2 seconds after a 0.3-second delay.
                LeanTween.moveLocalY(this.bug.gameObject, 180, 0);
                LeanTween.moveLocalY(this.bug.gameObject, -110, 2).setDelay(0.3f).setLoopPingPong();
                break;
            default:
                break;
        }
    }

    private void bug3Move(object obj)
    {
        int num = (int)obj;
        // Alternates the target between -100 and 0: the completion parameter is the opposite of
        // num, giving -100, 0, -100 and so on, with a random pause before each leg.
        LeanTween.moveLocalX(this.bug.gameObject, num, 1.5f).setDelay(UnityEngine.Random.Range(0.1f, 0.6f)).setOnComplete(bug3Move).setOnCompleteParam(num == 0 ? -100 : 0);
    }

    private Vector2 bug2Pos;

    private void randomRun()
    {
        Vector3 v3 = getRandomPos();
        float temp = Mathf.Sqrt((v3.x - bug2Pos.x) * (v3.x - bug2Pos.x) + (v3.y - bug2Pos.y) * (v3.y - bug2Pos.y));
        // The duration equals distance divided by 225, measured from the starting position rather
        // than the current one. For example, a distance of 225 takes 2 seconds.
        float time = temp / 450 * 2;
        LeanTween.moveLocal(this.bug.gameObject, v3, time).setDelay(UnityEngine.Random.Range(0.1f, 0.6f)).setOnComplete(randomRun);
    }

    private Vector3 getRandomPos()
    {
        Vector3 v3 = new Vector2();
        // The integer overload of Random.Range excludes its maximum, so x falls in -150 to 149 and
        // y in -130 to 129.
        v3.x = UnityEngine.Random.Range(-150, 150);
        v3.y = UnityEngine.Random.Range(-130, 130);
        v3.z = -0.8f;

        return v3;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing isDead here lets a bug hidden by dieEnd come back alive the next time it is
        // enabled.
        isDead = false;
        LeanTween.cancel(this.bug.gameObject);
    }

    public void onClickHandler()
    {
        if (isDead)
        {
            return;
        }

        CCSound.Play(GameAudioType.Button_Normal);

        bug.sprite = dieSp;
        isDead = true;

        LeanTween.cancel(this.bug.gameObject);
        // The bug object's movement is cancelled, while the scale tween runs on bugRect.
        LeanTween.scale(bugRect, Vector3.zero, 0.6f).setEase(LeanTweenType.easeInBack).setOnComplete(dieEnd);

        switch (index)
        {
            case 1:
                CCSound.Play(GameAudioType.HairSalon_findBug1);
                break;
            case 2:
                CCSound.Play(GameAudioType.HairSalon_findBug2);
                break;
            case 3:
                CCSound.Play(GameAudioType.HairSalon_findBug3);
                break;
            case 4:
                CCSound.Play(GameAudioType.HairSalon_findBug4);
                break;
            default:
                break;
        }

        if (ps != null)
        {
            ps.gameObject.SetActive(true);
        }
    }

    private void dieEnd()
    {
        LeanTween.cancel(this.bug.gameObject);
        if (ps != null)
        {
            ps.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
        // hitBugs lives on the shared singleton and is counted across all bug views.
        HairSalonData.Instance.hitBugs++;

        if (HairSalonData.Instance.hitBugs >= 4)
        {
            bugPanel.doneExit();
        }
    }
}
