/*
 * One row of a ranking list showing a video record: name, fan count, avatar, a new badge and a
 * rank number. Awake routes the child CCButtons to one click handler and keeps the enter, name and
 * video buttons by ButtonID. SetData fills the row for another entry. SetCharacterData fills it
 * for the player's own character, using GameData and its snapshot. Clicking a foreign entry plays
 * its video and clears its new flag; clicking the player's own name opens the naming popup and
 * applies the name once it is sent back.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;
using strange.extensions.mediation.impl;

public class RankItemButton : CCButton
{
    [SerializeField]
    private int m_index;
    public int Index { get { return m_index; } set { m_index = value; } }

    [SerializeField]
    private Image m_HeadIcon;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_Score;
	[SerializeField]
    private GameObject m_NewIcon;
    [SerializeField]
    private Sprite m_SelectedSprite;
    [SerializeField]
    private Sprite m_NormalSprite;

	RecordVideoData m_ItemData;

	protected Image m_Bg;

	[Inject]
	public FaceMorphNameSignal m_NameSingal { get; set; }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_NameSingal.RemoveListener(SetCharacterName);
	}
	RankNumber m_RankNumber;
	CCButton m_FaceEnterButton;
    CCButton m_NameButton;
    CCButton videoButton;

	protected override void Awake()
	{
		base.Awake();

		// The row is itself a CCButton and GetComponentsInChildren includes it, so its own onClick
		// is replaced as well.
		CCButton[]  _buttons = this.GetComponentsInChildren<CCButton>();
		foreach (CCButton _button in _buttons)
		{
			_button.onClick = OnButtonClick;

			if (_button.ButtonID == GameButtonID.Rank_Morph_Enter)
			{
				m_FaceEnterButton = _button;
			}
			else if (_button.ButtonID == GameButtonID.Morph_Name)
			{
				m_NameButton = _button;
			}
            else if (_button.ButtonID == GameButtonID.Rank_Video)
            {
                videoButton = _button;
            }

		} 
	}


	//for character的生成按钮
	public void SetButtonEnable(bool enable)
	{ 
        m_NameButton.SetEnable(enable);
		m_FaceEnterButton.SetEnable(enable);
	}


    //普通实例的头像按钮
	public void SetNameButtonEnbale(bool enable)
	{
        m_NameButton.SetEnable(enable);
	}



    public void SetData(RecordVideoData data)
	{
		m_ItemData = data;
		m_NameText.text = data.showName;
		m_Score.text = data.fansNum.ToString();
        m_NewIcon.SetActive(data.isNew);

		// The background Image is looked up on the first fill and reused afterwards.
		if (m_Bg == null)
		{
		    m_Bg = GetComponent<Image>();
		}

        UpdateIcon();
	    m_Bg.sprite = m_NormalSprite;
	}

	public void SetCharacterData(RecordVideoData data)
	{
		m_ItemData = data;
		m_NameText.text = GameData.Instance.CharacterName;
		m_Score.text = GameData.Instance.CharacterFans.ToString();
		if (m_Bg == null)
		{
		    m_Bg = GetComponent<Image>();
		}
		// The selected sprite marks the player's own row.
		m_Bg.sprite = m_SelectedSprite;

        string path = CharacterSnapshotControl.SnapShotPath(SnapshotPath.Character);
        // The snapshot is shown at 55 by 55, raised 4 units; UpdateIcon restores 66 by 66 and y 0
        // when the row is filled as a normal entry.
        CCTool.SetImageSprite(m_HeadIcon, path, new Vector2(55, 55));
        m_HeadIcon.transform.SetLocal_Y(4);
	    UpdateNewIcon();
	}
    void UpdateNewIcon()
    {
        if (m_ItemData == null)
        {
            m_NewIcon.SetActive(false);
            return;
        }
        // Without data the badge stays hidden.
        m_NewIcon.SetActive(m_ItemData.isNew);
    }


    public void UpdateIcon()
	{
        m_HeadIcon.SetSprite(m_ItemData.avatarImage, false);
        m_HeadIcon.transform.SetLocal_Y(0);
        m_HeadIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(66, 66);
	}

	protected override void OnButtonPress(bool press)
	{
		Vector3 scale = Vector3.one;
		// Pressing stretches the row vertically by 10 percent; releasing sets the scale back to
		// one.
		scale.y = press ? 1.1f : 1;

		this.transform.localScale = scale; 
	}

	public void SetNumber(int number)
	{
		// The RankNumber child is looked up once and cached; if there is none, SetNumber does
		// nothing.
		if (m_RankNumber == null)
		{
			m_RankNumber = GetComponentInChildren<RankNumber>();
		}

		if (m_RankNumber != null)
		{
			m_RankNumber.SetNumber(number);
		}
	}

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
    }

    private void OnButtonClick(CCButton button)
	{
		if (button == m_FaceEnterButton)
		{
			GameMainController.EnterScene(GameSceneID.FaceMorph);
		}
        else if (button == m_NameButton)
        {
            // An entry that is not the player's own plays its video; the player's own row and rows
            // without data go on to naming.
            if(m_ItemData != null && !m_ItemData.isMy)
            {
				PartyData.Instance.playRecordVideoByVideoDataSignal.Dispatch(m_ItemData);
                // The new flag is cleared on the shared record, passed to SaveNewVideosData, and
                // the badge is refreshed.
                m_ItemData.isNew = false;
				VideoData.Instance.SaveNewVideosData();
                UpdateNewIcon();
                return;
            }

			GameMainController.Instance.ShowPopup("FaceMorphNamePop");
			// AddOnce subscribes for the next name only; RemoveListeners drops the handler if the
			// row is torn down before a name arrives.
			m_NameSingal.AddOnce(SetCharacterName);
		}
        else if (button == videoButton && m_ItemData!=null)
        {
			PartyData.Instance.playRecordVideoByVideoDataSignal.Dispatch(m_ItemData); 
            m_ItemData.isNew = false;
			VideoData.Instance.SaveNewVideosData();
            UpdateNewIcon();
        }
    }

	/// <summary>
	/// Stores the name in GameData as well as showing it in the row.
	/// </summary>
	public void SetCharacterName(string _name)
	{
		TabTale.Zenmenia.GameData.Instance.CharacterName = _name;
		this.m_NameText.text = _name;
	}

}

public class RankItemData
{
    public int icon_index;
    public string character_name;
    public int score;
	public bool isNew;
}
