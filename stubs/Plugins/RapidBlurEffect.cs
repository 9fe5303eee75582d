// Stand-in for the RapidBlurEffect camera image effect: holds its settings; nothing is rendered here.
using UnityEngine;

public class RapidBlurEffect : MonoBehaviour
{
    public int DownSampleNum = 2;
    public int BlurSpreadSize = 3;
    public int BlurIterations = 3;
}
