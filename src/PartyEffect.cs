/*
 * Self-destroying effect object that lives LiftTime seconds. When flowCharacter is set, each
 * flowerObject follows a named bone on a character every frame, optionally flattened to y = 0 and
 * shifted by offSetPos.
 */
using UnityEngine;
using TabTale;

public class PartyEffect : MonoBehaviour
{
    [SerializeField]
    private float LiftTime;
    public bool flowCharacter;
    public bool flowY;

    public string[] flowerBoneName;
    [SerializeField]
    private Transform[] flowerBone;
    [SerializeField]
    private Transform[] flowerObject;
    private Transform _flower;
    [SerializeField]
    private Vector3 offSetPos;

    private void Start()
    {
        Destroy(this.gameObject, LiftTime);
    }
    /// <summary>
    /// Setting the character root looks up the bones by name, so flowerBoneName must be filled
    /// before this is assigned.
    /// </summary>
    public Transform Flower
    {
        set
        {
            _flower = value;
            InitFlowerBone();
        }
    }

    protected virtual void Update()
    {
        if (!flowCharacter)
            return;
        if (flowerBone == null || flowerBone.Length <= 0)
            return;

        int index = 0;
        // index counts only non-null bones, so the n-th found bone drives flowerObject[n].
        foreach (var item in flowerBone)
        {
            if (item == null)
                continue;

            Vector3 newPos = item.transform.position;
            if (!flowY)
                newPos.y = 0;
            newPos = newPos + offSetPos;
            flowerObject[index].position = newPos;
            ++index;
        }

    }

    protected virtual void InitFlowerBone()
    {
        flowerBone = new Transform[flowerBoneName.Length];
        int index = 0;
        foreach (var name in flowerBoneName)
        {
            // Stops at the first empty name, leaving the remaining bone slots null; Update skips
            // them.
            if (string.IsNullOrEmpty(name))
                return;
            flowerBone[index] = _flower.FindNode(name, true);
            ++index;
        }
    }
}
