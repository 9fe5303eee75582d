/*
 * Samples a child Animation's default clip by hand each frame and destroys the object when the
 * clip ends, or at once if no Animation exists.
 */
using UnityEngine;

public class AnimationAutoDestory : MonoBehaviour {

	Animation mAnimation;
	AnimationClip mClip;

	float mTime;

	void Awake(){

		mAnimation = GetComponentInChildren<Animation> ();

		if (mAnimation == null) {
			GameObject.Destroy (gameObject);
		} else {
			mAnimation.playAutomatically = false;
			mClip = mAnimation.clip;
		}

	}

	// Update is called once per frame
	void Update () {
		
		if(mTime < mClip.length){
		
			mClip.SampleAnimation(gameObject, mTime);

			mTime += Time.deltaTime;
		
		}else{

			GameObject.Destroy(gameObject);

		}
			
	}
}
