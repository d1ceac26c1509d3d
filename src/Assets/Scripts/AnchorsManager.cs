using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns one CreationPointController per lane and moves a turtle between lanes; other managers read
/// Anchors and TurtleIndexAnchor to pick free lanes.
/// </summary>
public class AnchorsManager : MonoBehaviour {
	//****************************************************************
	//  Main Elements
	//****************************************************************
	public static AnchorsManager instance = null;
	public enum States {
		START,MOVE,PAUSE,STOP,
		MOVE_BOOKED,GO_BOOKED_MOVE
	};
	#region public
	public int numberOfAnchors;								//Number of LANES!!!
	public float initialTurtleStayTime;						//How much the turtle will stay in a anchor
	[Range(0.5f, 2f)]public float minimmumTurtleStayTime;	//Min seconds the turtle can stay
	[Range(0f, 1f)]public float initialProbTurtleMove;		//Probability the turtle has of moving
	#endregion

	#region share
	public List<CreationPointController> Anchors {get; private set;}
	public int TurtleIndexAnchor {get;private set;}
	#endregion
	
	#region private
	private Camera myCamera;
	private float currentProbTurtleMove;						//The current probability with the turtle will move. Grows while the game is running
	private float currentTurtleStayTime;						//The current seconds the turtle is staying in its anchor
	private States state;										//Current state of this component
	private int nextTurtleIndexAnchor;							//The next anchor where the turtle will move
	private Coroutine coroutineTurtleCoroutine;					//Coroutine that executes the turtle movements
	#endregion

//***************************************************************
//  MonoBehaviour PUBLIC and PRIVATE methods
//***************************************************************
	// Use this for initialization
	void Awake () {
		//Singleton instance
		if(instance == null)  {                
            instance = FindObjectOfType<AnchorsManager>();  
            if (instance == null)  {                
                GameObject container = new GameObject();                
                instance = container.AddComponent<AnchorsManager>();                
                DontDestroyOnLoad(container);            
            }        
        }    
		
		//Main camera reference
		myCamera = Camera.main;

		//Calculates the viewport proportion
		float camProportion = 1f / numberOfAnchors;

		//Create initial lines and configure anchors
		Anchors = new List<CreationPointController>();
		for(int k = 0;k <= numberOfAnchors - 1;k++){
			//Creates game objects and add components
			GameObject newGo = new GameObject("Anchor" + k);
			newGo.AddComponent<CreationPointController>();
			
			//Organice anchors and lines
			newGo.transform.SetParent(this.transform);

			//Set the position of the anchor into the viewport
			Vector3 anchorPosition = myCamera.ViewportToWorldPoint(new Vector3(k * camProportion + 0.07f,0f,10f));
			// All anchors share height 0 whatever the camera angle.
			anchorPosition.y = 0f;
			newGo.transform.localPosition = anchorPosition;

			//Add the component to the list
			Anchors.Add(newGo.GetComponent<CreationPointController>());
		}//End of for
		
		//Initializes the turtle index. The turtle starts in a random lane
		TurtleIndexAnchor = Random.Range(0,Anchors.Count);

		//Timer params
		currentProbTurtleMove = initialProbTurtleMove;
		currentTurtleStayTime = initialTurtleStayTime;

		//Other params
		nextTurtleIndexAnchor = 0;
		state = States.START;
	}//End of Awake method

	//Update is called once per frame
	void Update () {
		// Switching to GO_BOOKED_MOVE before starting the coroutine stops the next frames from
		// starting a second one while the booked lane is still free.
		if(state.Equals(States.MOVE_BOOKED) && !Anchors[nextTurtleIndexAnchor].IsOccupied()) {
			state = States.GO_BOOKED_MOVE;
			StartCoroutine(GoNextMoveCoroutine());
		}
	}//End of Update method

	//Check if that anchor can be used
	public bool CanAnchorBeUsed(int _anchor, bool _checkTurtleFlag = true){
		// Each check can only clear the result, so any failing one makes the anchor unusable.
		bool retVal = true;

		//Check if occupied
		if(Anchors[_anchor].IsOccupied()) {
			retVal = false;
		}

		//Check for turtle
		if(_checkTurtleFlag) {
			if(_anchor == TurtleIndexAnchor) {
				retVal = false;
			}

			if(state.Equals(States.MOVE_BOOKED) || state.Equals(States.GO_BOOKED_MOVE)){
				if(_anchor == nextTurtleIndexAnchor) {
					retVal = false;
				}
			}
		}

		return retVal;
	}//End of CanAnchorBeUsed method

	/// <summary>Unoccupies all lines (turtle lanes)
	/// </summary>
	public void UnOccupyAll() {
		foreach(CreationPointController aPoint in Anchors){
			aPoint.UnOccupy();
		}
	}//End of UnOccupyAll method

	/// <summary>Occupies line(s) [1 -> Single - 3 -> Sin]
	/// </summary>
	/// <param name="_index">Respective index</param>
	/// <param name="_burst">Burst to check physics</param>
	public void OccupyAnchors(int _index, ThingManager.Burst _burst) {
		// A SIN burst holds its lane and both neighbours, so its index must be 1 to Count - 2.
		if(!_burst.movementType.Equals(ThingController.MovementType.SIN)) {
			instance.Anchors[_index].Occupy(_burst);
		}else{
			instance.Anchors[_index -1].Occupy(_burst);
			instance.Anchors[_index].Occupy(_burst);
			instance.Anchors[_index + 1].Occupy(_burst);
		}
	}//End of OccupyAnchors method

	/// <summary>Unoccupies line(s) [1 -> Single - 3 -> Sin]
	/// </summary>
	/// <param name="_index">Respective index</param>
	/// <param name="_movementType">Movement to set free (corectly) the anchors</param>
	public void FreeAnchors(int _index, ThingController.MovementType _movementType) {
		// Must get the same movement type used to occupy, or the neighbour lanes stay occupied.
		if(!_movementType.Equals(ThingController.MovementType.SIN)) {
			instance.Anchors[_index].UnOccupy();
		}else{
			instance.Anchors[_index -1].UnOccupy();
			instance.Anchors[_index].UnOccupy();
			instance.Anchors[_index + 1].UnOccupy();
		}

	}//End of FreeAnchors method

	/// <summary>Coroutine that controls the behaviour of turtles turning one and another
	/// </summary>
	private IEnumerator TurtleCoroutine(){
		// When the state is not MOVE the enumerator ends without any wait or move.
		if(state.Equals(States.MOVE)) {
			//Waiting before make a try
			yield return new WaitForSeconds(currentTurtleStayTime);

			//Calculates available lanes
			int leftPosition = TurtleIndexAnchor - 1;
			int rightPosition = TurtleIndexAnchor + 1;		

			//Generates a value
			float random01 = Random.value;
			
			//First check should drop turtles to move or not (1-currentProb in a range 0.0001-1)						
			if(random01 <= currentProbTurtleMove){
				//Checks  randomly left side or right side
				if(random01 <= .5){
					//Check for anchor limits
					if(leftPosition < 0) {
						// At the left edge the turtle bounces to lane 1, so at least two anchors
						// are needed.
						leftPosition = 1;
					}

					//Check if left anchor can be used
					if(!Anchors[leftPosition].IsOccupied() || Anchors[leftPosition].BurstUsing.movementType.Equals(ThingController.MovementType.SIN)) {
						//Directly move to the next anchor
						TurtleIndexAnchor = leftPosition;
					}else if(Anchors[leftPosition].IsOccupied()){
						//Proceed to book this anchor and wait for movement
						nextTurtleIndexAnchor = leftPosition;
						state = States.MOVE_BOOKED;
					}
				}else{
					//Check for anchor limits
					if(rightPosition >= Anchors.Count) {
						// At the right edge the turtle bounces to the second-to-last lane.
						rightPosition = Anchors.Count - 2;
					}

					//Check if right anchor can be used
					if(!Anchors[rightPosition].IsOccupied() || Anchors[rightPosition].BurstUsing.movementType.Equals(ThingController.MovementType.SIN)) {
						//Directly move to the next anchor
						TurtleIndexAnchor = rightPosition;
					}else if(Anchors[rightPosition].IsOccupied()){
						//Proceed to book this anchor and wait for movement
						nextTurtleIndexAnchor = rightPosition;
						state = States.MOVE_BOOKED;
					}					
				}
			}

			//Update timer params
			currentTurtleStayTime -= Time.deltaTime;
			// Shrinks by one frame's delta per try and stays between the minimum and 10 seconds,
			// e.g. 3 - 0.02 = 2.98.
			currentTurtleStayTime = Mathf.Clamp(currentTurtleStayTime, minimmumTurtleStayTime, 10);

			//The incremental value still enough small to not set to 0 the probability
			currentProbTurtleMove += (currentProbTurtleMove * random01 * Time.deltaTime);

			//The state is different of MOVE only if the move has been booked
			if(state.Equals(States.MOVE_BOOKED)) {
				// A booked move ends this chain; Update resumes the cycle once the lane frees.
				yield return 0;
			}else{
				// Runs the next try as a nested coroutine, so it stays inside the handle that
				// Pause and Stop cancel.
				yield return TurtleCoroutine();
			}
		}
	}//End of TurtleCoroutine enumerator

	/// <summary>Coroutine that moves the turtle once it gets free
	/// </summary>
	/// <returns>Some IEnumerator to manage the flow on TurtleCoroutine</returns>
	private IEnumerator GoNextMoveCoroutine(){
		//Wait before movement is done
		yield return new WaitForSeconds(minimmumTurtleStayTime);

		//A stop (or a new start) meanwhile cancels the booked move
		if(!state.Equals(States.GO_BOOKED_MOVE)) {
			yield break;
		}

		// Repeats on every retry made while paused, and the move is done only once the game leaves
		// PAUSE.
		TurtleIndexAnchor = nextTurtleIndexAnchor;

		//Go to a resume or next move depending on the game state
		if(!SingletonMonobehaviour<GameController>.Instance.isGameStateAs(GameController.GameStates.PAUSE)) {			
			StartManager();
		}else{
			yield return GoNextMoveCoroutine();			
		}
		
		yield return 0;
	}//End of GoNextMoveCoroutine enumerator

	/// <summary>Starts the manager
	/// </summary>
	public void StartManager() {
		state = States.MOVE;
		// State must be MOVE before StartCoroutine, because the coroutine runs at once up to its
		// first yield and only does anything in MOVE.
		coroutineTurtleCoroutine = StartCoroutine(TurtleCoroutine());
	}//End of StartManager method

	/// <summary>Pauses the manager
	/// </summary>
	public void PauseManager() {
		// Only a running cycle is paused; a booked move keeps waiting for its lane.
		if(state.Equals(States.MOVE)) {
			state = States.PAUSE;
			StopCoroutine(coroutineTurtleCoroutine);
		}
	}//End of PauseManager method

	/// <summary>Resumes the manager
	/// </summary>
	public void ResumeManager() {
		if(state.Equals(States.PAUSE) || state.Equals(States.STOP)) {
			StartManager();
		}		
	}//End of ResumeManager method

	/// <summary>Stops the manager
	/// </summary>
	public void StopManager() {
		state = States.STOP;
		// Setting STOP also makes a pending GoNextMoveCoroutine end without moving.
		StopCoroutine(coroutineTurtleCoroutine);
	}//End of StopManager method

	//Drawing gizmos
	void OnDrawGizmos(){
		// Anchors is only built in Awake, so nothing is drawn before play starts.
		if(Anchors != null && Anchors.Count > 0) {
			//Turtle lane
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(Anchors[TurtleIndexAnchor].transform.position + Vector3.up, .5f);
			
			//Check for move order
			if(state.Equals(States.MOVE_BOOKED) || state.Equals(States.GO_BOOKED_MOVE)){
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(Anchors[nextTurtleIndexAnchor].transform.position + Vector3.up, .5f);
			}

			//Other occupied lanes
			foreach(CreationPointController anchor in Anchors){
				if(anchor.IsOccupied()){
					Gizmos.color = Color.green;
					Gizmos.DrawSphere(anchor.transform.position + Vector3.up * 1.5f, .5f);
				}
			}
		}		
	}//End of OnDrawGizmos method
}//End of AnchorsManager class
