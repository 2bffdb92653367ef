using UnityEngine;

public class StateMachine : MonoBehaviour {

    /// <summary>
    /// Stored state only; Update takes no action in any state.
    /// </summary>
    public enum GameState{
		MENU,
		GAME,
		SCORE
	}

	public GameState mGameState;

	// Use this for initialization
	void Start () {
		mGameState = GameState.MENU;
	}
	
	// Update is called once per frame
	void Update () {
		switch( mGameState ) {
			case GameState.MENU:break;
			case GameState.GAME:break;
			case GameState.SCORE:break;
		}
	}

	public void changeState(GameState newState){
		mGameState = newState;
	}
}
