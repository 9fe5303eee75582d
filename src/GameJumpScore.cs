/*
 * Shows a floating "+score" label: Create loads the JumpScore prefab under a parent and sets the
 * text, then the label tweens to local Y 70 over 0.5 seconds and the object is destroyed once that
 * time has passed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//跳动的分数平时文件也能用到
public class GameJumpScore : MonoBehaviour {

	[SerializeField] private Text m_Text;

	public static GameJumpScore Create(int score, Transform parent){

		GameObject go = CCLoad.LoadGameObject ("JumpScore", parent, true);
		GameJumpScore itn = go.GetComponent<GameJumpScore>();

		itn.SetScore (score);
		itn.Play ();

		return itn;
	}

	public void SetScore(int score){
		string scoreString = "+" + score.ToString();
		m_Text.text = scoreString;
	}

	public void Play(){
		StartCoroutine (StartPlay ());
	}

	IEnumerator StartPlay(){

		LeanTween.moveLocalY(m_Text.gameObject, 70, 0.5f);
		yield return new WaitForSeconds (0.5f);
		Destroy(this.gameObject);
	}
}
