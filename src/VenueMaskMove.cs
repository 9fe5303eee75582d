/*
 * Slides this mask and a separate effect object from their start to their end positions over
 * moveTotalTime seconds, then deactivates itself. During the move, the mask and every renderer
 * under target have their render queue raised by 900, and the queue is lowered by the same amount
 * before the object is hidden.
 */
using UnityEngine;

public class VenueMaskMove : MonoBehaviour 
{
    public Vector3 startPos;
    public Vector3 endPos;
    
    public Vector3 effectStartPos;
    public Vector3 effectEndPos;
    
    public bool autoFromStartPos = true;

    private float m_MoveTime;
    private bool m_IsMoving;

    public float moveTotalTime = 1;

    public GameObject target;
    public GameObject effect;
    
    Renderer m_MaskRenderer;
    Renderer[]  m_TargetRenderers;

    private void Start()
    {
        m_MaskRenderer = GetComponent<Renderer>();
        m_TargetRenderers = target.GetComponentsInChildren<Renderer>(true);

        ChangeRenderQueue(900);
        m_MoveTime = 0.0f;
        m_IsMoving = true;

        if(autoFromStartPos)
            transform.localPosition = startPos;
    }

    private void Update()
    {
        if (m_IsMoving )
        {
            m_MoveTime += Time.deltaTime;
            // Lerp clamps t to 1, so overshooting on the last frame still lands exactly on endPos;
            // with moveTotalTime 1 and 0.5 s elapsed, the mask sits halfway.
            transform.localPosition = Vector3.Lerp(startPos, endPos, m_MoveTime / moveTotalTime);

            effect.transform.localPosition = Vector3.Lerp(effectStartPos, effectEndPos, m_MoveTime / moveTotalTime);

            if (m_MoveTime >= moveTotalTime)
            {
                ChangeRenderQueue(-900);
                m_IsMoving = false;
                gameObject.SetActive(false);
            }
        }
    }

    void ChangeRenderQueue(int value )
    {
        // 多个渲染队列不同时渲染会导致 显示顺序出错
        
        m_MaskRenderer.material.renderQueue += value;
        for (int i = 0; i < m_TargetRenderers.Length; i++)
        {
            m_TargetRenderers[i].material.renderQueue += value;
        }
    }
}
