/*
 * Shows whether the edit guide is marked finished and, on the confirm button, marks it finished
 * and switches to the finished message.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoverpageTestPopup : CCPopupView {

	[SerializeField] Text m_Msg;

	protected override void Start()
	{
		base.Start();

		m_Msg.text = CCBehavior.EditFlowFinished ? "新手引导： 已跳过" : "新手引导： 未跳过";
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);

		if(button.ButtonID == GameButtonID.Popup_Sure)
		{
			CCBehavior.SetEditGuideFinished();
			m_Msg.text = "新手引导： 已跳过";
		}
	}
}
