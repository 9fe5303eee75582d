/*
 * Plays a story script as dialogue bubbles: PlayTalk loads the lines for a key from StoryData, and
 * PlayNext steps through them, keeping at most one bubble per side. A bubble reports its end
 * through OnFinished, which calls PlayNext when auto-advance is on; the Next button and the back
 * key only hide the current message. After the last line, one call hides the remaining bubbles,
 * and a later call fires onFinished once and, by default, destroys the view.
 */
using UnityEngine;
using TabTale;
using System;
using System.Collections.Generic;

public class TalkGuideControl : CCGameView
{
    [SerializeField]
    private GameObject m_NextButton;

    [SerializeField]
	private Transform m_LeftRoot;

	[SerializeField]
	private Transform m_rightRoot;

	public Transform m_Canvas;

    private List<TalkItemData> m_Datas;

    private TalkGuideItem m_CurItem;

    private TalkGuideItem m_LeftItem;

	private TalkGuideItem m_RightItem;

	private int m_Index = 0;

    /// <summary>
    /// When true, the view destroys itself after onFinished runs.
    /// </summary>
    private bool m_IsAutoDesory = true;

    private bool m_AutoNext = true;

	/// <summary>
	/// Keeps onFinished from firing twice once the script is done.
	/// </summary>
	private bool m_Finished = false;

	public Action onFinished = () => { };

    public Action onGoClick = () => { };

	public static TalkGuideControl Create()
	{
        // Loaded from the talk_guide resource through CCLoad.
        TalkGuideControl guideCtrl = CCLoad.Load<TalkGuideControl>("talk_guide");
		return guideCtrl;
	}

    public void SetAutoDestory(bool enable)
    {
        m_IsAutoDesory = enable;
    }

    public void SetAutoNext(bool enable)
    {
        m_AutoNext = enable;
    }
	protected override void Awake ()
	{
		base.Awake();
        // Next is wired to the first CCButton found on this object or its children.
        this.GetComponentInChildren<CCButton>().onClick = OnNextClick;
	}

	private TalkItemData GetItemData(int index)
	{
		if (index < 0 || index >= m_Datas.Count)
		{
			return null;
		}
		return m_Datas[index];
	}

	public void Hide()
	{
		if (m_LeftItem != null)
		{
			m_LeftItem.Hide();
			m_LeftItem = null;
		}

		if (m_RightItem != null)
		{
			m_RightItem.Hide();
			m_RightItem = null;
		}
	}

	/// <summary>
	/// This overload keeps whatever onFinished was set before.
	/// </summary>
	public void PlayTalk(string storykey)
	{
        m_NextButton.SetActive(true);
		m_Index = 0;
		m_Finished = false;
		m_Datas = StoryData.Instance.GetStory(storykey);
		PlayNext();
	}

	public void PlayTalk(string storykey, Action finishedAction)
    {
        m_NextButton.SetActive(true);
		m_Index = 0;
		m_Finished = false;
		m_Datas = StoryData.Instance.GetStory(storykey);
		onFinished = finishedAction;
		PlayNext();
	}

    private void OnNextClick(CCButton button)
    {
        if (m_CurItem != null)
        {
            m_CurItem.HideMsg();
        }
    }

	public void PlayNext()
	{
		TalkItemData nextData = GetItemData(m_Index);
		if (nextData == null)
		{
			// While bubbles are still shown, this call only hides them; the finish branch runs on
			// a later call once both sides are empty.
			if (m_LeftItem != null || m_RightItem != null)
			{
				if (m_LeftItem != null)
				{
					m_LeftItem.Hide();
					m_LeftItem = null;
				}

				if (m_RightItem != null)
				{
					m_RightItem.Hide();
					m_RightItem = null;
				}
			}
			else
			{
				if (m_Finished)
				{
					return;
				}

                m_NextButton.SetActive(false);
				if (onFinished != null)
				{
					onFinished();
				}

				m_Finished = true;

                if (m_IsAutoDesory)
                {
				    Destroy(gameObject);
                }
			}
			return;
		}

		// While the current bubble is animating, the call returns with m_Index unchanged, so a
		// later call shows the same line.
		if (m_CurItem != null && m_CurItem.InAction)
		{
			return;
		}

		// Same side with the same character: the line continues in the existing bubble. Same side
		// with a different character: the old bubble is only hidden and m_Index is not advanced,
		// so the next call creates the new bubble. For example, a left line while only a right
		// bubble is shown creates a left bubble and leaves the right one.
		if (nextData.Direction == TalkDirection.Left && m_LeftItem != null)
		{
			if (m_LeftItem.ItemData.ID == nextData.ID && m_LeftItem.ItemData.Direction == nextData.Direction)
			{
				m_LeftItem.ShowMsg(nextData);
				m_Index += 1;
				m_CurItem = m_LeftItem;
                // The speaking side's root goes to sibling index 1; a line with addGoButton moves
                // m_LeftRoot to index 100.
                m_LeftRoot.SetSiblingIndex(1);
				if(nextData.addGoButton)
				{
						m_LeftRoot.SetSiblingIndex(100);
				}
				return;
			}
			else
			{
				m_LeftItem.Hide();
				m_LeftItem = null;
			}
		}
		else if (nextData.Direction == TalkDirection.Right && m_RightItem != null)
		{
			if (m_RightItem.ItemData.ID == nextData.ID && m_RightItem.ItemData.Direction == nextData.Direction)
			{
				m_RightItem.ShowMsg(nextData);
				m_Index += 1;
				m_CurItem = m_RightItem;
                m_rightRoot.SetSiblingIndex(1);
				if(nextData.addGoButton)
				{
					m_LeftRoot.SetSiblingIndex(100);
				}
				return;
			}
			else
			{
				m_RightItem.Hide();
				m_RightItem = null;
			}
		}
		else
		{
			m_Index += 1;

			if (nextData.Direction == TalkDirection.Left)
			{
				TalkGuideItem item = TalkGuideItem.Create(nextData, m_LeftRoot);
				item.OnFinished = OnTalkFinished;
	            item.OnGoClick = onGoClick;
				item.Show();
				m_CurItem = item;
				m_LeftItem = item;

	            m_LeftRoot.SetSiblingIndex(1);
				if(nextData.addGoButton)
				{
					m_LeftRoot.SetSiblingIndex(100);
				}
			}
			else
			{
				TalkGuideItem item = TalkGuideItem.Create(nextData, m_rightRoot);
				item.OnFinished = OnTalkFinished;
	            item.OnGoClick = onGoClick;
				item.Show();
				m_CurItem = item;
				m_RightItem = item;

	            m_rightRoot.SetSiblingIndex(1);
				if(nextData.addGoButton)
				{
					m_LeftRoot.SetSiblingIndex(100);
				}
			}
		}
	}

	private void OnTalkFinished()
	{
        if (m_AutoNext)
        {
		    PlayNext();
        }
	}

    protected override bool OnBackButtonPress ()
    {
        // The back key acts as the Next button and always reports the press as handled.
        OnNextClick(null);
        return true;
    }
}
