/*
 * Drives a shampoo bottle that, while dragged, asks every foam spot under paoWaterParent to test
 * its trigger and counts the foam-shown signals they send. When the count reaches the number of
 * spots it marks itself finished, ends the drag and plays the completion effect; ending a finished
 * drag then moves to the next step. A step-finished signal for Shampoo turns off further drags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

public class HairSalonShampooView : HairSalonBaseItem
{
	[Inject]
	public HairSalonShowPaoSignal showPaoSignal { get; set; }
	
	
	[Inject]
	public HairSalonStepFinish stepFinishSignal { get; set; }
	[Inject]
	public HairSalonToNextStepSignal toNextStepSignal { get; set; }
	
	[Inject]
	public CCCharacterManager m_CharacterManager { get; set; }
	
	[Inject]
	public HairSalonPlayCompletePSSignal completePsSignal { get; set; }

	public RectTransform paoWaterParent;
	
	private List<HairSalonPaoWater> paoWaterList;
	private int paoLen;
	private int hasShowPaoCount;

	private bool canSignal;

	public int shampooId = 1;

	public int index;
	protected override void Awake()
	{
		base.Awake();
		paoWaterList = new List<HairSalonPaoWater>();
		paoWaterList.AddRange(paoWaterParent.GetComponentsInChildren<HairSalonPaoWater>());
		// paoLen is fixed here, so spots added later are never tested or counted.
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
		// Every true dispatch counts, whichever spot sent it; repeats are not filtered.
		hasShowPaoCount++;
		if(hasShowPaoCount >= paoLen)
		{
			m_Finished = true;
			OnCCDragEnd(null);
			completePsSignal.Dispatch(HairSalonStepType.Shampoo);
		}
	}

	private void stepFinishHandler(HairSalonStepType stepType)
	{
		Debug.LogError(stepType);
		if(stepType == HairSalonStepType.Shampoo)
		{
			enableDrag = false;
		}
	}


	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(paoWaterList != null)
		{
			paoWaterList.Clear();
			paoWaterList = null;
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
		// Cross-fading is enabled and skipPos(true) called on the scene animation data;
		// MoveBackFinish undoes skipPos only when no foam was shown.
		m_CharacterManager.MainCharacter.Animation.SetCrossEnable(true);
		switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, true);
		HairSalonAnimationData animData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
		if (animData != null)
		{
			animData.skipPos(true);
		}
		if (dragSp != null)
		{
			baseImg.sprite = dragSp;
			baseImg.SetNativeSize();
		}
		// Tilts by dragRoatationZ when positive, else 30 degrees; 0 gives 30, 15 gives 15.
		transform.localEulerAngles = new Vector3(0, 0, dragRoatationZ > 0 ? dragRoatationZ : 30);
	}

	protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);
		for(int i=0;i<paoLen;i++)
		{
			var p = paoWaterList[i];
			p.testShowPaoHit(Trigger,index,shampooId);
		}
	}
	
	protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);
		if(m_Finished)
		{
			toNextStepSignal.Dispatch(HairSalonStepType.Shampoo);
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
		// Stops at the first spot that shows foam; the standby reset runs only when paoLen is at
		// least 10 and spots 0 to 9 show none.
		for (int i=0;i<paoLen;i++)
		{
			if (paoWaterList[i].hasShowPao)
			{
				break;
			}
			if (i == 9)
			{
				HairSalonAnimationData animData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
				if (animData != null)
				{
					animData.skipPos(false);
				}
                switchAnimation.Dispatch(GameData.Instance.CA_Salon_Standby, true);
			}
		}
		// Cross-fade is turned off after every return, matching the enable at drag start.
		m_CharacterManager.MainCharacter.Animation.SetCrossEnable(false);
	}
}
