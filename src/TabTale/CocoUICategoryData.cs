/*
 * Plain settings for one UI category: its target scene, its prefabs, its item types, its grid
 * layout, and camera and character positions.
 */
using UnityEngine;

namespace TabTale
{
    namespace Zenmenia
    {
        /// <summary>
        /// Fields are public and unchecked; itemGrideSpace starts at 20 on y, and the other fields
        /// start at their type defaults.
        /// </summary>
        public class CocoUICategoryData
        {
            public GameSceneID targetSceneId;
            
            //UI的名字
            public string categoryName;

            //主画布类的预制
            public string categoryPrefabName;

            //画布上的所有可点击物品预制
            public string itemPrefabName;

            //物品的类型
            public AssetCategoryType[] assetCategoryTypes;
            
            //单品大小
            public Vector2 itemGrideCellVec;

            //单品间隔
            public Vector2 itemGrideSpace = Vector2.up * 20;

            public Vector3 cameraPos;

            public Vector3 characterPos;

            public bool canChangeColor;
        }
    }
}
