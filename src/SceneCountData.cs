using System.Collections.Generic;

/// <summary>
/// How many times each scene has been completed (its progress bar filled). The counts are kept in
/// the records under "scene_complete_count_&lt;scene&gt;" once the game's main controller is up,
/// and only in memory before that.
/// </summary>
public class SceneCountData
{
    private const string RecordKey = "scene_complete_count_";

    public static readonly SceneCountData Instance = new SceneCountData();

    private readonly Dictionary<GameSceneID, int> m_Counts = new Dictionary<GameSceneID, int>();

    public void Add(GameSceneID sceneID)
    {
        int count = Get(sceneID) + 1;
        m_Counts[sceneID] = count;
        if (GameMainController.Instance != null)
        {
            GameMainController.Record.SetData(RecordKey + sceneID, count);
        }
    }

    public int Get(GameSceneID sceneID)
    {
        int count;
        if (!m_Counts.TryGetValue(sceneID, out count) && GameMainController.Instance != null)
        {
            count = GameMainController.Record.GetInt(RecordKey + sceneID);
            m_Counts[sceneID] = count;
        }
        return count;
    }
}
