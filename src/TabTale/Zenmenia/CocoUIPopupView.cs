/*
 * A popup that, when registered, shows its gray background and grows from 1% to full scale over
 * 0.3 s with an overshooting ease. If handleDisappear is set, DisappearPopupView hides the
 * background, shrinks the popup to zero and then closes the attached AppModalView.
 */
using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
	public class CocoUIPopupView : GameView
	{

		public GameObject uiScaleParent;
		public GameObject grayBgObj;

		public bool handleDisappear = true;
		public bool ignoreTimeScale = true;

		protected override void OnRegister()
		{
			base.OnRegister();

			if(uiScaleParent == null)
			{
				// Without a separate target, the whole popup object is scaled.
				uiScaleParent = gameObject;
			}

			AppearSelfView();
		}

		protected override void OnUnRegister()
		{
			// Asks Unity to free assets that are no longer referenced once the popup is torn down.
			Resources.UnloadUnusedAssets();

			base.OnUnRegister();
		}

		public void DisappearPopupView()
		{
			if(handleDisappear)
			{
				DisappearSelfView();
			}
		}

		void AppearSelfView()
		{
			if(grayBgObj != null)
			{
				grayBgObj.SetActive(true);
			}

			if(uiScaleParent != null)
			{
				uiScaleParent.transform.localScale = Vector3.one * 0.01f;
			
				LeanTween.scale(uiScaleParent, Vector3.one, 0.3f)
						 .setIgnoreTimeScale(ignoreTimeScale)
						 .setEase(LeanTweenType.easeOutBack);
			}	
		}

		void DisappearSelfView()
		{
			if(grayBgObj != null)
			{
				grayBgObj.SetActive(false);
			}

			if(uiScaleParent != null)
			{
				LeanTween.scale(uiScaleParent, Vector3.zero, 0.3f)
				 .setIgnoreTimeScale(ignoreTimeScale)
				 .setEase(LeanTweenType.easeInBack)
				.setOnComplete(GetComponent<AppModalView>().Close);
			}	
		}
	}
}
