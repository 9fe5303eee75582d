/*
 * Party screen panel that shows one category layer of effect buttons at a time and spawns the
 * chosen effect prefabs. Category buttons under m_CategoryRoot report to OnCategoryClick, which
 * marks the selection and calls SetLayer. SetLayer slides the old layer out and the new one in,
 * then wires its PartyEffectButtons to OnItemClick. OnItemClick loads the effect under
 * effectParent, tracks it in showEffectDic so repeats and lights can be controlled, and reports it
 * through OnSelectEffect. Dance step signals slide the panel and pause button in or out, and
 * during the first party guide hand hints point at the next thing to tap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class PartyEffectControl : GameView
{
    [SerializeField]
    private GameObject m_BodyEffect;
    [SerializeField]
    private GameObject m_SceneEffect;
    [SerializeField]
    private GameObject m_SceneLight;
    [SerializeField]
    private GameObject m_Interactive;

    [SerializeField]
    private GameObject m_CategoryRoot;

    private GameObject m_SelectedLayer;
    private PartyCategoryButton m_SelectedCategoryButton;

    [Inject]
    public PartyStepControlSignal partyStepSignal { get; set; }

    [SerializeField]
    private GameObject mainPanel;
    [SerializeField]
    private GameObject PauseButton;

    [SerializeField]
    private GameObject m_BackButton;

    /// <summary>
    /// Live spawned effects by key: "effect_{category}_{index}" for most categories and a single
    /// "Light" entry for scene lights. Created in AddListeners and emptied, destroying its objects,
    /// in RemoveListeners.
    /// </summary>
    private Dictionary<string, GameObject> showEffectDic;

    [SerializeField]
    private Transform effectParent;

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    /// <summary>
    /// Scene-effect category button, found in InitCategories and auto-clicked when dancing starts
    /// during the first guide.
    /// </summary>
    private PartyCategoryButton danceeffectButton;

    public Action<PartyItemButton> onItemClick = (t) => { };

    private Coroutine m_MoveCoroutine;


    public Action<PartyCategory, int> OnSelectEffect;

    /// <summary>
    /// True once the guide flag "firstguide_map_party" is no longer enabled in the game record.
    /// </summary>
    private bool GuideOver
    {
        get { return !GameMainController.Instance.gameRecord.GetGuideEnable("firstguide_map_party"); }
    }

    protected override void AddListeners()
    {
        showEffectDic = new Dictionary<string, GameObject>();
        partyStepSignal.AddListener(PartyStepCommond);
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        foreach (var item in showEffectDic.Values)
        {
            if(item!=null)
                Destroy(item);
        }
        showEffectDic.Clear();
        partyStepSignal.RemoveListener(PartyStepCommond);
        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();
        Init();
        // Starts with the panel pushed off to x = 300 and the pause button at x = -63, the same
        // hidden positions PartyStepCommond returns them to.
        CCPosition.SetLocal_X(mainPanel.transform, 300f);
        PauseButton.transform.SetLocal_X(-63);
    }

    public void Init()
    {
        InitCategories();
    }

    private void InitCategories()
    {
        var buttons = m_CategoryRoot.GetComponentsInChildren<PartyCategoryButton>();
        foreach (var item in buttons)
        {
            item.onCategoryClick = OnCategoryClick;

            if (item.category == PartyCategory.SceneEffect)
            {
                danceeffectButton = item;
            }
        }
    }

    private GameObject GetLayer(PartyCategory category)
    {
        switch (category)
        {
            case PartyCategory.BodyEffect:
                return m_BodyEffect;
            case PartyCategory.SceneEffect:
                return m_SceneEffect;
            case PartyCategory.SceneLight:
                return m_SceneLight;
            case PartyCategory.Interactive:
                return m_Interactive;
            default:
                return null;
        }
    }

    private void OnCategoryClick(PartyCategoryButton button)
    {
        // Re-clicking the current category does nothing, so the layer is not re-animated.
        if (button == m_SelectedCategoryButton)
            return;

        if(!GuideOver)
        {
            GameMainController.Guide.HideHandClick();
        }

        if (m_SelectedCategoryButton != null)
            m_SelectedCategoryButton.Selected = false;
        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;

        SetLayer(button.category);
    }

    private void SetLayer(PartyCategory category)
    {
        var layer = GetLayer(category);
        // GetLayer returns null for categories without a layer; if no layer was selected yet
        // either, this returns early.
        if (layer == m_SelectedLayer)
            return;

        float waitTime = 0;
        if (m_SelectedLayer != null)
        {
            LeanTween.cancel(m_SelectedLayer);
            // Exit time scales with distance to 131 at 0.3 s per 130 units: from x = 0 it is 131 /
            // 130 * 0.3 ≈ 0.30 s.
            float time = Mathf.Abs(m_SelectedLayer.transform.localPosition.x - 131f) / 130f * 0.3f;
            LeanTween.moveLocalX(m_SelectedLayer, 131f, time).setEase(LeanTweenType.easeInSine).setOnComplete(
                () =>
                {
                    m_SelectedLayer.gameObject.SetActive(false);
                    m_SelectedLayer = layer;
                    layer.transform.SetLocal_X(131f);
                    layer.gameObject.SetActive(true);
                    LeanTween.moveLocalX(layer, 0, 0.3f).setEase(LeanTweenType.easeInSine);
                });
            // waitTime approximates when the new layer is in place: 0.6 s when swapping, 0.3 s on
            // first show, plus 0.1 s below. The guide hand therefore appears after 0.7 s or 0.4 s.
            waitTime += 0.6f;
        }
        else
        {
            m_SelectedLayer = layer;
            layer.transform.SetLocal_X(131f);
            layer.gameObject.SetActive(true);
            LeanTween.moveLocalX(layer, 0, 0.3f).setEase(LeanTweenType.easeInSine);
            waitTime += 0.3f;
        }
        waitTime += 0.1f;

        // Handlers are attached right away, even while the layer is still sliding in.
        var items = layer.GetComponentsInChildren<PartyEffectButton>();
        foreach (var item in items)
        {
            item.onEffectClick = OnItemClick;
        }

        if (!GuideOver)
        {
            StartCoroutine(showGuide(waitTime));
        }
    }

    IEnumerator showGuide(float time)
    {
        yield return new WaitForSeconds(time);
        // Points the hand at the first child of the shown layer, so that child should be the
        // button the guide wants tapped.
        GameMainController.Guide.ShowHandClick(m_SelectedLayer.transform.GetChild(0).position);
    }

    private void OnItemClick(PartyCategory category, int index)
    {
        if (!GuideOver)
        {
            GameMainController.Guide.HideHandClick();
        }

        if (!GuideOver)
        {
            CCFlurry.Count("FirstTimeFlow_14_Prom_Dance_Play_Effect_Used");
        }

        string key = string.Empty;
        if (category != PartyCategory.SceneLight)
        {
            key = string.Format("effect_{0}_{1}", (int)category, index);
            // A non-light effect that is still alive is not spawned again; a destroyed object
            // compares equal to null, so once it is gone the same key is reused.
            if (showEffectDic.ContainsKey(key))
            {
                if (showEffectDic[key] != null)
                {
                    return;
                }
            }
        }
        else
        {
            // Scene lights share one key, so choosing a light destroys the previous one and the
            // new one replaces it.
            key = "Light";
            if (showEffectDic.ContainsKey(key))
            {
                if (showEffectDic[key] != null)
                {
                    Destroy(showEffectDic[key]);
                }
            }
        }
        
        
        
        string name = category.GetItemScenePrefabsName(index);
        GameObject effect = CCLoad.LoadGameObject(name, effectParent, true);
        if (effect == null)
            return;
        
        // Stores the new instance under its key, overwriting a destroyed or replaced entry.
        if (!showEffectDic.ContainsKey(key))
        {
            showEffectDic.Add(key, effect);
        }
        else
        {
            showEffectDic[key] = effect;
        }

        ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (var item in particles)
        {
            item.Play();
        }

        var audio = effect.GetComponent<AudioSource>();
        if (audio != null)
            CCSound.Play(effect, false);

        var partyEffects = effect.GetComponent<PartyEffect>();
        // Only effects that follow the character get bound to the main character's transform,
        // which triggers their bone lookup.
        if(partyEffects != null && partyEffects.flowCharacter)
        {
            partyEffects.Flower = m_CharacterManager.MainCharacter.transform;
        }


        if(OnSelectEffect!=null)
            OnSelectEffect(category, index);
    }

    private void PartyStepCommond(DanceStep step)
    {
        // PlayDance slides the panel and pause button into view; any other step slides them back
        // to the hidden positions set in Start.
        bool isplay = step == DanceStep.PlayDance;

        if (isplay)
        {
            LeanTween.moveLocalX(mainPanel, 0f, 0.2f);
            LeanTween.moveLocalX(PauseButton, 63f, 0.2f);
            if(!GuideOver)
                OnCategoryClick(danceeffectButton);
        }
        else
        {
            LeanTween.moveLocalX(mainPanel, 300f, 0.2f);
            LeanTween.moveLocalX(PauseButton, -63f, 0.2f);
        }

        if (step == DanceStep.Finished)
        {
            m_BackButton.SetActive(true);
        }
    }
}
