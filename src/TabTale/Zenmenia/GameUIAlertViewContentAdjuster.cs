/*
 * Fills an alert's title, message and button labels and lays out one or two buttons horizontally.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameUIAlertViewContentAdjuster : MonoBehaviour 
	{
		public Text title;
		public Text message;
		public Text buttonOne;
		public Text buttonTwo;
		public float buttonOffsetX = 112f;


		public void UpdateContent(string pTitle, string pMessage, string pButtonOne, string pButtonTwo)
		{
			title.text = pTitle;
			message.text = pMessage;
		
			buttonOne.text = pButtonOne;

			// Positions are set on each label's parent, taken as the button object.
			var _buttonOneTrans = buttonOne.transform.parent;
			var _buttonTwoTrans = buttonTwo.transform.parent;

			if(string.IsNullOrEmpty(pButtonTwo))
			{
				_buttonTwoTrans.gameObject.SetActive(false);

				var _pos = _buttonOneTrans.localPosition;
				_pos.x = 0;
				_buttonOneTrans.localPosition = _pos;
			}
			else
			{
				buttonTwo.text = pButtonTwo;

				var _pos = _buttonOneTrans.localPosition;
				// With the default offset of 112, the buttons sit at x = -112 and x = 112, and
				// button two takes button one's y and z.
				_pos.x = -buttonOffsetX;
				_buttonOneTrans.localPosition = _pos;

				_pos.x = buttonOffsetX;
				_buttonTwoTrans.localPosition = _pos;
			}

		}
	}
}
