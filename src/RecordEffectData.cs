/*
 * Plain holder pairing a time index with an effect's category and item index.
 */
using UnityEngine;

public class RecordEffectData
{
    public int timeIndex;
    public PartyCategory category;
    public int index;

    public RecordEffectData(int pIndex, PartyCategory mcategory,int mindex)
    {
        timeIndex = pIndex;
        category = mcategory;
        index = mindex;
    }

}
