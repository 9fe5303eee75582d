/*
 * Shows one character's speech bubble through its timed lifecycle. Create loads the prefab named
 * by the data and calls InitInfo, which localizes the text, picks an emoji and sizes the bubble.
 * Show slides the item in and pops the bubble open, HideMsg closes the bubble, and Hide slides the
 * item out, each path ending in OnFinished. m_InAction is true while these tweens run and makes
 * Hide and HideMsg return early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TabTale;
using TabTale.Zenmenia;

public class TalkGuideItem : MonoBehaviour {

	#region Property
	[SerializeField] GameObject m_Talk;
	[SerializeField] Text m_TextMsg;
	[SerializeField] Transform m_GuidePositonTrans;
	[SerializeField] float m_ShowTime;
	[SerializeField] 
	TalkDirection m_Direction;
	[SerializeField]
	GameObject m_GuideRoot;
	[SerializeField] ParticleSystem m_Particle;

	TalkItemData m_ItemData;
	bool m_InAction = false;
	CCGuideManager m_Guide;
	CCButton m_GoButton;

	string m_Msg;
	TalkIconControl m_IconControl;
	TalkIcon m_TalkIcon;
	#endregion

	#region delegation
	public Action OnFinished = ()=>{};

	public Action OnGoClick = ()=>{};
	#endregion

	#region data
	public TalkItemData ItemData{get{ return m_ItemData;}}
	public bool InAction{
		get{return m_InAction;}
	}
	#endregion

	public static TalkGuideItem Create(TalkItemData itemData,Transform root)
	{
		var obj = CCLoad.Load<TalkGuideItem>(itemData.GetPrefabsName(),root);
		obj.InitInfo(itemData);
		return obj;
	}

	void Awake()
	{
		// The bubble starts at zero scale so the show coroutines can pop it up to full size.
		m_Talk.transform.localScale = Vector3.zero;
		// Left items start at X -150 and right items at 150, and Show resets this before sliding
		// in.
		float x = (m_Direction == TalkDirection.Left)?-150:150;
		this.transform.SetLocal_X(x);

		//init go button
		var btns = this.GetComponentsInChildren<CCButton>();
		foreach(var btn in btns)
		{
			// Only the first Scene_Next button among the children is kept; with none, m_GoButton
			// stays null and InitInfo skips the go-button setup.
			if(btn.ButtonID == GameButtonID.Scene_Next)
			{
				m_GoButton = btn;
				break;
			}
		}

		m_IconControl = this.GetComponentInChildren<TalkIconControl>();
	}

	public void InitInfo(TalkItemData data)
	{
		m_ItemData = data;
		m_Msg = GameLocalization.Get(data.msg);
		// Runs before the layout below because it sets m_TalkIcon, which decides whether the
		// bubble gets extra height.
		AddEmojis();

		var talkRectTrans = m_Talk.GetComponent<RectTransform>();
		var msgRectTrans = m_TextMsg.GetComponent<RectTransform>();

		// Sizes are reset to fixed bases on every call so ShowMsg can reuse the item without
		// keeping the previous text's size.
		talkRectTrans.SetSize(new Vector2(580,120));
		msgRectTrans.SetWidth(480);
		m_TextMsg.fontSize = 36;
		msgRectTrans.SetLocal_Y(0f);

		m_TextMsg.text = m_Msg;

		var msgHeight = m_TextMsg.preferredHeight;
		m_TextMsg.GetComponent<RectTransform>().SetHeight(msgHeight);
		// Bubble height is 120 plus the text height beyond 40; for example, text 100 tall gives
		// 120 + 60 = 180.
		talkRectTrans.SetHeight(120+(msgHeight-40));

		var initHeight = talkRectTrans.GetHeight();
		// The bubble grows 30 and the text moves up 15 to make room for the emoji; Heart is left
		// out because AddEmojis hides the text for it.
		if(m_TalkIcon != TalkIcon.Null && m_TalkIcon != TalkIcon.Heart)//emo的高度優先
		{
			talkRectTrans.SetHeight(initHeight + 30);
			m_TextMsg.transform.SetLocal_Y(15);
		}
		else m_TextMsg.transform.SetLocal_Y(0);

		//check go button toggle
		if(m_GoButton == null)return;
		if(data.addGoButton)
		{
			m_GoButton.gameObject.SetActive(true);
			// Assigning replaces any earlier handler, so repeated InitInfo calls don't stack
			// clicks.
			m_GoButton.onClick = (t) =>{
				OnGoClick();
			};
		}
		else m_GoButton.gameObject.SetActive(false);
	}

	TalkIcon GetIconType()
	{
		// Any unmatched icon name, including the empty default, gives TalkIcon.Null.
		TalkIcon icon = TalkIcon.Null;
		if(m_ItemData.icon == "talk_heart")
		{
			icon = TalkIcon.Heart;
		}
		else if(m_ItemData.icon == "talk_happy")
		{
			icon = TalkIcon.Happy;
		}
		else if(m_ItemData.icon == "talk_sad")
		{
			icon = TalkIcon.Sad;
		}
		else if(m_ItemData.icon == "talk_heart_two")
		{
			icon = TalkIcon.HeartTwo;	
		}
		else if(m_ItemData.icon == "[talk_like]")
		{
			icon = TalkIcon.Like;	
		}
		return icon;
	}

	void AddEmojis()
	{
		if(m_IconControl == null)
		{
			m_TalkIcon = TalkIcon.Null;
			return;
		}
		// All icons are hidden first so a reused item shows only the current one.
		m_IconControl.Hide();
		m_TalkIcon = GetIconType();
		m_IconControl.ShowIcon(m_TalkIcon);	
		if(m_TalkIcon == TalkIcon.Heart)
			m_TextMsg.gameObject.SetActive(false);
		else m_TextMsg.gameObject.SetActive(true);	
	}

	public void Show()
	{
		float x = (m_Direction == TalkDirection.Left)?-150:150;
		this.transform.SetLocal_X(x);

		if(m_Direction == TalkDirection.Left)
			StartCoroutine(ShowLeft());
		else StartCoroutine(ShowRight());
	}

	public void Hide()
	{
		if(m_InAction)return;//in action

		if(m_Guide != null)
		{
			m_Guide.Hide();
			Destroy(m_Guide);	
		}

		// Stops a pending Guide so it can't call HideMsg after hiding has started.
		StopAllCoroutines();
		if(m_Direction == TalkDirection.Left)
			StartCoroutine(HideLeft());
		else StartCoroutine(HideRight());
	}

	public IEnumerator ShowLeft()
	{
		m_InAction = true;
		CCSound.Play(GameAudioType.Story_Move);
		// Slides from -150 to 200 over 0.3 s, using unscaled time so the move plays even when the
		// time scale is zero.
		LeanTween.moveLocalX(this.gameObject,200,.3f).setIgnoreTimeScale(true);
		yield return new CCWait(.3f);
		if(m_Particle != null)m_Particle.Play();

		// With an empty message the bubble never opens, no guide runs, and OnFinished fires right
		// after the slide.
		if(!string.IsNullOrEmpty(m_ItemData.msg))
		{
			CCSound.Play(GameAudioType.Story_Scale);
			LeanTween.scale(m_Talk,Vector3.one,.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
			yield return new CCWait(.2f);

			m_InAction = false;
			StartCoroutine(Guide());
		}
		else {
			m_InAction = false;
			OnFinished();
		}
		
		
	}

	public IEnumerator ShowRight()
	{
		m_InAction = true;
		CCSound.Play(GameAudioType.Story_Move);
		LeanTween.moveLocalX(this.gameObject,-200,.3f).setIgnoreTimeScale(true);
		yield return new CCWait(.3f);

		if(!string.IsNullOrEmpty(m_ItemData.msg))
		{
			CCSound.Play(GameAudioType.Story_Scale);
			LeanTween.scale(m_Talk,Vector3.one,.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
			yield return new CCWait(.2f);

			m_InAction = false;
			StartCoroutine(Guide());
		}
		else {
			m_InAction = false;
			OnFinished();
		}
	}

	public void ShowMsg(TalkItemData data) //show msg
	{
		m_ItemData =data;
		// The new text is laid out only once the bubble has shrunk to zero, and m_InAction stays
		// true until the bubble has popped back open.
		m_InAction = true;
		LeanTween.scale(m_Talk, Vector3.zero,.2f).setIgnoreTimeScale(true).setOnComplete(()=>{
			
			InitInfo(data);
			CCSound.Play(GameAudioType.Story_Scale);
			LeanTween.scale(m_Talk, Vector3.one,.2f).setIgnoreTimeScale(true)
				.setEase(LeanTweenType.easeOutBack)
				.setOnComplete(()=>{
					m_InAction =false;
				});
			
		});

		StartCoroutine(Guide());
	}

	public void HideMsg()
	{
		if(m_InAction)return;//in action

		if(m_Guide != null)
		{
			m_Guide.Hide();
			Destroy(m_Guide);	
		}

		if(m_Particle != null)m_Particle.Stop();

		StopAllCoroutines();

		CCSound.Play(GameAudioType.Story_Scale);
		LeanTween.scale(m_Talk, Vector3.zero,.2f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true)
			.setOnComplete(()=>{
				// autoHide data goes on to Hide, which slides the item out before OnFinished;
				// otherwise OnFinished fires with the item left in place.
				if(m_ItemData.autoHide)
					Hide();
				else OnFinished();
				
			});		
	}

	IEnumerator HideLeft()
	{
		m_InAction = true;
		LeanTween.scale(m_Talk, Vector3.zero,.2f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true);
		yield return new CCWait(.2f);

		yield return new WaitForEndOfFrame();

		CCSound.Play(GameAudioType.Story_Move);
		LeanTween.moveLocalX(this.gameObject,-150,.3f);
		yield return new CCWait(.3f);

		m_InAction = false;
		OnFinished();		
	}

	IEnumerator HideRight()
	{
		m_InAction = true;
		LeanTween.scale(m_Talk, Vector3.zero,.2f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true);
		yield return new CCWait(.2f);

		yield return new WaitForEndOfFrame();

		CCSound.Play(GameAudioType.Story_Move);
		LeanTween.moveLocalX(this.gameObject,150,.3f).setIgnoreTimeScale(true);
		yield return new CCWait(.3f);

		m_InAction = false;
		OnFinished();
	}

	IEnumerator Guide()
	{
		//no auto destory ,so no need click
		if(!m_ItemData.autoDestory)yield break;

		// After 4 s a hand-click hint points at m_GuideRoot, and 4 s after that the bubble closes
		// itself through HideMsg.
		yield return new CCWait(4);
		m_Guide = CCGuideManager.Create(m_Talk.transform);
		m_Guide.ShowHandClick(m_GuideRoot.transform.position);
		yield return new CCWait(4);

		HideMsg();	
	}
}
