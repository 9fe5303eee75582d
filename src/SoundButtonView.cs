/*
 * Keeps the toggle in sync with the global sound setting: Start loads the setting and reapplies
 * it, and each click writes back isOn as the base handler leaves it.
 */
using UnityEngine;
using TabTale;

public class SoundButtonView : CCToggleButton
{
    protected override void Start()
    {
        base.Start();

        isOn = CCSound.GetSoundEnable();
        UpdateSprite();

        CCSound.SetSoundEnable(isOn);
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();//先做动画
        
        CCSound.SetSoundEnable(isOn);
    }
}
