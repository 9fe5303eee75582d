/*
 * Lazily created singleton holding the hair salon's shared state: step lists, the bug kill count,
 * the hair color, scene objects, the drag flag and a win increase. It also maps color indexes 1 to
 * 21 to preset colors and applies a color to a hair's procedural material.
 */
using UnityEngine;
using System.Collections.Generic;

public class HairSalonData
{
	private static HairSalonData _this;
    public static HairSalonData Instance
    {
        get
        {
            // Created on first access. Nothing in this class resets the instance, so its values
            // carry over between uses.
            if (_this == null)
            {
                _this = new HairSalonData();
            }
            return _this;
        }
    }

    public CCDressItemData hairData;
    /// <summary>
    /// Shared static value; clearWinIncrease resets only the instance field to 0.
    /// </summary>
    public static float baseWinIncrease = 0.05f; 
	public int hitBugs = 0;
	public Color currentHairColor;
    public List<HairSalonStepType> finishStepList = new List<HairSalonStepType>();
    /// <summary>
    /// HairSalonAllItemView fills this list without duplicates when a completion signal arrives.
    /// </summary>
    public List<HairSalonStepType> completeStepList = new List<HairSalonStepType>();
    public List<string> curlyAnimList;
    public List<string> cutHairList;

    private float _winIncrease = 0;
    public float winIncrease
    {
        get
        {
            return _winIncrease;
        }
        set
        {
            _winIncrease = value;
        }
    }

    public void clearWinIncrease()
    {
        _winIncrease = 0;
    }

    /// <summary>
    /// The index is 1-based: 1 maps to the first entry and 21 to the last. Index 0 or 22 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Color GetChangeColorByIndex(int index)
    {
        string[] codes = new string[] { "FFFFFFff",//1
                                        "222032ff",
                                        "FFC46Cff",
                                        "FDC718ff",
                                        "FF930Bff",//5
                                        "AE5600ff",
                                        "EE4F2Bff",
                                        "723224ff",
                                        "90583Aff",
                                        "C6474Aff",//10
                                        "C32715ff",
                                        "F03434ff",
                                        "F03486ff",
                                        "F74EF9ff",
                                        "9912E1ff",//15
                                        "672DE2ff",
                                        "2972EAff",
                                        "26BEF0ff",
                                        "36EEC8ff",
                                        "45D746ff",//20
                                        "9FD745ff" };
        var color = Color.white;
        // Each code is RRGGBBAA hex, and the "#" prefix is added before parsing.
        ColorUtility.TryParseHtmlString("#" + codes[index - 1], out color);
        return color;
    }

    public int GetHairTypeItemCounts(HairSalonStepType type)
    {
        switch (type)
        {
            case HairSalonStepType.HairFront:
                // HairFront, HairBack and HeadDress each have 8 items; every other type returns 0.
                return 8;
            case HairSalonStepType.HairBack:
                return 8;
            case HairSalonStepType.HeadDress:
                return 8;
            default:
                return 0;
        }
    }

    public void ChangeHairColor(GameObject pObj, UnityEngine.Color pColor)
    {
        // Uses the first SkinnedMeshRenderer under pObj. Reading .material gives that renderer its
        // own material instance.
        Material mat = pObj.GetComponentInChildren<SkinnedMeshRenderer>().material; 
        var geffs = mat as ProceduralMaterial;
        geffs.SetProceduralColor("Output_Color", pColor);
        // RebuildTextures regenerates the procedural textures so the new Output_Color value shows.
        geffs.RebuildTextures();
    }

    public static Color GetRandomHairColor()
    {
        // The integer overload of Random.Range excludes 22, so indexes 1 to 21 match all 21 codes.
        var index = Random.Range(1, 22);
        return HairSalonData.Instance.GetChangeColorByIndex(index);
    }

    public GameObject fakeHair;
    public ParticleSystem hairParticle;
    public GameObject oil;
    /// <summary>
    /// HairSalonAllItemView.SetDrag sets this to true.
    /// </summary>
    public bool canDrag = false;
}
