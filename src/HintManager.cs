/*
 * Five seconds after StartTimer, shows a hint once: on the player while a pet is selected,
 * otherwise on pet 0.
 */
using UnityEngine;

public class HintManager : MonoBehaviour {

	bool isHintShowed;
	bool readyToShow;

	GameManager gm;

	void Start ()
	{
		gm = GameManager.instance;
	}

	public void StartTimer( )
	{
		isHintShowed = false;
		Invoke( "ModifyFlag", 5.0f );
	}

	void ModifyFlag()
	{
		readyToShow = true;
	}
	// Update is called once per frame
	void Update () {
		if( readyToShow && !isHintShowed ) {
			if( -1 != gm.GetSelectedPet() ) {
				gm.player.StartShowingHint();
				isHintShowed = true;
			} else if( 0 != gm.GetSelectedPet() ){
				gm.GetPet( 0 ).StartShowingHint();
				isHintShowed = true;
			}
		}
	}
}
