/*
 * A component with empty Start and Update, so attaching it changes nothing at runtime.
 */
using UnityEngine;

public class GameDragAnimationData : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
