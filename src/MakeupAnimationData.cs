/*
 * Picks the next face animation for the makeup scene's character: mostly the standby clip, with a
 * pose clip now and then. The constructor fills both clip lists from GameData and finds the
 * MakeupUIControl on the "SceneManager" object. GetNextAnimData reads that control's selected
 * category button on every call, so a category must already be selected before the first call.
 */
using System;
using UnityEngine;
using TabTale.Zenmenia;

public class MakeupAnimationData : ISceneAnimationData
{
	private System.Collections.Generic.List<CCAnimationData> m_basicData;
	private System.Collections.Generic.List<CCAnimationData> m_PoseData;
	private int random_count;

    private MakeupUIControl UIControll;
    public MakeupAnimationData()
	{
        Init();
        UIControll = GameObject.Find("SceneManager").GetComponent<MakeupUIControl>();
    }
    private void Init(){
      GameData gameData = GameData.Instance;
      m_basicData = new System.Collections.Generic.List<CCAnimationData>{gameData.CA_Makeup_face_standby};
      m_PoseData = new System.Collections.Generic.List<CCAnimationData>{gameData.CA_Makeup_face_hi, gameData.CA_Makeup_face_see, gameData.CA_Makeup_face_look, gameData.CA_Makeup_face_happylook, gameData.CA_Makeup_face_sing};
    }

    private bool _skip_pos;
    public void skipPos(bool _b){
        _skip_pos = _b;
    }

    private int count;
	public CCAnimationData GetNextAnimData()
	{
        // While eyelashes are being edited the standby clip is returned on every call, and count
        // is left unchanged.
        if (UIControll.m_SelectedCategoryButton.Data.type == MakeupCategoryType.Eyelash)
              return m_basicData[0];
        
        // This gives three standby clips, then a pose: calls 1 to 3 raise count to 3, and call 4
        // resets it to 0 and falls through to pick a pose.
        if(count<3){
            count++;
            return m_basicData[0];
        }
        count = 0;

        // The integer overload of Random.Range excludes its upper bound, so only entries 0 to 3 of
        // the pose list can be returned.
        return m_PoseData[UnityEngine.Random.Range(0,4)];
    }


	public CCAnimationData GetTouchData(CharacterPart part)
    {
        // Returns null for every part.
        return null;
	}
}
