/*
 * Popup for renaming the character. It shows the stored name and keeps the input text when the
 * confirm button is pressed. It dispatches the name from PlayEnd, so closing without confirming
 * sends the name it started with.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;
using UnityEngine.EventSystems;



public class FacemorphNameControl : CCPopupView
{

	//输入框
	[SerializeField]
	private InputField m_TextName;
	
	private bool isFocused = false;

	private string m_CharacterName;
	#region inject
	[Inject]
	public FaceMorphNameSignal m_NameSingal{ get; set; }
	#endregion

	protected override void Start ()
	{	
		base.Start ();
		m_CharacterName = GameData.Instance.CharacterName;
		m_TextName.text = m_CharacterName;

	}
	#region Touch

	protected override void OnButtonClick (CCButton button)
	{
		base.OnButtonClick (button);
		if (button.ButtonID == GameButtonID.Popup_Sure) {			
			m_CharacterName = m_TextName.text;
			ClosePopup();
		}	
	}

	#endregion

	protected override void PlayEnd ()
	{
		base.PlayEnd ();
		m_NameSingal.Dispatch (m_CharacterName);
	}

	/// <summary>
	/// Raises the popup by 150 units while the input field has focus. isFocused makes each move
	/// happen only when the focus changes.
	/// </summary>
	private void Update(){		
		if (!isFocused) {
			if (m_TextName.isFocused) {
				this.transform.localPosition = new Vector3(0,150,0);
				isFocused = true;
			}			
		} else {
			if(!m_TextName.isFocused){
				this.transform.localPosition = Vector3.zero;
				isFocused = false;
			}
		}
	}
}
