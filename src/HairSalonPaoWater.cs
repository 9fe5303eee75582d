/*
 * Tracks one foam-and-water spot on the head, driven by tool views that call its hit tests on
 * every drag move with their trigger. Each test adds Time.deltaTime while the trigger stays close
 * and, once a threshold is reached, latches a flag, fades sprites with LeanTween and dispatches
 * signals. The stages run foam shown, foam cleared with water shown, then water cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;

public class HairSalonPaoWater : GameView
{
	[Inject]
	public HairSalonClearWaterSignal clearWaterSignal { get; set; }
	[Inject]
	public HairSalonShowPaoSignal showPaoSignal { get; set; }
	[Inject]
	public HairSalonDyeWaterClearSignal waterClearSignal { get; set; }

	public RectTransform rect;
	public Image pao;
	public RectTransform paoRect;
	public Image water;
	public RectTransform waterRect;
	public int index;

	public Sprite pao1;
	public Sprite pao2;


	public bool hasShowPao;
	private bool hasShowWater;
	private bool hasClearWater;

	private float showPaotime;
	private float clearPaotime;
	private float clearWatertime;

	private bool waterInShake;
	private LTDescr l;

	private float showPaoNeedTime = 0.3f;
	private float clearPaoNeedTime = 0.3f;
	private float clearWaterNeedTime = 0.8f;
	
	public void testShowPaoHit(Transform trigger,int index,int shampooId)
	{
		if(hasShowPao)
		{
			return;
		}

		if(shampooId == 1)
		{
			pao.sprite = pao1;
		}
		if(shampooId == 2)
		{
			pao.sprite = pao2;
		}

		
		// Only the horizontal gap is absolute; the vertical test passes for a trigger above the
		// spot or less than 0.3 below it. Time inside is kept when the trigger leaves, so 0.3
		// seconds may be gathered over several passes.
		if(Mathf.Abs(this.rect.position.x-trigger.position.x)<1)
		{
			if(this.rect.position.y-trigger.position.y<0.3f)
			{
				showPaotime += Time.deltaTime;
				if(showPaotime >= showPaoNeedTime)
				{
					hasShowPao = true;
					this.rect.localScale = Vector3.zero;
					CCAction.ScaleTo(this.gameObject,Vector3.one,1f,LeanTweenType.easeOutBack);
					LeanTween.alpha(paoRect,1f,1f).setOnComplete(showPaoComplete).setOnCompleteParam(index);
					CCSound.Play(GameAudioType.HairSalon_pao);
				}
			}
		}

	}

	/// <summary>
	/// Resets the timer and reports the spot as foamed, passing the index given when the tween
	/// started.
	/// </summary>
	private void showPaoComplete(object obj)
	{
		showPaotime = 0;
		showPaoSignal.Dispatch(true,(int)obj);
	}

	
	public void testClearPaoHit(Transform trigger)
	{
		if(hasShowWater)
		{
			return;
		}

		// Offsets are absolute, so only a trigger near the spot on both axes
		// passes.
		if(Mathf.Abs(this.rect.position.x-trigger.position.x)<0.4f)
		{
			if(Mathf.Abs(this.rect.position.y-trigger.position.y)<0.4f)
			{
				clearPaotime += Time.deltaTime;
				if(clearPaotime >= clearPaoNeedTime)
				{
					hasShowWater = true;
					
					// Fading the foam reuses showPaoComplete with index 1, so clearing also
					// dispatches showPaoSignal with true.
					LeanTween.alpha(paoRect,0f,1f).setOnComplete(showPaoComplete).setOnCompleteParam(1);
					LeanTween.alpha(waterRect,1f,1f).onComplete = showWaterComplete;
				}
			}
		}
		
	}
	
	private void showWaterComplete()
	{
		// The false sent here is ignored by the shampoo and shower handlers.
		showPaoSignal.Dispatch(false,1);
		this.pao.gameObject.SetActive(false);
	}
	
	public void testClearWaterHit(Transform trigger)
	{
		if(hasClearWater)
		{
			return;
		}
		
		if(Mathf.Abs(this.rect.position.x-trigger.position.x)<0.25f && Mathf.Abs(this.rect.position.y-trigger.position.y)<0.25f)
		{
			clearWatertime += Time.deltaTime;
			// The ping-pong shake is created once, then paused and resumed as the trigger leaves
			// and returns.
			if(!waterInShake)
			{
				waterInShake = true;
				if(l == null)
				{
					l = LeanTween.moveLocalX(this.water.gameObject,24f,0.5f).setLoopPingPong();
				}
				else
				{
					LeanTween.resume(l.uniqueId);
				}
			}
			if(clearWatertime >= clearWaterNeedTime)
			{
				hasClearWater = true;
				LeanTween.alpha(waterRect,0f,1f).onComplete = clearWaterComplete;
				// waterClearSignal fires as soon as 0.8 seconds are reached, while
				// clearWaterSignal waits for the fade to end.
				waterClearSignal.Dispatch(index);
			}
		}
		else
		{
			if(waterInShake)
			{
				waterInShake = false;
				LeanTween.pause(l.uniqueId);
			}
		}
	}

	public void stopWaterShake()
	{
		if(waterInShake)
		{
			waterInShake = false;
			if(l != null)
			{
				LeanTween.pause(l.uniqueId);
			}
		}
	}

	private void clearWaterComplete()
	{
		clearWaterSignal.Dispatch();
		this.water.gameObject.SetActive(false);
		LeanTween.cancel(this.water.gameObject);
		l = null;
		waterInShake = false;
	}
}
