/*
 * Drives one falling star that carries a share of the progress bar's value. init records the start
 * point, end point, value and spawn slot. It slides the parent in from the side to the start x and
 * starts the drop coroutine, which plays the child animation, sound and particles and, after about
 * nine seconds, collects the star by itself. MoveToEnd runs only once, whether the timeout or an
 * outside caller triggers it. It raises StartMoveEvent, flies the star along a curve to the end
 * point, raises EndMoveEvent with the value, marks the star added and destroys the parent object.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

public class GameMoveStar : TabTale.GameView
{
	[HideInInspector]
	public int m_StatusValue;
	[HideInInspector]
	public int KeyIndex;
	
	Vector3 m_StartPos;
	Vector3 m_EndPos;
	
	[SerializeField]
	ParticleSystem m_DownParticle;
	
	[Inject]
	public TabTale.Zenmenia.GameData mGameData { get; set; }
	
	public System.Action<GameMoveStar> StartMoveEvent = (t) => {};
	public System.Action<int> EndMoveEvent = (t) => {};
	
	/// <summary>
	/// Set by the first MoveToEnd call, so a tap and the timeout cannot both start the flight.
	/// </summary>
	bool mIsFinished = false;
	
	[HideInInspector]
	public bool IsRemoved;
	[HideInInspector]
	public bool isAdded;
	
	public bool mIsCanPress { get; set; }

	Transform m_Parent;

	protected override void Start()
    {
        base.Start();
    }
	
	Coroutine m_DownCoroutine;
	public void init(Vector3 pStartPos,Vector3 pFinishPos,int starValue,int index)
	{
		KeyIndex = index;
		m_StartPos = pStartPos;
		m_EndPos = pFinishPos;
		m_StatusValue = starValue;
		
		InitOffset();
		
		m_DownCoroutine = StartCoroutine(moveStart());
	}
	
	/// <summary>
	/// Places the parent at local x 130, -130 or 65 when the start x is right of 30, left of -30 or
	/// in between, then tweens it to the start x over one second; a start left of -30 also turns
	/// the parent 180 degrees about y.
	/// </summary>
	private void InitOffset()
	{
		m_Parent = transform.parent;
		if(m_StartPos.x<-30)
		{
			m_Parent.localEulerAngles = new Vector3(0,180,0);
		}
		float offx = Random.Range(-20f,20f);
		offx = 0;
		if(m_StartPos.x>30)
			m_Parent.SetLocal_X(130+offx);
		else if(m_StartPos.x<-30)
			m_Parent.SetLocal_X(-130+offx);
		else
			m_Parent.SetLocal_X(65+offx);
		
		LeanTween.moveLocalX(m_Parent.gameObject,m_StartPos.x,1f);
	}
	
	IEnumerator moveStart()
	{
		Animation mAnim = GetComponentInChildren<Animation>();
		mAnim.Play();
		
		// Timing after init: the sound plays at 0.27 s, the particles at 1.0 s and automatic
		// collection happens at 9.0 s.
		yield return new WaitForSeconds(0.27f);
		CCSound.Play(this.gameObject,GameAudioType.Progress_Star_Down,false);
		yield return new WaitForSeconds(0.73f);
		
		m_DownParticle.Play();
		yield return new WaitForSeconds(8.0f);
		MoveToEnd();
	}

	public void MoveToEnd()
	{
		if(mIsFinished)
			return;
		mIsFinished = true;
		
		if(m_DownCoroutine!=null)
			StopCoroutine(m_DownCoroutine);
		StartMoveEvent(this);
		StartCoroutine(IMoveToEnd());
	}
	IEnumerator IMoveToEnd()
	{
		StopCoroutine("PlayShake");
		m_DownParticle.Play();
		
		// Cancels the slide-in tween so it no longer moves the parent while the star flies.
		LeanTween.cancel(m_Parent.gameObject);
		Animation mAnim = GetComponentInChildren<Animation>();
		mAnim.Stop();
		
		// LeanTween treats a four-point array as a Bezier curve whose middle points are the
		// controls; with x at 2 and end x at 4 the control is (2.7, 0, z), bending the path
		// through y 0.
		float midX = (transform.position.x + m_EndPos.x) / 2;
		
		Vector3 MiddlePos = new Vector3(midX-0.3f, 0f, transform.position.z);
		Vector3[] paths = new Vector3[] {transform.position, MiddlePos, MiddlePos, m_EndPos};
		LeanTween.move(this.gameObject, paths, 0.6f);
		yield return new WaitForSeconds(0.6f);
		if(EndMoveEvent!=null)
			EndMoveEvent(m_StatusValue);
		// Set before the parent is destroyed, so the manager's count of uncollected value skips
		// this star.
		isAdded = true;
		Destroy(m_Parent.gameObject);
		
		CCSound.Play(GameAudioType.Progress_Star_End);
	}

	IEnumerator PlayShake()
	{
		while(true)
		{
			int time = Random.Range(3,5);
			yield return new WaitForSeconds(time);
		}
	}

}
