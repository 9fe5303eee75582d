/*
 * Runs the nail salon scene. Start switches the main character into a hand-only pose with a
 * nail_hand dress tinted to the body color. It then resets the nails, builds the paint kits and
 * starts the guide. OnLoadingFinished starts the UI. The progress-finished signal reveals the Next
 * button, which routes to the next scene. PlayEnd undoes the body and hair changes made in Start.
 */
using UnityEngine;

public class NailSceneManager : CCSceneBase
{
	CCCharacterControl m_CharacterControl;

	CCNailControl m_CharacterNail;
	NailColliderControl m_ColliderControl;

	[SerializeField]
	SceneNextButton m_NextButton;

	[Inject]
	public ProcessBarFinishedSignal m_ProcessFinishedSignal {get;set;}

	protected override void AddListeners()
	{
		base.AddListeners();

		// Subscription is paired with RemoveListeners so the handler is detached when the scene
		// stops listening.
		m_ProcessFinishedSignal.AddListener(OnProcessFinished);
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();

		m_ProcessFinishedSignal.RemoveListener(OnProcessFinished);
	}
	
	protected override void Start()
	{
		base.Start();
		m_CharacterControl = m_CharacterManager.MainCharacter;
		m_CharacterControl.Animation.SetAnimatorController("nailsalon_animator");
		m_CharacterControl.Animation.SetAutoSwithEnable(false);
		m_CharacterControl.Animation.PlayAnimation("hand_open");
		m_CharacterControl.Dress.body.Body.SetActive(false);

		GameObject hair = m_CharacterControl.Dress.GetDressObject(DressCategory.Hair);
		if (hair != null)
		{
			hair.SetActive(false);
		}

		// The hand's material takes the body mesh material color, so the hand matches the
		// character's skin.
		m_CharacterControl.Dress.AddDress("nail_hand");
		GameObject hand = m_CharacterControl.Dress.GetDress("nail_hand");
		Color c = m_CharacterControl.Dress.body.m_bodyMeshRenderer.material.color;
		hand.GetComponentInChildren<SkinnedMeshRenderer>().material.color = c;

		// Nails must be reset before InitPaintDict, because the paint kits are built from the
		// Shape tags created during the reset.
		GetComponent<NailInitControl>().Init(m_CharacterControl);

		m_CharacterNail = m_CharacterControl.Dress.NailControl;
		m_CharacterNail.InitPaintDict();
		m_ColliderControl = GetComponent<NailColliderControl>();

		m_CharacterControl.Animation.m_OnFinishAnimation = OnHandOpen;
		m_NextButton.Hide();
		GetComponentInChildren<NailGuideControl>().InitGuide(m_ColliderControl);
	}

	void OnHandOpen(CCAnimationData data)
	{

	}

	public override void OnLoadingFinished()
	{
		base.OnLoadingFinished();
		m_CharacterControl = m_CharacterManager.MainCharacter;
		m_CharacterNail = m_CharacterControl.Dress.NailControl;
		GetComponentInChildren<NailUIControl>().Init();
	}

	void OnProcessFinished()
	{
		m_NextButton.Show();
		m_NextButton.PlayShowEffect();
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);
		switch(button.ButtonID)
		{
			case GameButtonID.Scene_Next:
				// Goes to the party entrance only when the star count exactly equals the required
				// count and the full version is not purchased. Every other case goes to the map.
				if ((TabTale.Zenmenia.StarData.Instance.CurStar == TabTale.Zenmenia.StarData.Instance.NeedStarCount)
					&& !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
				{
					CCFlurry.Count("Main_Scene_Unlocked_Enter", new object[]{"Source_Scene",GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.NailSalon)});
					CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click,GameSceneID.PartyEntrance);
					GameMainController.EnterScene(GameSceneID.PartyEntrance);
				}else
				{
					GameMainController.EnterScene(GameSceneID.Map);
				}
				break;
		}
	}
	/// <summary>
	/// Restores auto animation switching, the hair and the body, removes nail_hand, clears the
	/// colliders and detaches the animation callback set in Start.
	/// </summary>
	protected override void PlayEnd()
	{
		base.PlayEnd();
		m_CharacterManager.MainCharacter.Animation.SetAutoSwithEnable(true);
		GameObject hair = m_CharacterControl.Dress.GetDressObject(DressCategory.Hair);
		if (hair != null)
		{
			hair.SetActive(true);
		}
		m_CharacterControl.Dress.body.Body.SetActive(true);
		m_CharacterControl.Dress.RemoveDress("nail_hand");

		m_ColliderControl.Clear();
		m_CharacterControl.Animation.m_OnFinishAnimation = null;
	}
}
