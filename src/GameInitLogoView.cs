/*
 * Shows this logo only when its IsChinese flag matches the device language. Start detects the
 * language, then keeps the logo at the scale it had at start if they match and collapses it to
 * zero if they don't. Android reads a language code string by prefix, other platforms use
 * Application.systemLanguage, and any unrecognized language counts as English.
 */
using System;
using UnityEngine;
using TabTale;

public class GameInitLogoView : GameView
{
    public bool IsChinese;
    Vector3 recordScale;

	protected override void OnRegister()
	{
		base.OnRegister();
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister();
	}

    void Start()
    {
        // Saved before any change, so a matching logo keeps the size set in the scene.
        recordScale = this.transform.localScale;
        GameLanguage language = GameLanguage.English;
        RuntimePlatform platform = Application.platform;
        if(platform == RuntimePlatform.Android)
        {
            string languageSetting = CocoCommonAndroid.GetCurrentLanguage();
            
            // Prefixes are tested in order, so zh_CN maps to Simplified, zh_TW and zh_HK map to
            // Traditional, and other zh codes such as zh_SG fall through to English.
            if (languageSetting.StartsWith("zh_CN"))
            {
                language = GameLanguage.ChineseSimplified;
            }
            else if (languageSetting.StartsWith("ja"))
            {
                language = GameLanguage.Japanese;
            }
            else if (languageSetting.StartsWith("ko"))
            {
                language = GameLanguage.Korean;
            }
            else if (languageSetting.StartsWith("zh_TW") || languageSetting.StartsWith("zh_HK"))
            {
                language = GameLanguage.ChineseTraditional;
            }
            else if (languageSetting.StartsWith("ru"))
            {
                language = GameLanguage.Russia;
            }
        }
        else
        {
            SystemLanguage systemLanguage = Application.systemLanguage;
            switch (systemLanguage)
            {
                case SystemLanguage.English:
                    language = GameLanguage.English;
                    break;
                // SystemLanguage.Chinese maps to Simplified; the specific Simplified and
                // Traditional values map to their own languages.
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    language = GameLanguage.ChineseSimplified;
                    break;
                case SystemLanguage.ChineseTraditional:
                    language = GameLanguage.ChineseTraditional;
                    break;
                case SystemLanguage.Japanese:
                    language = GameLanguage.Japanese;
                    break;
                case SystemLanguage.Korean:
                    language = GameLanguage.Korean;
                    break;
                case SystemLanguage.Russian:
                    language = GameLanguage.Russia;
                    break;
                default:
                    language = GameLanguage.English;
                    break;
            }
        }
        // Both Chinese variants count as Chinese. On a zh_TW device, a logo with IsChinese true is
        // shown and one with IsChinese false is hidden; an English device does the reverse.
        if (language == GameLanguage.ChineseSimplified || language == GameLanguage.ChineseTraditional)
        {
            if (IsChinese)
            {
                this.transform.localScale = recordScale;
            }
            else
            {
                this.transform.localScale = Vector3.zero;
            }
        }
        else
        {
            if (!IsChinese)
            {
                this.transform.localScale = recordScale;
            }
            else
            {
                this.transform.localScale = Vector3.zero;
            }
        }
    }
}
