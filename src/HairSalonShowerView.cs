/*
 * Drives a shower head that, while dragged, asks every spot under paoWaterParent to test for
 * clearing foam and plays a splash inside a fixed local window. It counts showPaoSignal dispatches
 * with true, which clearing foam produces, and when the count reaches the number of spots it
 * finishes, ends the drag and plays the completion effect; ending a finished drag then moves to
 * the next step. A step-finished signal for Shower turns off further drags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

public class HairSalonShowerView : HairSalonBaseItem {
	[Inject]
	public HairSalonShowPaoSignal showPaoSignal { get; set; }


	[Inject]
	public HairSalonStepFinish stepFinishSignal { get; set; }
	[Inject]
	public HairSalonToNextStepSignal toNextStepSignal { get; set; }
	[Inject]
	public HairSalonPlayCompletePSSignal completePsSignal { get; set; }
	
	[Inject]
	public CCCharacterManager m_CharacterManager { get; set; }
	
	[SerializeField] private ParticleSystem m_SplashPar;

	public RectTransform paoWaterParent;
	public RectTransform moveTarget;
	public Image lineImg;

	private List<HairSalonPaoWater> paoWaterList;
	private int paoLen;
	private int hasClearPaoCount;

	private bool isPlayPar;

	private bool canSignal;

	protected override void Awake()
	{
		base.Awake();
		paoWaterList = new List<HairSalonPaoWater>();
		paoWaterList.AddRange(paoWaterParent.GetComponentsInChildren<HairSalonPaoWater>());
		paoLen = paoWaterList.Count; 
	}
	
	protected override void AddListeners()
	{
		base.AddListeners();
		showPaoSignal.AddListener(showPaoHandler);
		stepFinishSignal.AddListener(stepFinishHandler);
	}
	
	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		showPaoSignal.RemoveListener(showPaoHandler);
		stepFinishSignal.RemoveListener(stepFinishHandler);
	}

	private void showPaoHandler(bool isShow, int _index)
	{
		if(!isShow)
		{
			return;
		}
		if(m_Finished)
		{
			return;
		}
		// Each spot's clearing sends one true dispatch, so with six spots the sixth finishes the
		// step.
		hasClearPaoCount++;
		if(hasClearPaoCount >= paoLen)
		{
			m_Finished = true;
			OnCCDragEnd(null);
			completePsSignal.Dispatch(HairSalonStepType.Shower);
		}
	}

	private void stepFinishHandler(HairSalonStepType stepType)
	{
		if(stepType == HairSalonStepType.Shower)
		{
			enableDrag = false;
		}
	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		if(!enableDrag)
		{
			return;
		}
		base.OnCCDragStart(eventData);
		CCSound.Play(m_SoundType);
		// The base image is hidden and the line shown while dragging; drag end swaps them back.
		baseImg.color = new Color(1f,1f,1f,0f);
		lineImg.color = Color.white;
		moveTarget.gameObject.SetActive(true);
		AudioSource sound = moveTarget.GetComponentInChildren<AudioSource>();
		switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, true);
		// The AudioSource under moveTarget is stopped when game sound is off.
		if (sound != null && !CCSound.GetSoundEnable())
		{
			sound.Stop();
		}
	}

	protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);
		CheckSplash();
		for(int i=0;i<paoLen;i++)
		{
			var p = paoWaterList[i];
			p.testClearPaoHit(Trigger);
		}
	}

	protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);
		baseImg.color = Color.white;
		lineImg.color = new Color(1f,1f,1f,0f);
		moveTarget.gameObject.SetActive(false);
		if(m_Finished)
		{
			toNextStepSignal.Dispatch(HairSalonStepType.Shower);
		}
	}

	public override void MoveBackFinish()
	{
		base.MoveBackFinish();
		if (dragSp != null)
		{
			baseImg.sprite = baseSp;
			baseImg.SetNativeSize();
		}
		transform.localEulerAngles = new Vector3(0, 0, 0);
	}

	public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		if (dragSp != null)
		{
			baseImg.sprite = dragSp;
			baseImg.SetNativeSize();
		}
		// Tilts by dragRoatationZ when positive, else 30 degrees; MoveBackFinish resets it to 0.
		transform.localEulerAngles = new Vector3(0, 0, dragRoatationZ > 0 ? dragRoatationZ : 30);
	}

	private void CheckSplash()
	{
		// Splash window in local coordinates: (450, 500) lies inside, (300, 500) outside.
		if (transform.localPosition.y < 700 && 
		    transform.localPosition.y > 400 && 
		    transform.localPosition.x > 374 && 
		    transform.localPosition.x < 581)
		{
			PlaySplashPar();
		}
		else
		{
			// Outside the window the splash is stopped on every move and the latch cleared, so
			// re-entering plays it again.
			m_SplashPar.Stop();
			isPlayPar = false;
		}
	}

	private void PlaySplashPar()
	{
		// isPlayPar keeps Play from restarting the particles on each move inside the window.
		if (!isPlayPar)
		{
			m_SplashPar.Play();
			isPlayPar = true;
		}
	}
}
