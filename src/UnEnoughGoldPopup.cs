/*
 * Shows the not-enough-gold popup. Init gives every child button the same click handler, puts a
 * particle effect and sound on the Sure button, and logs that the popup appeared with the current
 * scene. A click closes the popup, and once the delayed close runs, the False button opens the
 * mini store while every other close is logged as a plain close.
 */
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class UnEnoughGoldPopup : CCPopupView
{
    protected override void Init()
    {
        // Includes buttons nested at any depth under the popup.
        CCButton[] buttons = transform.GetComponentsInChildren<CCButton>();

        for (int i = 0; i < buttons.Length; ++i)
        {
            buttons[i].onClick = OnButtonClick;
            if (buttons[i].ButtonID == GameButtonID.Popup_Sure)
            {
                GameObject obj = CCLoad.LoadGameObject("particle_getfree", buttons[i].transform, true);
                obj.transform.localScale = new Vector3(120f, 70f, 0);
                CCSound.Play(GameAudioType.Button_Open);
            }
        }


        CCSound.Play(GameAudioType.Button_Normal);

        CCFlurry.CountWithLuanchInfo("Not_Enough_Coins_PopUp", "Scene", CCFlurry.SceneName(GameData.Instance.CurSceneID));
    }

    private bool mBtnClick = false;
    private bool mGoContest = false;
    private bool mShowMinistore = false;

    protected override void OnButtonClick(CCButton button)
    {
        // Only the first click is handled. Nothing shown resets mBtnClick, so later clicks on this
        // instance are ignored.
        if (mBtnClick)
            return;

        mBtnClick = true;

        switch (button.ButtonID)
        {
            case GameButtonID.Popup_Sure:

				ClosePopup();
				mGoContest = true;
				break;

            case GameButtonID.Popup_False:

				ClosePopup();
                mShowMinistore = true;
                
                break;

            default:

                base.OnButtonClick(button);

                break;
        }
    }

    public override void OnDelayClose()
    {
        base.OnDelayClose();

        // Only the Popup_False button sets this flag. The Sure button and any other way of closing
        // log the close event instead.
        if (mShowMinistore)
        {
            CCFlurry.CountWithLuanchInfo("Not_Enough_Coins_PopUp_GetNow", "Scene", CCFlurry.SceneName(GameData.Instance.CurSceneID));

            m_MainCtrl.ShowPopup(PlayerKey.Store_MiniStore, IModalMaskType.NonMasked);
        }
		else
			CCFlurry.CountWithLuanchInfo("Not_Enough_Coins_PopUp_Close", "Scene", CCFlurry.SceneName(GameData.Instance.CurSceneID));
    }
}
