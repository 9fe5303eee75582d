/*
 * Fades out parts of the dye water: keys 1 to 10 each map to a list of skinned mesh renderers.
 * hideByIndex tweens that list to transparent white over 1 s. When the first renderer's tween
 * completes, the material colours are set to that value directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TabTale;

public class HairSalonDyeWaterHideControl : MonoBehaviour
{
    public SkinnedMeshRenderer s16;
    public SkinnedMeshRenderer s17;
    public SkinnedMeshRenderer s18;
    public SkinnedMeshRenderer s19;
    public SkinnedMeshRenderer s20;
    public SkinnedMeshRenderer s21;
    public SkinnedMeshRenderer s22;
    public SkinnedMeshRenderer s23;
    public SkinnedMeshRenderer s24;
    public SkinnedMeshRenderer s25;

    /// <summary>
    /// Awake puts one renderer under each key, from 1 → s16 up to 10 → s25. Keys outside 1 to 10
    /// throw KeyNotFoundException from the dictionary indexer.
    /// </summary>
    Dictionary<int, List<SkinnedMeshRenderer>> dic = new Dictionary<int, List<SkinnedMeshRenderer>>();

    void Awake()
    {
        dic.Add(1, new List<SkinnedMeshRenderer>{s16});
        dic.Add(2, new List<SkinnedMeshRenderer>{s17});
        dic.Add(3, new List<SkinnedMeshRenderer>{s18});
        dic.Add(4, new List<SkinnedMeshRenderer>{s19});
        dic.Add(5, new List<SkinnedMeshRenderer>{s20});

        dic.Add(6, new List<SkinnedMeshRenderer>{s21});
        dic.Add(7, new List<SkinnedMeshRenderer>{s22});
        dic.Add(8, new List<SkinnedMeshRenderer>{s23});
        dic.Add(9, new List<SkinnedMeshRenderer>{s24});
        dic.Add(10, new List<SkinnedMeshRenderer>{s25});
    }

    public void hideByIndex(int index)
    {
        List<SkinnedMeshRenderer> list = dic[index];
        SkinnedMeshRenderer s = list[0];

        Color col = Color.white;
        Color endCol = Color.white;
        endCol.a = 0;

        for (int i = 0;i<list.Count;i++) {
            if (i == 0) {
                // Only the first renderer's tween carries the callback, with the index as its
                // parameter, so clearWaterComplete runs once per call.
                LeanTween.color(s.gameObject, endCol, 1f).
                setOnComplete(clearWaterComplete).setOnCompleteParam(index);
            } else {
                LeanTween.color(list[i].gameObject, endCol, 1f);
            }
        }
    }

    void clearWaterComplete(object obj)
    {
        // The index arrives as the object passed to setOnCompleteParam and is unboxed back into
        // the dictionary key.
        int aa = (int)obj;
        Color endCol = Color.white;
        endCol.a = 0;
        List<SkinnedMeshRenderer> list = dic[aa];
        for (int i = 0;i<list.Count;i++) {
            list[i].material.color = endCol;
        }
    }

    void OnDestroy()
    {
        if (dic != null) {
            dic.Clear();
            dic = null;
        }
    }
}
