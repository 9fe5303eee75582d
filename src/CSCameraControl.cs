/*
 * Moves and aims the camera at the main character. Init must run first: it finds the spine and
 * neck bones and sets the follow target, and Update does nothing while m_Neck is null. MoveIn
 * tweens the camera to one of the preset transforms, while Update keeps turning it toward the
 * follow target each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class CSCameraControl : GameView
{
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [SerializeField]
    Transform[] m_CameraTransform;

    Coroutine m_MoveCoroutine;

    GameObject m_Center;
    GameObject m_Bosom;
    GameObject m_Neck;

    [SerializeField]
    GameObject m_FollowObj;


    [SerializeField]
    float movescale = 0.3f;

    [SerializeField]
    Vector3 offset = new Vector3(0.08f, 0, 0);

    bool m_InMoveAction = false;

    string bosom_path = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2";
    string neck_path = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck";


    protected override void Start()
    {
		base.Start ();
    }

    public void Init()
    {
        m_Center = m_CharacterManager.MainCharacter.Bone.MainBone;
        m_Bosom = m_CharacterManager.MainCharacter.Bone.transform.FindChild(bosom_path).gameObject;
        m_Neck = m_CharacterManager.MainCharacter.Bone.transform.FindChild(neck_path).gameObject;
        m_FollowObj = m_Center;
    }

    void Update()
    {
        if(m_Neck == null)
        {
            return;
        }


        Vector3 originCamera = this.transform.position;
        Vector3 targetVector = (m_FollowObj.transform.position + offset - this.transform.position);
        Quaternion targetQuater = Quaternion.LookRotation(targetVector);
        // With t = 0.95 measured from the target toward the current rotation, each frame closes
        // only 5% of the remaining angle, which gives a frame-rate-dependent smooth follow.
        Quaternion resultQuater = Quaternion.Lerp(targetQuater, this.transform.rotation, 0.95f);
        this.transform.rotation = resultQuater;
    }

    public void MoveIn(int index)
    {
        // Stopping the old coroutine keeps its delayed m_InMoveAction reset from clearing the flag
        // during the new move.
        if(m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
            m_MoveCoroutine = null;
        }
        m_MoveCoroutine = StartCoroutine(MoveInAction(index));

        // Other indices leave the current follow target as it is.
        if(index == 2)
        {
            m_FollowObj = m_Neck;
        }
    }

    IEnumerator MoveInAction(int index)
    {
        if(index == 0)
        {
            movescale = 0.1f;
        }
        else
        {
            movescale = 0.05f;
        }
        float time = 0.8f;
        // Index 1 takes 1.2 s and the others 0.8 s; the wait below uses the same time, so
        // m_InMoveAction is true for the whole tween.
        if(index == 1)
        {
            time += 0.4f;
        }

        Transform m_CameraEnd = m_CameraTransform[index];

        // Cancelling first keeps an unfinished tween from the previous move from fighting the new
        // one, because stopping the coroutine does not stop LeanTween.
        LeanTween.cancel(this.gameObject);
        LeanTween.move(this.gameObject, m_CameraEnd.position, time).setEase(LeanTweenType.easeInOutSine);
        m_InMoveAction = true;
        yield return new WaitForSeconds(time);
        m_InMoveAction = false;
    }

}
