/*
 * Lays out the transition's decorative pattern and line UIs. Start hides their parent containers
 * by scaling them to zero. InitUIs, called by SceneSwitchControl or by Start when initInStart is
 * set, restores them. It centers each line between the center point and a side point, stretches it
 * to that span and reparents everything to the side backgrounds, so the pieces move with the
 * panels.
 */
using UnityEngine;

public class SceneSwitchUISetting : MonoBehaviour {

	public GameObject centerPoint;
	public GameObject leftPoint;
	public GameObject rightPoint;

	public GameObject[] leftPatternUIs;
	public GameObject[] leftLineUIs;
	public GameObject[] rightPatternUIs;
	public GameObject[] rightLineUIs;

	public GameObject leftBg;
	public GameObject rightBg;

	public bool initInStart = false;

	void Start () {
		foreach(GameObject go in leftPatternUIs){
			go.transform.parent.localScale = Vector3.zero;
		}
		foreach(GameObject go in leftLineUIs){
			go.transform.parent.localScale = Vector3.zero;
		}
		foreach(GameObject go in rightPatternUIs){
			go.transform.parent.localScale = Vector3.zero;
		}
		foreach(GameObject go in rightLineUIs){
			go.transform.parent.localScale = Vector3.zero;
		}
		if (initInStart) {
			InitUIs();
		}
	}

	public void InitUIs(){
		// World-space x midway between the center point and the left point.
		float leftLinePos = (centerPoint.transform.position.x + leftPoint.transform.position.x)*0.5f;
		// The span from the side point to the center, in the side point's local x, plus 2 units of
		// overlap; a local x of -350 gives 352.
		float leftLineWidth = Mathf.Abs(leftPoint.transform.InverseTransformPoint(centerPoint.transform.position).x) +2f;

		float rightLinePos = (centerPoint.transform.position.x + rightPoint.transform.position.x)*0.5f;
		float rightLineWidth = Mathf.Abs(rightPoint.transform.InverseTransformPoint(centerPoint.transform.position).x)+2f;

		foreach(GameObject go in leftPatternUIs){
			go.transform.parent.localScale = Vector3.one;
			// The parent scale is restored before reparenting, so the object keeps its visible
			// size under leftBg.
			go.transform.SetParent(leftBg.transform);
		}
		foreach(GameObject go in leftLineUIs){
			go.transform.parent.localScale = Vector3.one;
			Vector3 pos = go.transform.position;
			pos.x = leftLinePos;
			go.transform.position = pos;
			SetWidth(go.GetComponent<RectTransform>(),leftLineWidth);
			go.transform.SetParent(leftBg.transform);
		}
		foreach(GameObject go in rightPatternUIs){
			go.transform.parent.localScale = Vector3.one;
			go.transform.SetParent(rightBg.transform);
		}
		foreach(GameObject go in rightLineUIs){
			go.transform.parent.localScale = Vector3.one;
			Vector3 pos = go.transform.position;
			pos.x = rightLinePos;
			go.transform.position = pos;
			SetWidth(go.GetComponent<RectTransform>(),rightLineWidth);
			go.transform.SetParent(rightBg.transform);
		}
	}

	/// <summary>
	/// Resizes around the pivot. Example: with width going from 100 to 150 and pivot x at 0.5,
	/// offsetMin.x drops by 25 and offsetMax.x rises by 25.
	/// </summary>
	private void SetSize(RectTransform trans, Vector2 newSize) {  
		Vector2 oldSize = trans.rect.size;  
		Vector2 deltaSize = newSize - oldSize;
		trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
		trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
	}

	private void SetWidth(RectTransform trans, float newSize){
		SetSize (trans,new Vector2 (newSize, trans.rect.size.y));
	}
	
	private void SetHeight(RectTransform trans, float newSize){
		SetSize (trans, new Vector2 (trans.rect.size.x, newSize));
	}
}
