/*
 * Groups recorded dance video data in one last-entry field and two lists; GetCharacterData returns
 * the final element of myDanceVideoData.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllVideos{
    public RecordVideoData lastDanceVideoData = null;

    public List<RecordVideoData> myDanceVideoData = new List<RecordVideoData>();
    public List<RecordVideoData> rankVideoData = new List<RecordVideoData>();

    public RecordVideoData GetCharacterData()
    {
        // An empty list yields null; otherwise the last-added element is returned, e.g. index 2
        // when Count is 3.
        if (myDanceVideoData.Count > 0)
        {
            return myDanceVideoData[myDanceVideoData.Count - 1];
        }
        return null;
    }
}
