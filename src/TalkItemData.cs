/*
 * Holds the data for one talk bubble: character, side, the localization key for the message, the
 * icon name, and flags for the go button, auto hide and the timed close. The factories differ only
 * in their flags: CreateKeepData turns off autoDestory, and CreateGoData also turns on the go
 * button.
 */
using UnityEngine;

public class TalkItemData
{
	public TalkCharacterID ID;
	public TalkDirection Direction;
	public string msg;
	public string icon;
	public bool addGoButton;
	public bool autoHide = false;

	/// <summary>
	/// When true, TalkGuideItem's Guide closes the bubble on its own after about 8 s; the plain
	/// constructor leaves it true.
	/// </summary>
	[SerializeField] public bool autoDestory = true;

	public TalkItemData(TalkCharacterID _ID,TalkDirection _Direction,string _msg,string _icon = "")
	{
		ID = _ID;
		Direction = _Direction;
		msg = _msg;
		icon = _icon;

	}
	public static TalkItemData CreateKeepData(TalkCharacterID _ID,TalkDirection _Direction,string _msg,string _icon = "")
	{
		TalkItemData data = new TalkItemData(_ID,_Direction,_msg,_icon);
		data.SetAutoDestoryEnable(false);
		return data;
	}

	public static TalkItemData CreateGoData(TalkCharacterID _ID,TalkDirection _Direction,string _msg,string _icon = "")
	{
		TalkItemData data = new TalkItemData(_ID,_Direction,_msg,_icon);
		data.SetAutoDestoryEnable(false);
		data.addGoButton = true;

		return data;
	}

	public void SetAutoDestoryEnable(bool enable)
	{
		autoDestory = enable;
	}

	/// <summary>
	/// Gets the prefab name.
	/// </summary>
	/// <returns>The prefab name.</returns>
	public string GetPrefabsName()
	{
		string path = string.Empty;
		// Each character and direction maps to its own prefab name; Character_004 always uses the
		// left prefab, and any other ID returns an empty string.
		switch(ID)
		{
			case TalkCharacterID.Character_001:
				if(Direction == TalkDirection.Left)
					path = "talk_left_001";
				else path = "talk_right_001";
			break;

			case TalkCharacterID.Character_002:
				if(Direction == TalkDirection.Left)
					path = "talk_left_002";
				else path = "talk_right_002";
			break;

			case TalkCharacterID.Character_002_02:
				if(Direction == TalkDirection.Left)
					path = "talk_left_002_02";
				else path = "talk_right_002_02";
			break;

			case TalkCharacterID.Character_003:
			if(Direction == TalkDirection.Left)
				path = "talk_left_003";
				else path = "talk_right_003";
			break;

			case TalkCharacterID.Character_004:
				path = "talk_left_004";
				break;

		}
		return path;
	}

}
