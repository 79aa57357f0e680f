/*
 * Moves a ghost sprite along x with iTween, switching its Animator between Move and Stop and
 * flipping it to face the direction of travel. It also plays a scripted hide sequence. Both end by
 * reporting back to the current level manager, which must be a LevelManagerLevel0.
 */
using UnityEngine;
using System.Collections;

public class GhostController : MonoBehaviour {

	const float MOVE_SPEED = 5.0f;
	const int ANIM_FRAME = 4;
	const int FRAME_PER_SECOND = 12;

	Animator animator;

	bool facingRight = true;
	bool isMoving = false;
	bool isStopping = false;
	float targetPos;

	float distanceForMoveToStill;

	void Start ()
	{
		animator = GetComponent< Animator >();
		distanceForMoveToStill = 0.0f;

		transform.position = new Vector3( 4.471f, -3.12f, 0.0f );
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( isMoving && !isStopping ) {
			// With distanceForMoveToStill at 0, Stop fires only once the x position equals the
			// target exactly.
			if( Mathf.Abs( targetPos - transform.position.x ) <= distanceForMoveToStill ) {
				animator.SetTrigger( "Stop" );
				isStopping = true;
			}
		}
	}

	/// <summary>
	/// Starts a linear move at 5 units per second after a 0.06 s delay and returns its duration,
	/// e.g. 2 s from x 1 to x 11. It returns 0 and does nothing while a move is in progress.
	/// </summary>
	public float MoveTo( float pos )
	{
		if( isMoving ) {
			return 0.0f;
		}

		float nowPos = transform.position.x;
		float time = Mathf.Abs( ( pos-nowPos ) / MOVE_SPEED );
		Hashtable h = new Hashtable();
		h.Add( "time", time );
		h.Add( "delay", 0.06f );
		h.Add( "x", pos );
		h.Add( "easetype", "linear" );
		
		iTween.MoveTo( gameObject, h );

		animator.SetTrigger( "Move" );
		targetPos = pos;
		isMoving = true;

		if( pos > nowPos && !facingRight || pos < nowPos && facingRight ) {
			Flip();
		}

		return time;
	}

	public void Disable()
	{
		GetComponent< SpriteRenderer >().enabled = false;
	}
	public void Enable()
	{
		GetComponent< SpriteRenderer >().enabled = true;
	}

	/// <summary>
	/// Shifts the ghost in, then moves it to the front at y -3.12 while growing its scale to 0.55.
	/// The level is notified after 2.5 s, when the 1.5 s delay and 1 s tween end.
	/// </summary>
	public void PlayHideAnimation( float offset )
	{
		// From back to front
		transform.position = new Vector3( 13.16f + offset, -3.78f, 0.0f );
		transform.localScale = new Vector3( -0.4f, 0.4f, 0.0f );

		Hashtable h = new Hashtable();
		h.Add( "time", 0.25f );
		h.Add( "delay", 0.25f );
		h.Add( "x", 12.77f + offset );
		h.Add( "easetype", "linear" );

		iTween.MoveTo( gameObject, h );
		
		h = new Hashtable();
		h.Add( "time", 1.0f );
		h.Add( "delay", 1.5f );
		h.Add( "x", 11.95f + offset );
		h.Add( "y", -3.12f );
		h.Add( "easetype", "linear" );
		
		iTween.MoveTo( gameObject, h );

		h = new Hashtable();
		h.Add( "time", 1.0f );
		h.Add( "delay", 1.5f );
		h.Add( "x", -0.55f );
		h.Add( "y", 0.55f );
		h.Add( "easetype", "linear" );
		
		iTween.ScaleTo( gameObject, h );

		Invoke( "OnHideAnimationFinished", 2.5f );
	}
	
	public void SetPosition( Vector3 pos )
	{
		transform.position = pos;
	}

	public bool IsFacingRight()
	{
		return facingRight;
	}

	// Call back function
	public void OnMoveFinished()
	{
		isMoving = false;
		isStopping = false;

		( GameManager.instance.levelManager as LevelManagerLevel0 ).OnGhostMoveFinished();
	}

	void Flip()
	{
		facingRight = !facingRight;

		Vector3 localScale = transform.localScale;
		localScale.x *= -1;
		transform.localScale = localScale;
	}

	void OnHideAnimationFinished()
	{
		( GameManager.instance.levelManager as LevelManagerLevel0 ).OnGhostHideFinished();
	}
}
