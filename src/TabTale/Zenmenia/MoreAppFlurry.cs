/*
 * Logs a Flurry "More_Apps" click, labeled Map or Cover_Page after the current scene; in any other
 * scene OnClick records nothing.
 */
using System;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
    public class MoreAppFlurry : GameView
    {
        [Inject]
        public GameData gameData { get; set; }

        public void OnClick()
        {
            if (gameData.CurSceneID == GameSceneID.Map)
            {
                CCFlurry.Count ("Map", "Clicks", "More_Apps");
            }
            else if (gameData.CurSceneID == GameSceneID.CoverPage)
            {
                CCFlurry.Count ("Cover_Page", "Clicks", "More_Apps");
            }
        }
    }
}
