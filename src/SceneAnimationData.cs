/*
 * Two ISceneAnimationData sources of animation clips: CCSceneAnimationData answers every idle and
 * touch request with one standby clip set through SetStanbyData, while SceneAnimationData reads
 * clips from GameData.Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;

public class CCSceneAnimationData : ISceneAnimationData
{

    public CharacterAniStatus mStatus;
    public CCAnimationData Basic_StandBy;

    public CCSceneAnimationData()
    {
    }

    public CCAnimationData GetNextAnimData()
    {
        // Null until SetStanbyData is called.
        return Basic_StandBy;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return Basic_StandBy;
    }

    public void SetStanbyData(CCAnimationData _StandBy)
    {
        Basic_StandBy = _StandBy;
    }

}

public class SceneAnimationData : ISceneAnimationData
{

    private List<CCAnimationData> m_basicData;
    private List<CCAnimationData> m_PoseData;
    private int random_count;


    public SceneAnimationData()
    {
        Init();
    }

    /// <summary>
    /// Fills the lists at construction, so GameData.Instance must be ready when this object is
    /// created.
    /// </summary>
    private void Init()
    {
        GameData gameData = GameData.Instance;
        // 기본 행동 
        m_basicData = new List<CCAnimationData>()
        {
            gameData.CA_Basic_Standby,
        };

        // 포즈 
        m_PoseData = new List<CCAnimationData>()
        {
            gameData.CA_Basic_Pose_01,
            gameData.CA_Basic_Pose_02,
            gameData.CA_Basic_Pose_03,
        };

    }

    public CCAnimationData GetNextAnimData()
    {
        // Always the single standby clip, so idle never varies.
        return m_basicData[0];
    }

    /// <summary>
    /// Maps body, head and each foot to its own touch or hit clip; any other part, including None,
    /// returns null.
    /// </summary>
    public CCAnimationData GetTouchData(CharacterPart part)
    {
        GameData gameData = GameData.Instance;

        switch (part)
        {

            case CharacterPart.Body:
                return gameData.CA_Touch;
            case CharacterPart.Head:
                return gameData.CA_Hit_Head;
            case CharacterPart.Left_Foot:
                return gameData.CA_Hit_Foot_L;
            case CharacterPart.Right_Foot:
                return gameData.CA_Hit_Foot_R;
            default:
                return null;
        }
    }

}
