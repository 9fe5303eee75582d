// Stand-in for the FingerGestures plugin's manager component; the game only switches it on and off.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
}
