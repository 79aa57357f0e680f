/*
 * Runs each level for a game controller object that persists across scene loads. It turns left
 * mouse releases into selecting or moving the player and pets, and hands clicks on objects to the
 * registered ClickHandler and PetClickHandler scripts. Level scripts register the level manager,
 * player, pets and handlers after every load, and OnLevelWasLoaded wipes that state first. A click
 * that needs a walk stores its target, and the HandlePlayer/PetFinish methods complete it when the
 * movement ends. Leaving a level asks the LevelManager for the next scene and starts SceneLoad
 * splashes. It also keeps the window at 4:3 and saves the furthest level reached in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	// Singleton
	public static GameManager gmInstance = null;
	/// <summary>
	/// Falls back to finding the object tagged GameController when no Awake has run yet; logs an
	/// error and returns null if there is none.
	/// </summary>
	public static GameManager instance{
		get {
			if( null == gmInstance ) {
				GameObject obj = GameObject.FindWithTag( "GameController" );
				if( obj ) {
					gmInstance = obj.GetComponent< GameManager >();
				} else {
					Debug.LogError( "Cannot find GameManager !" );
				}
			}
			
			return gmInstance;
		}
	}

	/// <summary>
	/// Layer numbers are turned into raycast masks with 1 &lt;&lt; layer in Update, so they must
	/// match the project's layer indices.
	/// </summary>
	const int LAYER_UI = 5;
	const int LAYER_BACKGROUND_OBJECT = 9;
	const int LAYER_CHARACTER = 10;
	const int LAYER_PET = 11;
	const int LAYER_PET_BACKGROUND_OBJECT = 15;
	
	public Texture2D cursorTex;
	[HideInInspector]
	public bool useSpecialControlMode = true;

	LevelManager lvlManager;
	/// <summary>
	/// Assigning a level manager also resets the camera limits, so CameraController picks up the
	/// new level's bounds; LevelManager.Start does this assignment.
	/// </summary>
	public LevelManager levelManager
	{
		get{ return lvlManager; }
		set{
			lvlManager = value;
			Camera.main.GetComponent< CameraController >().ResetLimitation();
		}
	}

	SwitchButtonController switchButton;
	public SwitchButtonController switchButtonController
	{
		get{ return switchButton; }
		set {
			switchButton = value;
		}
	}

	PlayerController playerController; 
	public PlayerController player {
		get{ return playerController; }
		set{ playerController = value; }
	}

	bool startFromLeft = true;

	/// <summary>
	/// Pets in registration order; selectedPet indexes this list, and -1 means the player is the
	/// selected character.
	/// </summary>
	List< PetController > petControllerList = new List< PetController >();
	GameObject walkTarget;
	bool isLeavingLevel = false;

	/// <summary>
	/// Filled from LevelManager.GetNextLevel in LeaveLevel and consumed, then emptied, by
	/// SplashNextLevel.
	/// </summary>
	string nextLevel = string.Empty;
	string loadingScene = string.Empty;

	int selectedPet = -1;

	#region Saved Data

	int levelProgress;
	public int LevelProgress { get{ return levelProgress; } }

	bool reverseUpstairs;
	public bool ReverseUpstairs { get{ return reverseUpstairs; } }

	#endregion

	/// <summary>
	/// No bounds check: an index with no registered pet throws ArgumentOutOfRangeException from the
	/// List.
	/// </summary>
	public PetController GetPet( int petIndex = 0 )
	{
		return petControllerList[ petIndex ];
	}
	public int GetSelectedPet()
	{
		return selectedPet; 
	}

	/// <summary>
	/// Adding a null slot keeps petTargetList the same length as petControllerList, so a pet's
	/// index also addresses its pending click target.
	/// </summary>
	public void AddPet( PetController pet )
	{
		petControllerList.Add( pet );
		petTargetList.Add( null );
	}

	/// <summary>
	/// Clearing the target stops the player from finishing a walk that was already started.
	/// </summary>
	public void DisablePlayer()
	{
		playerAvailable = false;
		if( player ) {
			player.ClearTarget();
		}
	}
	public void EnablePlayer()
	{
		playerAvailable = true;
	}

	public void DisablePet()
	{
		petAvailable = false;
	}
	public void EnablePet()
	{
		petAvailable = true;
	}

	[HideInInspector]
	public bool petAvailable = false;
	[HideInInspector]
	public bool isPlayerFreeMoveable = true;
	[HideInInspector]
	public bool isPetFreeMoveable = true;
	[HideInInspector]
	public bool playerAvailable = true;

	bool useCustomCursor = false;
	/// <summary>
	/// Hides the system cursor; OnGUI then draws cursorTex at the mouse position instead.
	/// </summary>
	public void EnableHandCursor()
	{
		Cursor.visible = false;
		useCustomCursor = true;
	}
	public void DisableHandCursor()
	{
		Cursor.visible = true;
		useCustomCursor = false;
	}

	public void DisableSwitchButton()
	{
		switchButton.gameObject.SetActive( false );
	}
	public void EnableSwitchButton()
	{
		switchButton.gameObject.SetActive( true );
	}
	public void PlaySwitchButtonAppearAnimation()
	{
		switchButton.PlayAppearAnimation();
	}

	/// <summary>
	/// Moves the selection to the next pet after the current one that is active, selectable and
	/// idle or moving, and falls back to the player once the list is used up. Example with three
	/// pets and pet 1 selected: pet 2 is checked; if it fails, selectedPet becomes -1 and the
	/// player is chosen if available.
	/// </summary>
	public void SwitchTarget()
	{
		bool fromFirstPet = -1 == selectedPet;
		if( -1 != selectedPet ) {
			petControllerList[ selectedPet ].SetSelected( false );
		}

		// The loop begins at the index after selectedPet, so starting from -1 scans the whole list
		// from pet 0.
		while( selectedPet < petControllerList.Count-1 ) {
			selectedPet++;
			if( petControllerList[ selectedPet ].isActiveAndEnabled && petControllerList[ selectedPet ].IsSelectable ) {
				if( petControllerList[ selectedPet ].IsIdle() || petControllerList[ selectedPet ].IsMoving() ) {
					player.SetSelected( false );

					petControllerList[ selectedPet ].SetSelected( true );
					switchButton.SetTarget( 0 );
					switchButton.PlaySwitchSound();
					return;
				}
			}
		}

		selectedPet = -1;
		if( player.isActiveAndEnabled && playerAvailable ) {
			switchButton.SetTarget( 1 );
			switchButton.PlaySwitchSound();
			player.SetSelected( true );
		} else if( !fromFirstPet ) {
			SwitchTarget();
		}
	}
	
	List< ClickHandler > clickList = new List< ClickHandler >();
	public void AddClickBehavior( ClickHandler click ) {
		// Duplicates are ignored, so each handler appears at most once and FindClickScriptInList
		// returns the first match for an object.
		if( -1 == clickList.IndexOf( click ) )  {
			clickList.Add( click );
		}
	}
	public void RemoveClickBehavior( ClickHandler click ) {
		if( -1 != clickList.IndexOf( click ) ) {
			clickList.Remove( click );
		}
	}
	
	List< PetClickHandler > petClickList = new List< PetClickHandler >();
	public void AddPetClickBehavior( PetClickHandler click ) {
		if( -1 == petClickList.IndexOf( click ) )  {
			petClickList.Add( click );
		}
	}
	public void RemovePetClickBehavior( PetClickHandler click ) {
		if( -1 != petClickList.IndexOf( click ) ) {
			petClickList.Remove( click );
		}
	}

	/// <summary>
	/// Runs after the player's interactive animation: a click with a popup pauses the player and
	/// opens it, otherwise the click's action runs. walkTarget is cleared either way.
	/// </summary>
	public void HandlePlayerFinishInteractive()
	{
		if( null != walkTarget ) {
			ClickHandler click = FindClickScriptInList( walkTarget );
			if( click ) {
				if( null != click.popup ) {
					player.PauseAnimation();
					ShowPopup( click.popup );
				} else {
					click.HandleClick();
				}
			}
		}

		walkTarget = null;
	}
	/// <summary>
	/// While leaving a level, the end of the walk starts the scene switch. Otherwise the stored
	/// target is handled with isForce set, so it responds without asking for another walk.
	/// </summary>
	public void HandlePlayerFinishWalking()
	{
		if( isLeavingLevel ) {
			SwitchScene();
			isLeavingLevel = false;
		} else {
			if( null != walkTarget ) {
				ClickHandler click = FindClickScriptInList( walkTarget );
				if( click ) {
					HandleObjectClick( click, true );
					// With an interactive animation the target is kept, because
					// HandlePlayerFinishInteractive still needs it to run the click.
					if( string.Empty == click.interactiveAnim ) {
						walkTarget = null;
					}
				} else {
					walkTarget = null;
				}
			}
		}
	}
	List< GameObject > petTargetList = new List< GameObject >();
	/// <summary>
	/// Runs the click stored by HandleObjectClickForPet for this pet, then frees the slot.
	/// </summary>
	public void HandlePetFinishMoving( int petIndex )
	{
		GameObject target = petTargetList[ petIndex ];
		if( null != target ) {
			PetClickHandler click = FindPetClickScriptInList( target );
			if( click ) {
				click.HandleClick();
			}

			petTargetList[ petIndex ] = null;
		}
	}
	public void LeaveLevel( bool isRight = true )
	{
		// Repeated calls while already leaving are ignored, so the save and splash happen once per
		// exit.
		if( isLeavingLevel ) {
			return;
		}

		loadingScene = string.Empty;
		nextLevel = levelManager.GetNextLevel( out loadingScene );
		reverseUpstairs = levelManager.reverseUpstairs;

		isLeavingLevel = true;

		// Save the max progress
		if( levelProgress <= Application.loadedLevel ) {
			levelProgress = Application.loadedLevel+1;
			Save();
		}

		LoadScene();
	}

	public bool IsStartFromLeft()
	{
		return startFromLeft;
	}

	public void ReloadCurrentLevel()
	{
		Camera.main.GetComponent< SceneLoad >().StartSplash( Application.loadedLevelName, 1 );
	}

	/// <summary>
	/// Each new scene starts with empty registries; its own scripts must register the level
	/// manager, player, pets and handlers again.
	/// </summary>
	void OnLevelWasLoaded( int index )
	{
		ClearData();

		// Force to reset the sourrounding color !!! 
		Camera.main.GetComponent< Camera >().backgroundColor = Color.black;
		Camera.main.GetComponent< CameraController >().ResetPosition();
	}

	void Awake()
	{
		if( null == gmInstance ) {
			// The first instance owns the singleton and survives loads through DontDestroyOnLoad;
			// duplicates in later scenes destroy themselves before touching any state.
			gmInstance = this;
		} else if( this != gmInstance ) {
			Destroy( this.gameObject );
			return;
		}

		Screen.SetResolution( 1024, 768, false, 0 );
		// Recording the requested size lets SetResolution on the first frame detect changes
		// against 1024x768.
		lastWidth = 1024;
		lastHeight = 768;
		Load();

		DontDestroyOnLoad( this.gameObject );
	}

	/// <summary>
	/// Clicks are tried in priority order, and the first layer that consumes a click returns: UI
	/// (or closing an open popup), pets, the player, pet background objects, background objects,
	/// and finally walking or moving the selected pet to the clicked point.
	/// </summary>
	void Update()
	{
		SetResolution();
		
		// No input is handled while a scene is loading or the player is leaving, so no click can
		// start a new walk during the transition.
		if( Application.isLoadingLevel || isLeavingLevel ) {
			return;
		}

		// Keys 0-5, or Q W E R T Y, load scene indices 0-5 directly; M toggles
		// useSpecialControlMode.
		if( Input.GetKeyDown( KeyCode.Alpha0 ) || Input.GetKeyDown( KeyCode.Q ) ) {
			Application.LoadLevel( 0 );
		} else if( Input.GetKeyDown( KeyCode.Alpha1 ) || Input.GetKeyDown( KeyCode.W ) ) {
			Application.LoadLevel( 1 );
		} else if( Input.GetKeyDown( KeyCode.Alpha2 ) || Input.GetKeyDown( KeyCode.E ) ) {
			Application.LoadLevel( 2 );
		} else if( Input.GetKeyDown( KeyCode.Alpha3 ) || Input.GetKeyDown( KeyCode.R ) ) {
			Application.LoadLevel( 3 );
		} else if( Input.GetKeyDown( KeyCode.Alpha4 ) || Input.GetKeyDown( KeyCode.T ) ) {
			Application.LoadLevel( 4 );
		} else if( Input.GetKeyDown( KeyCode.Alpha5 ) || Input.GetKeyDown( KeyCode.Y ) ) {
			Application.LoadLevel( 5 );
		} else if( Input.GetKeyDown( KeyCode.M ) ) {
			useSpecialControlMode = !useSpecialControlMode;
		}

		// Mouse Event
		if( Input.GetMouseButtonUp( 0 ) ) {
			Vector2 touchPos = Camera.main.ScreenToWorldPoint( Input.mousePosition );

			// Test collision
			RaycastHit2D hit;

			// Check if we hit the popup
			hit = Physics2D.Raycast( touchPos, Vector2.zero, Mathf.Infinity, 1 << LAYER_UI );
			// A click that misses the UI while a popup is open only closes the popup.
			if( null != hit.collider ) {
				GameObject obj = hit.collider.gameObject;
				
				ClickHandler click = FindClickScriptInList( obj );
				if( click && click.isResponsable ) {
					HandleUIClick( click );
					return;
				}
			} else if( null != popup ) {
				ClosePopup();
				return;
			}

			// Check the clicked pet
			RaycastHit2D[] hits = Physics2D.RaycastAll( touchPos, Vector2.zero, Mathf.Infinity, 1 << LAYER_PET );
			// Picks the pet hit with the highest sortingOrder; ties keep the earlier hit, and hits
			// whose order is -1 or lower are never picked.
			int smallestIndex = -1;
			int smallestOrder = 0;
			hit = new RaycastHit2D();
			for( int i=0; i<hits.Length; ++i ) {
				smallestOrder = hits[ i ].collider.gameObject.GetComponent< SpriteRenderer >().sortingOrder;
				if( smallestOrder > smallestIndex ) {
					smallestIndex = smallestOrder;
					hit = hits[ i ];
				}
			}

			if( null != hit.collider && "Pet" == hit.collider.gameObject.tag ) {
				// Clicked on the desired pet 
				PetController pet = hit.collider.gameObject.GetComponent< PetController >();
				int clickedPet = pet.Index;
				// Clicking a different pet first deselects the current one, so selectedPet is -1
				// when the checks below run.
				if( -1 != selectedPet && selectedPet != clickedPet ) {
					petControllerList[ selectedPet ].SetSelected( false );
					selectedPet = -1;
				}

				if( petAvailable && pet.IsIdle() ) {
					if( -1 == selectedPet ) {
						pet.SetSelected( true );
						player.SetSelected( false );
						selectedPet = clickedPet;
						switchButton.SetTarget( 0 );
						switchButton.PlaySwitchSound();
					}
				} else if( playerAvailable ) {
					// && binds tighter than ||, so the player walks when pets are not
					// free-moveable, or when they are and the selected pet is mid-jump.
					if( isPetFreeMoveable && ( selectedPet >= 0 && selectedPet < petControllerList.Count && petControllerList[selectedPet].IsJumping() ) ||
					    !isPetFreeMoveable ) {
						// Same precedence: the player must be idle, or moving while free movement
						// is on.
						if( isPlayerFreeMoveable && player.IsMoving() ||
						    player.IsIdle() ) {
							player.StartMoving( touchPos.x, false );
						}
					}
				}
			
				return;
			}

			// Check the clicked player
			hit = Physics2D.Raycast( touchPos, Vector2.zero, Mathf.Infinity, 1 << LAYER_CHARACTER );
			if( null != hit.collider && "Player" == hit.collider.gameObject.tag ) {
				// Clicked on player 
				if( playerAvailable ) {
					if( isPlayerFreeMoveable && player.IsMoving() ||
					    player.IsIdle() ) {
						// Clicking the player hands the selection back from a pet; when the player
						// is already selected, the click is just consumed.
						if( -1 != selectedPet ) {
							player.SetSelected( true );

							petControllerList[ selectedPet ].SetSelected( false );

							selectedPet = -1;
							switchButton.SetTarget( 1 );
							switchButton.PlaySwitchSound();
						}
						return;
					}
				}

				// When the player can't respond, a click on the player moves the selected pet to
				// that point instead.
				if( petAvailable && -1 != selectedPet && IsPetMovable( petControllerList[selectedPet] ) ) {
					MovePet( selectedPet, touchPos, petControllerList[selectedPet].charaLayer );
				}
				return;
			}

			// Check pet for background
			hit = Physics2D.Raycast( touchPos, Vector2.zero, Mathf.Infinity, 1 << LAYER_PET_BACKGROUND_OBJECT );
			// Only a valid selected pet can use pet background objects; a hit with no registered
			// PetClickHandler falls through to the checks below.
			if( null != hit.collider && selectedPet >= 0 && selectedPet < petControllerList.Count ) {
				// Clicked on the desired pet 
				GameObject obj = hit.collider.gameObject;

				PetController pet = petControllerList[selectedPet];
				if( petAvailable && -1 != selectedPet && IsPetMovable( pet ) ) {
					PetClickHandler click = FindPetClickScriptInList( obj );
					if( click ) {
						HandleObjectClickForPet( click, pet.Index );
						return;
					}
				}
			}

			// Check the clicked object
			hit = Physics2D.Raycast( touchPos, Vector2.zero, Mathf.Infinity, 1 << LAYER_BACKGROUND_OBJECT );
			if( null != hit.collider ) {
				GameObject obj = hit.collider.gameObject;
				// Background objects only react while the player, not a pet, is selected.
				if( -1 == selectedPet && playerAvailable ) {
					if( isPlayerFreeMoveable && player.IsMoving() ||
					    player.IsIdle() ) {
						ClickHandler click = FindClickScriptInList( obj );
						if( click && click.isResponsable ) {
							HandleObjectClick( click );
							return;
						}
					}
				}
			}

			if( petAvailable && -1 != selectedPet && IsPetMovable( petControllerList[selectedPet] ) ) {
				// A new move drops the pet's pending target and releases its handler before
				// moving.
				if( petTargetList[ selectedPet ] ) {
					petTargetList[ selectedPet ].GetComponent< PetClickHandler >().Release();
					petTargetList[ selectedPet ] = null;
				}
				MovePet( selectedPet, touchPos, petControllerList[selectedPet].charaLayer );
			} else if( playerAvailable && -1 == selectedPet && null != player ) {
				if( isPlayerFreeMoveable && player.IsMoving() ||
				    player.IsIdle() ) {
					walkTarget = null;
					player.StartMoving( touchPos.x, false );
				}
			}
		}
	}

	void OnGUI()
	{
		if( !useCustomCursor ) {
			return;
		}

		Vector3 center = new Vector3( 18, 0 );
		Vector3 cursorPos = Input.mousePosition - center;
		
		// Scales the 43x57 cursor image relative to a 2048x1536 reference; at 1024x768 it is drawn
		// 21.5x28.5. GUI y grows downward, so the mouse y is flipped below.
		float cursorWidth = 43 * ( Screen.width / 2048.0f );
		float cursorHeight = 57 * ( Screen.height / 1536.0f );
		GUI.DrawTexture( new Rect( cursorPos.x, Screen.height-cursorPos.y,
		                          cursorWidth, cursorHeight), cursorTex );
	}

	/// <summary>
	/// Resets per-level state; the saved progress, reverseUpstairs, popup and cursor mode are left
	/// as they were.
	/// </summary>
	void ClearData()
	{
		walkTarget = null;
		isLeavingLevel = false;
		startFromLeft = true;
		lvlManager = null;
		playerController = null;

		petAvailable = false;
		playerAvailable = true;

		selectedPet = -1;
		petTargetList.Clear();

		clickList.Clear();
		petClickList.Clear();
		petControllerList.Clear();
	}

	bool MovePet( int petIndex, Vector2 pos, int layer )
	{
		PetController pet = petControllerList[ petIndex ];
		// Returns whether the pet actually started moving; HandleObjectClickForPet only records a
		// target when it did.
		return pet.StartMoving( pos, layer, false );
	}

	ClickHandler FindClickScriptInList( GameObject obj )
	{
		foreach( ClickHandler click in clickList ) {
			if( click.gameObject == obj ) {
				return click;
			}
		}
		
		return null;
	}
	
	PetClickHandler FindPetClickScriptInList( GameObject obj )
	{
		foreach( PetClickHandler click in petClickList ) {
			if( click.gameObject == obj ) {
				return click;
			}
		}
		
		return null;
	}

	void HandleUIClick( ClickHandler click )
	{
		click.HandleClick();
	}

	/// <summary>
	/// Walks the player to the object's activation point or responds at once. Example: target x 5,
	/// player x 2, doubleDirection on, offset 1, so direction is -1 and the destination is 4. The
	/// distance is 2, so with activeRange 1 the player walks there, and with 3 the object responds
	/// right away.
	/// </summary>
	void HandleObjectClick( ClickHandler click, bool isForce = false )
	{
		GameObject target = click.gameObject;

		float targetPos = target.transform.position.x;
		bool isRight = ( (targetPos - player.charaPosition) > 0 );
		int direction = (isRight && click.doubleDirection) ? -1 : 1;

		float distance = ( targetPos + click.targetPosOffset * direction ) - player.charaPosition;
		bool isClose = ( isRight && distance >= 0 && distance <= click.activeRange ||                 // Check player is on the right side
		                 !isRight && distance <= 0 && -distance <= click.activeRange);                // Check player is on the left side
		                
		// isForce, responseImmediately or a closeness check that isn't required all skip the walk;
		// so does a StartMoving call that returns false.
		if( !isForce && !click.responseImmediately && click.needPlayerBeClose && !isClose &&
		    player.StartMoving( targetPos + click.targetPosOffset * direction, click.breakLimitation ) ) {
			walkTarget = target;

			if( click.lockOnFirstClick && !click.IsClicked ) {
				// Handle it
				DisablePlayer();

				click.IsClicked = true;
			}
		} else {
			// Reset player status to responding click
			if( ( isRight && !player.IsFacingRight() ||
			   !isRight && player.IsFacingRight() ) ) {
				if( click.needPlayerBeClose ) {
					player.Flip();
				}
			}
			// One-direction objects always leave the player facing right, which also picks
			// leftFixedPos when isFixed is set.
			if( !click.doubleDirection && !player.IsFacingRight() ) {
				player.Flip();
			}
			if( click.isFixed ) {
				player.SetPosition( (player.IsFacingRight() ? click.leftFixedPos : click.rightFixedPos ) );
			}

			EnablePlayer();

			// With an interactive animation the click runs later, from
			// HandlePlayerFinishInteractive; otherwise it runs now.
			if( string.Empty != click.interactiveAnim ) {
				player.StartInteractive( click.interactiveAnim );

				walkTarget = target;
			} else {
				click.HandleClick();
			}

			if( click.lockOnFirstClick && !click.IsClicked ) {
				click.IsClicked = true;
			}
		}
	}

	/// <summary>
	/// Objects that don't need the pet close run immediately. The others need a click layer above
	/// the pet's charaLayer, or the click is ignored. The pet then moves to landPos, shifted by
	/// rightPosOffset when landPos lies left of the pet, and the click runs from
	/// HandlePetFinishMoving. If the move doesn't start, it runs now.
	/// </summary>
	void HandleObjectClickForPet( PetClickHandler click, int petIndex )
	{
		Vector2 targetPos = click.landPos;

		// Check need pet be close first
		if( !click.needPetBeClose ) {
			click.HandleClick();
			return;
		}

		// Check layer
		if( click.layer <= petControllerList[ petIndex ].charaLayer ) {
			return;
		}

		// Check direction
		if( targetPos.x < petControllerList[ petIndex ].charaPosition ) {
			targetPos += new Vector2( click.rightPosOffset, 0 );
		}

		if( MovePet( petIndex, targetPos, click.layer ) ) {
			petTargetList[ petIndex ] = click.gameObject;
			click.Ocuupy();
		} else {
			click.HandleClick();
		}
	}

	GameObject popup;
	/// <summary>
	/// Only one popup is open at a time; opening another closes the current one first.
	/// </summary>
	void ShowPopup( GameObject p )
	{
		// Close another popup first
		if( null != popup ) {
			ClosePopup();
		}

		p.SetActive( true );
		popup = p;
	}
	void ClosePopup()
	{
		if( null != popup ) {
			popup.SetActive( false );
			popup = null;
		}

		// Resumes the animation that HandlePlayerFinishInteractive paused before showing the
		// popup.
		player.ResumeAnimation();
	}

	void SwitchScene() 
	{
		// The loading-scene name from GetNextLevel is kept in a local variable, so this branch
		// decides on it, while SplashNextLevel reads the field set in LeaveLevel.
		string loadingScene = string.Empty;
		nextLevel = levelManager.GetNextLevel( out loadingScene );
		reverseUpstairs = levelManager.reverseUpstairs;
		levelManager.OnLeft();

		if( string.Empty == loadingScene ) {
			LoadScene();
		} else {
			Camera.main.GetComponent< SceneLoad >().StartSplash( loadingScene, 3 );
			Invoke( "LoadScene", 7.0f );
		}
	}

	/// <summary>
	/// Invoked both directly and by name after 7 seconds; each call runs levelManager.OnLeft again
	/// before the next splash.
	/// </summary>
	void LoadScene()
	{
		levelManager.OnLeft();

		SplashNextLevel();
	}

	void SplashNextLevel()
	{
		// With a loading scene, that splash comes first and LoadScene returns 7 seconds later to
		// splash nextLevel; both fields are emptied as they are used.
		if( string.Empty != loadingScene ) {
			Camera.main.GetComponent< SceneLoad >().StartSplash( loadingScene, 3 );
			loadingScene = string.Empty;
			Invoke( "LoadScene", 7.0f );
		} else {
			Camera.main.GetComponent< SceneLoad >().StartSplash( nextLevel, 3 );
			nextLevel = string.Empty;
		}
	}

	bool IsPetMovable( PetController pet )
	{
		// Reads as (isPetFreeMoveable && !IsJumping()) || IsIdle(), so an idle pet is always
		// movable.
		return isPetFreeMoveable && !pet.IsJumping() || pet.IsIdle();
	}

	void Save()
	{
		PlayerPrefs.SetInt( "LUNA_PROGRESS_VERSION_0.4", levelProgress );
	}

	void Load()
	{
		// Saved progress is at least 1 even when nothing has been stored.
		levelProgress = Mathf.Max( PlayerPrefs.GetInt( "LUNA_PROGRESS_VERSION_0.4" ), 1 );
	}

	int lastWidth, lastHeight;
	int heightToSet = 0;

	/// <summary>
	/// Keeps a 4:3 window by following whichever side the user changed: width 1280 asks for height
	/// 960, and height 900 asks for width 1200. The last size is then read back from Screen so the
	/// next frame compares against what was applied.
	/// </summary>
	void SetResolution()
	{
		int curW = Screen.width;
		int curH = Screen.height;

		if( lastWidth != curW ) {
			int height = (int)Mathf.Round( curW / 4.0f * 3 );
			Screen.SetResolution( curW, height, false, 0 );
			heightToSet = height;
		} else if( lastHeight != curH ) {
			int width = (int)Mathf.Round( curH / 3.0f * 4 );
			Screen.SetResolution( width, curH, false, 0 );
		}

		curW = Screen.width;
		curH = Screen.height;
		lastWidth = curW;
		lastHeight = curH;
	}

	void LateUpdate()
	{
		int curH = Screen.height;
		// If the height from a width change didn't take, the width is recomputed from the height
		// that was actually applied, once per request.
		if( heightToSet != 0 && curH != heightToSet ) {
			int width = (int)Mathf.Round( curH / 3.0f * 4 );
			Screen.SetResolution( width, curH, false, 0 );
			
			heightToSet = 0;
		}
	}
}
