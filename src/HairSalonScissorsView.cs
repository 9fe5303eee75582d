/*
 * Drives a scissors tool dragged over the head to cut four hair regions. While dragging, a 3D
 * scissors model follows the pointer projected onto the plane z -0.23, swapping with the flat UI
 * image depending on a collider hit test. Entering a region records it in the shared cutHairList,
 * fades its tip and restarts the cutting animation; after the animation of the cut that brings the
 * list to four entries, the step is reported finished and dragging stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HairSalonScissorsView : HairSalonBaseItem
{
	[Inject] public CCCharacterManager m_CharacterManager { get; set; }
	[Inject] public HairSalonStepFinish stepFinishSignal { get; set; }
	[Inject] public HairSalonToNextStepSignal toNextStepSignal { get; set; }
	[Inject] public HairSalonPlayCompletePSSignal completePsSignal { get; set; }
	[Inject] public HairSalonPutdownHairSignal putDownHairSignal { get; set; }
	public Transform itemObjParent;
	public Collider m_Collider;
	public Camera m_UICamera;
	[SerializeField] private GameObject tip;
	[SerializeField] private Image[] tips;

	private GameObject itemObj;
	private Animation scissorsAnim;
	private Coroutine scissorsAnimCoroutine;

	public string m_3DItemName = string.Empty;
	[SerializeField] private Vector3 m_Offset = Vector3.zero;
	[SerializeField] private Vector3 m_UIOffset = Vector3.zero;

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		if(!enableDrag)
		{
			return;
		}
		base.OnCCDragStart(eventData);
		Load3DItem();
		tip.SetActive(true);
		switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, false);
	}

	protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(!enableDrag)
		{
			return;
		}
		base.OnCCDragMove(eventData);
		// When the collider hit test passes, the flat image is shown and shifted by m_UIOffset and
		// the 3D model hidden; otherwise the image turns transparent and the model appears.
		if (IsOutFrame())
		{
			baseImg.color = Color.white;
			transform.position  += m_UIOffset;
			itemObj.SetActive(false);
		}
		else
		{
			Color col = Color.white;
			col.a = 0;
			baseImg.color = col;
			if (itemObj != null)
				itemObj.SetActive(true);
		}
		MoveTransform(eventData);
	}
	
	protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);
		baseImg.color = Color.white;
		if (itemObj != null)
			itemObj.SetActive(false);
		tip.SetActive(false);
		if (itemObj != null)
			CCSound.Stop(itemObj);
		// Ending the drag hides the model, the tip and its sound and switches the character back
		// to standby.
		switchAnimation.Dispatch(GameData.Instance.CA_Salon_Standby, true);
	}

	private void Load3DItem()
	{
		// The model is loaded once and kept hidden; later drags reuse it and the move handler
		// shows it.
		if (itemObj == null)
		{
			itemObj = CCLoad.LoadGameObject(m_3DItemName, itemObjParent);
			scissorsAnim = itemObj.GetComponent<Animation>();
			itemObj.SetActive(false);
		}
		else
		{
			itemObj.SetActive(false);
		}
	}

	private bool IsOutFrame()
	{
		return CCCollider.GetHitEnable(m_Collider, Input.mousePosition, m_UICamera);
	}

	private void MoveTransform(PointerEventData eventData)
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Ray parameter that reaches the plane z = -0.23: for an origin at z -1 and direction z
		// 0.5 it is (-0.23+1)/0.5 = 1.54.
		float z = (-0.23f - ray.origin.z) / ray.direction.z; 
		var point = ray.GetPoint(z);
		if (point.y < 0.15f)
		{
			point.y = 0.15f;
		}
		itemObj.transform.position = point;
        itemObj.transform.position += m_Offset;
		// Each of the four rectangles fires once, guarded by its name in cutHairList; point (0,
		// 1.07) lies in the first. Its tip turns transparent and any running cut animation and
		// sound stop before a new one starts.
		if(point.x > -0.018f && point.x < 0.0147f  && point.y > 1.05f && point.y < 1.1f && !HairSalonData.Instance.cutHairList.Contains("hair_01"))
		{
			putDownHairSignal.Dispatch(1);
			tips[0].color = new Color(1,1,1,0);
			HairSalonData.Instance.cutHairList.Add("hair_01");
			if( scissorsAnimCoroutine != null )
			{ 
				scissorsAnim.Stop(); 
				CCSound.Stop(itemObj);
				StopCoroutine(scissorsAnimCoroutine); 
			}
			scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
		}
		if(point.x > -0.029f && point.x < 0.014f && point.y > 0.977f && point.y < 1.037f && !HairSalonData.Instance.cutHairList.Contains("hair_02"))
		{
			putDownHairSignal.Dispatch(2);
			tips[1].color = new Color(1,1,1,0);
			HairSalonData.Instance.cutHairList.Add("hair_02");
			if( scissorsAnimCoroutine != null )
			{ 
				scissorsAnim.Stop(); 
				CCSound.Stop(itemObj);
				StopCoroutine(scissorsAnimCoroutine); 
			}
			scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
		}
		if(point.x > 0.08f && point.x < 0.12f && point.y > 1f && point.y < 1.06f && !HairSalonData.Instance.cutHairList.Contains("hair_03"))
		{
			putDownHairSignal.Dispatch(3);
			tips[2].color = new Color(1,1,1,0);
			HairSalonData.Instance.cutHairList.Add("hair_03");
			if( scissorsAnimCoroutine != null )
			{ 
				scissorsAnim.Stop(); 
				CCSound.Stop(itemObj);
				StopCoroutine(scissorsAnimCoroutine); 
			}
			scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
		}
		if(point.x > 0.033f && point.x < 0.087f && point.y > 0.93f && point.y < 0.99f && !HairSalonData.Instance.cutHairList.Contains("hair_04"))
		{
			putDownHairSignal.Dispatch(4);
			tips[3].color = new Color(1,1,1,0);
			HairSalonData.Instance.cutHairList.Add("hair_04");
			if( scissorsAnimCoroutine != null )
			{ 
				scissorsAnim.Stop(); 
				CCSound.Stop(itemObj);
				StopCoroutine(scissorsAnimCoroutine); 
			}
			scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
		}
	}

	private IEnumerator PlayScissorsAnim(PointerEventData eventData)
	{
		scissorsAnim.Play();
		CCSound.Play(itemObj, GameAudioType.HairSalon_scissors, true);
		// Waits for the clip named scissors; the sound loops until then.
		while (scissorsAnim.IsPlaying("scissors"))
		{
			yield return new WaitForEndOfFrame();
		}
		CCSound.Stop(itemObj);
		// Destroying the model and turning off enableDrag make later drag start and move handlers
		// return at once.
		if (HairSalonData.Instance.cutHairList.Count == 4)
		{
			completePsSignal.Dispatch(HairSalonStepType.CutHair);
			toNextStepSignal.Dispatch(HairSalonStepType.CutHair);
			
			UnityEngine.Object.Destroy(itemObj);
			enableDrag = false;
			OnCCDragEnd(eventData);
		}
	}
}
