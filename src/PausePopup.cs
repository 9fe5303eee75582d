/*
 * Popup that pauses the game when it starts and resumes it once its closing animation ends. Any
 * child button closes it, and only the one named "LevelScene" may also switch to the map scene.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class PausePopup : CCPopupView
{
	[Inject]
	public GameMainController mainControl{ get; set;}

    [Inject]
    public GameRecordStateModel m_Record { get; set;}

	#region system

	protected override void  Start (){
		// The game is paused before the base Start runs the popup's own setup.
		mainControl.PauseGame();
		base.Start ();


		InitButton ();
		 
	}

	#endregion

	#region ui
	void InitButton()
	{
		CCButton[] btns =  GetComponentsInChildren<CCButton> ();
		foreach (var but in btns) {
			but.onClick = OnButtonClick;
		}
	}

	void OnButtonClick( CCButton but )
	{
		ClosePopup();
		if (but.name.Equals ("LevelScene")) {
            // The map is entered only while the "firstguide_map_party" guide flag reads false.
            if (!m_Record.GetGuideEnable("firstguide_map_party"))
                GameMainController.EnterScene(GameSceneID.Map);
		}
	}

	#endregion
	protected override void PlayEnd (){
		base.PlayEnd ();
		// Resuming in PlayEnd ties the pause to the full lifetime of the popup, whichever button
		// closed it.
		mainControl.ResumeGame();
	}
}
