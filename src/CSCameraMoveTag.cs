using UnityEngine;

/// <summary>
/// Empty marker component; it holds no state or behaviour.
/// </summary>
public class CSCameraMoveTag : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
