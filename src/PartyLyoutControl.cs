/*
 * Runs the party-stage design screen, with a scrolling list of categories and a scrolling list of
 * items for the selected category. Picking an item swaps the matching scene object under
 * m_SceneRoot and stores the chosen index in m_PartyDict. Start calls Init, which seeds every
 * category with index 1 and then builds the category buttons, which auto-selects Bg and starts its
 * item load. Each category change runs a coroutine that slides the old item grid away, clears it
 * and loads the new items. Step signals show or hide the design UI, and the PlayDance step darkens
 * the environment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine.UI;
using System;
using TabTale.Zenmenia;

public class PartyLyoutControl : GameView
{

	[SerializeField]
	CCScrollControl m_ScrollCategory;

	[SerializeField]
	CCScrollControl m_ScrollItem;

	[SerializeField]
	Transform m_SceneRoot;

	[SerializeField]
	GameObject m_SceneBackground;

	[SerializeField]
	GameObject m_SceneDecorate;

	[SerializeField]
	GameObject m_SceneStage;

	[SerializeField]
	GameObject m_Scene_light;

	public GameObject m_Scene_music;

	PartyCategoryButton m_SelectedCategoryButton = null;
	PartyItemButton m_SelectedItemButton = null;

	[Inject]
	public GameMainController m_MainControl { get; set; }

	[Inject]
	public PartyStepControlSignal partyStepSignal { get; set;}

	public Action<PartyItemButton> onItemClick = (t) => {};

	/// <summary>
	/// Maps each category to its selected item index, which starts at 1. LoadItems reads it with
	/// the indexer, so every category that gets shown must already have an entry.
	/// </summary>
	Dictionary<PartyCategory, int> m_PartyDict = null;

	bool needGuide{
		get{
			return m_MainControl.gameRecord.GetGuideEnable("first_guide_desginStage");
		}
	}
	public Dictionary<PartyCategory, int> PartyDict{

		get{
			return m_PartyDict;
		}
	}


	[SerializeField] GameObject environmentParent;
	[SerializeField] GameObject homeButton;
	#region for Mode

	[SerializeField] GameObject nextStepButton;
	[SerializeField] GameObject designStageMainUIPanel;

	#endregion

	#region   override methods
	/// <summary>
	/// Stays false until the first item click. It gates the one-time pop-in of the next button, and
	/// PartyStepCommond uses it to decide whether to restart the button's pulse.
	/// </summary>
	bool haveShowNextButton = false;
	protected override void AddListeners ()
	{
		partyStepSignal.AddListener (PartyStepCommond);
		base.AddListeners ();
	}

	protected override void RemoveListeners ()
	{
		partyStepSignal.RemoveListener (PartyStepCommond);
		base.RemoveListeners ();

	}

    protected override void Start()
    {
        base.Start();
        Init();


    }
	#endregion

	#region public methods

	/// <summary>
	/// InitScene has to run before InitCategories, because auto-selecting Bg starts the item load
	/// that reads m_PartyDict. The next button is scaled to zero so it stays hidden until
	/// OnItemClick shows it.
	/// </summary>
	public void Init()
	{
		InitScene ();
		InitCategories ();
		if (CCSound.GetSoundEnable () && m_Scene_music != null) {
			m_Scene_music.GetComponent<AudioSource> ().Play ();
		}

		haveShowNextButton = false;
		nextStepButton.transform.localScale = Vector3.zero;
	}
	#endregion

	#region private methods
	void InitScene()
	{
		m_PartyDict = new Dictionary<PartyCategory, int>();
		m_PartyDict.Add(PartyCategory.Floor, 1);
		m_PartyDict.Add(PartyCategory.Bg, 1);
		m_PartyDict.Add(PartyCategory.Audio, 1);
		m_PartyDict.Add(PartyCategory.Light, 1);
		m_PartyDict.Add(PartyCategory.Music, 1);
	}

	/// <summary>
	/// Creates the buttons in list order. Outside the default version, positions 1, 3 and 4 (Floor,
	/// Light, Music) get SetLockState(false, key), with the key built from the current scene id
	/// rather than the Party scene name. The Bg button is kept as defaultButton and auto-selected
	/// right away.
	/// </summary>
	void InitCategories()
	{
		List<PartyCategory> categories = new List<PartyCategory>(){PartyCategory.Bg, PartyCategory.Floor, PartyCategory.Audio, PartyCategory.Light, PartyCategory.Music};
        int indexIndx = 0;
        foreach (PartyCategory category in categories) {
			PartyCategoryButton button = PartyCategoryButton.Create(category, m_ScrollCategory.GridGroup.transform);
			button.onCategoryClick = OnCategoryClick;
			button.flurryKey = GameSceneIDExtensions.GetFlurrySceneName (GameSceneID.Party) + "_" + category.ToString ();

			if (button.category == PartyCategory.Bg) {
				defaultButton = button;
				OnAutoCategoryClick (defaultButton);
			}
			if (!GameData.Instance.IsDefaultVersion) {
				if (indexIndx == 1 || indexIndx == 3 || indexIndx == 4) {
					string flurryKey = GameSceneIDExtensions.GetFlurrySceneName (m_MainControl.gameData.CurSceneID) + "_" + category.ToString ();
					button.SetLockState (false, flurryKey);
				}
			} 
			indexIndx++;
		}
		m_ScrollCategory.InitSize();
	}

	/// <summary>
	/// Touch input and scrolling stay off for the whole swap. Callers set m_SelectedCategoryButton
	/// before starting this coroutine, so the old grid always slides down 768 units over 0.3s and
	/// is then cleared. The guide hand is first reparented to this view so it is not left among the
	/// items being cleared. While the guide is still pending, the hand is attached to the third
	/// grid child, index 2, half a second after loading.
	/// </summary>
	IEnumerator UpdateItemList(PartyCategory category)
	{
		m_MainControl.SetTouchEnable(false);
		m_ScrollItem.ScrollRect.enabled = false;

		if(m_SelectedCategoryButton != null)
		{
			CCAction.MoveLocalY(m_ScrollItem.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
			yield return new WaitForSeconds(0.3f);
			if(needGuide){
				GameMainController.Guide.transform.SetParent(transform);
			}
			m_ScrollItem.Clear();
			yield return new WaitForEndOfFrame();
		}
		LoadItems(category);
		
		yield return new WaitForEndOfFrame();
		m_ScrollItem.ScrollRect.enabled = true;
		m_MainControl.SetTouchEnable(true);
		if(needGuide){
			yield return new WaitForSeconds (0.5f);
			GameMainController.Guide.transform.SetParent(m_ScrollItem.GridGroup.transform.GetChild(2));
			GameMainController.Guide.ShowHandClick(m_ScrollItem.GridGroup.transform.GetChild(2).position);
		}
	}

	/// <summary>
	/// Item indexes run from 1 to GetCount(). In the default version, items 1 and 3 are registered
	/// as Free and every other item gets SetLockState(false, key). With a count of 5, items 1 and 3
	/// are free and items 2, 4 and 5 get the lock call. The item matching m_PartyDict[category] is
	/// marked selected, which restores the earlier choice when the user switches back.
	/// </summary>
	void LoadItems(PartyCategory category)
	{
		SceneItemData.Instance.Clear();
		m_ScrollItem.GridGroup.SetInfo(category.GetGridInfo());
		int num = category.GetCount();
		for(int i = 1; i <= num; i++)
		{		
			int index = i;
			PartyItemButton button = PartyItemButton.Create(category, index, m_ScrollItem.GridGroup.transform);
			button.onItemClick = OnItemClick;

            string flurryKey = category.GetRVKey(index);
			button.name = flurryKey;
			button.flurryKey = flurryKey;

			if (TabTale.Zenmenia.GameData.Instance.IsDefaultVersion) {
				bool status = (i == 1 || i == 3 ) ? false : true;
				if (status) {
					button.SetLockState (false, flurryKey);
				} else {
					SceneItemData.Instance.AddObject(button.gameObject, ButtonDropStarType.Free);
				}
			} 

			if (index == m_PartyDict[category]) {	
				button.Selected = true;
				m_SelectedItemButton = button;
			}
		}	
		m_ScrollItem.InitSize();
		m_ScrollItem.SetGridEnable(true);
	}
	PartyCategoryButton defaultButton = null;
	/// <summary>
	/// A click on the current category is ignored. Otherwise it logs "Manually", moves the
	/// selection highlight, raises OnSelectCategory and reloads the items. OnAutoCategoryClick
	/// below does the same but logs "Automatically".
	/// </summary>
	void OnCategoryClick(PartyCategoryButton button)
	{
		if(button == m_SelectedCategoryButton)
			return;

		CCFlurry.Count("RV_Category_Open", new object[]{"Manually", button.flurryKey});

		if(needGuide){
			GameMainController.Guide.HideHandClick();
		}

		if(m_SelectedCategoryButton != null) {
			m_SelectedCategoryButton.Selected = false;
		}
		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;
		if(OnSelectCategory != null) {
			OnSelectCategory(button);
		}
		StartCoroutine (UpdateItemList (m_SelectedCategoryButton.category));

	}

	void OnAutoCategoryClick(PartyCategoryButton button)
	{
		if(button == m_SelectedCategoryButton)
			return;

		CCFlurry.Count("RV_Category_Open", new object[]{"Automatically", button.flurryKey});

		if(needGuide){
			GameMainController.Guide.HideHandClick();
		}

		if(m_SelectedCategoryButton != null) {
			m_SelectedCategoryButton.Selected = false;
		}
		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;
		if(OnSelectCategory != null) {
			OnSelectCategory(button);
		}
		StartCoroutine (UpdateItemList (m_SelectedCategoryButton.category));
	}

	/// <summary>
	/// The next button pops in on the first click, even when that click hits the already-selected
	/// item, because the same-button return comes after it. The first real item change completes
	/// the guide and destroys its object. Choosing any index other than 1 or 3 sets UseRvInDance.
	/// </summary>
	void OnItemClick(PartyItemButton button)
	{
		if (!haveShowNextButton) {
			haveShowNextButton = true;
			LeanTween.scale (nextStepButton, Vector3.one, 0.3f).setEase (LeanTweenType.easeOutElastic).onComplete = (() => {
				LeanTween.scale (nextStepButton, Vector3.one * 1.1f, 1f).setLoopPingPong ().setDelay (0.1f);	
			});
		}

		if (m_SelectedItemButton == button) {
			return;
		}

		if (SceneItemData.Instance.GetDropType (button.gameObject) == ButtonDropStarType.Free) {
			CCFlurry.Count ("RV_Category_Free_Item_Clicked", new object[]{ "clicked",  button.flurryKey});
		}

		if (needGuide) {
			GameMainController.Guide.HideHandClick ();
			m_MainControl.gameRecord.SetGuideFinished ("first_guide_desginStage");
			Destroy (GameMainController.Guide.gameObject);
		}
		if (m_SelectedItemButton != null) {
			m_SelectedItemButton.Selected = false;
		}
		m_SelectedItemButton = button;
		m_SelectedItemButton.Selected = true;
		SetScene (button.m_Category, button.m_index);

		onItemClick (button);

		if (button.m_index != 1 && button.m_index != 3) {
			PartyData.Instance.UseRvInDance = true;
		}
	}

	/// <summary>
	/// Each category owns one scene slot field. Music also restarts its AudioSource when sound is
	/// enabled. The index is stored only for categories already present in m_PartyDict.
	/// </summary>
	void SetScene(PartyCategory category, int index)
	{
		var name = category.GetItemScenePrefabsName(index);

		switch(category)
		{
		case PartyCategory.Bg: 
			Replace(ref m_SceneBackground, name);
			break;
		case PartyCategory.Audio: 
			Replace(ref m_SceneDecorate, name);
			break;
		case PartyCategory.Floor: 
			Replace(ref m_SceneStage, name);
			break;
		case PartyCategory.Light: 
			Replace(ref m_Scene_light, name);
			break;
		case PartyCategory.Music: 
			Replace(ref m_Scene_music, name);
			if (CCSound.GetSoundEnable ()) {
				m_Scene_music.GetComponent<AudioSource> ().Play ();
			}
			break;
		}

		if(m_PartyDict.ContainsKey(category)) {
			m_PartyDict[category] = index;
		}
	}

	/// <summary>
	/// The field is passed by ref so that it points at the new instance. The old object is
	/// destroyed first, and the new one is named after its load path.
	/// </summary>
	void Replace(ref GameObject obj, string path)
	{
		if(obj != null) {
			GameObject.Destroy(obj);
		}
		obj = CCLoad.LoadGameObject(path, m_SceneRoot, true);
		obj.name = path;
	}
	#endregion

	#region user guide methods

	public System.Action<PartyCategoryButton> OnSelectCategory;

	/// <summary>
	/// The home button, the next button's parent and the design panel are visible only during
	/// DesignStage. On entering DesignStage after an item has been chosen, running tweens are
	/// cancelled and the pulse restarts from scale one. The default Bg category is reselected,
	/// which does nothing if Bg is already current.
	/// </summary>
	void PartyStepCommond(DanceStep step)
	{
		bool isInDesignStage = step == DanceStep.DesignStage;

		homeButton.SetActive (isInDesignStage);

        
			nextStepButton.transform.parent.gameObject.SetActive(isInDesignStage);
			designStageMainUIPanel.SetActive (isInDesignStage);

		if (isInDesignStage) {
			if (haveShowNextButton) {
				LeanTween.cancel (nextStepButton);
				nextStepButton.transform.localScale = Vector3.one;

				LeanTween.scale (nextStepButton, Vector3.one * 1.1f, 1f).setLoopPingPong ();
			}
			if (defaultButton != null) {
				OnAutoCategoryClick (defaultButton);
			}
		} 

		if (step == DanceStep.PlayDance) {
			SetColorGray ();
		}
	}

	/// <summary>
	/// Multiplies each material's _Color by 0.7 and forces alpha to 1, so (1, 0.5, 0.2, 0.8)
	/// becomes (0.7, 0.35, 0.14, 1). The light is deactivated while this runs, and
	/// GetComponentsInChildren skips inactive objects by default. Reading Renderer.materials gives
	/// per-renderer instances, which are written back.
	/// </summary>
	void SetColorGray()
	{
		if (environmentParent == null)
			return;

		m_Scene_light.SetActive(false);

		Renderer[] renderers = environmentParent.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) {
			Material[]	materials = r.materials;
			foreach (Material mm in materials) {
				if (!mm.HasProperty ("_Color")) {
					continue;
				}
				var color = mm.GetColor ("_Color");

				var color_desaturate = color * 0.7f;
				color_desaturate.a = 1;
				mm.SetColor ("_Color", color_desaturate);
			}
			r.materials = materials;
		}

		m_Scene_light.SetActive(true);
	}

	#endregion
}
