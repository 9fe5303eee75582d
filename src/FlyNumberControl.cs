/*
 * Spawns a floating text from the "FlyNumber" resource under a parent, at a random offset of up to
 * 5 units on each axis. The text rises 60 units in 0.6 seconds, fades out and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class FlyNumberControl : GameView
{
    [SerializeField]
    private Text m_text;

    public static void Create(string pText, Transform pParent, bool pIsAdd = true)
    {
        FlyNumberControl tNumber = CCLoad.LoadResource<FlyNumberControl>("FlyNumber", pParent, true);
        tNumber.transform.localPosition = new Vector2(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-5f, 5f));
        tNumber.Init(pText, pIsAdd);
    }

    public void Init(string pText, bool pIsAdd)
    {
        m_text.text = pText;
        if (pIsAdd)
        {
            // Only added values get this yellow; any other text keeps the prefab's colour.
            m_text.color = CCTool.Color255To1(246, 244, 99, 255);
        }
        StartCoroutine(Play());
    }

    private IEnumerator Play()
    {
        float tTime = 0.6f;
        CCAction.MoveLocalY(gameObject, transform.localPosition.y + 60, tTime, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);
        Color color = CCTool.Color255To1(246, 244, 99, 255);
        color.a = 0;
        // The fade starts 0.3 seconds in and lasts 0.3 seconds. Its target is the yellow with zero
        // alpha, whatever the start colour. The object is removed at 0.9 seconds.
        LeanTween.textColor(gameObject.GetComponent<RectTransform>(), color, tTime - 0.3f);
        yield return new WaitForSeconds(tTime);
        UnityEngine.Object.Destroy(gameObject);
    }
}
