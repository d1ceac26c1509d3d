using UnityEngine;

public class GameInput : MonoBehaviour {
	//****************************************************************
	//  Main Elements
	//****************************************************************
	public static GameInput instance = null;

	#region share
	public Vector3 TouchPosition {get; private set;}			//World point of the finger (z = 0)
	public Vector2 DeltaPosition {get; private set;}			//Finger movement this frame in world units, each axis in -1..1
	public bool CanMove {get {return touching && !isOverUIElement;}}
	#endregion

	#region private
	private bool touching;										//True while the finger (mouse button 0) is down
	private bool isOverUIElement;								//True while a UI element is being pressed
	#endregion

//***************************************************************
//  MonoBehaviour PUBLIC and PRIVATE methods
//***************************************************************
	void Awake () {
		instance = this;
	}//End of Awake method

	//Reads the finger once per frame
	void Update () {
		if(Input.GetMouseButton(0)) {
			Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			worldPoint.z = 0f;

			//The first frame of a touch has no movement
			if(touching) {
				Vector3 delta = worldPoint - TouchPosition;
				DeltaPosition = new Vector2(Mathf.Clamp(delta.x, -1f, 1f), Mathf.Clamp(delta.y, -1f, 1f));
			}else{
				DeltaPosition = Vector2.zero;
			}

			TouchPosition = worldPoint;
			touching = true;
		}else{
			//A released finger is over no UI element, even if the element was hidden before its pointer up
			touching = false;
			isOverUIElement = false;
			DeltaPosition = Vector2.zero;
		}
	}//End of Update method

	/// <summary>Marks whether the finger is pressing a UI element (the player must not follow it)
	/// </summary>
	/// <param name="_value">True on pointer down, false on pointer up</param>
	public void SetIsOverUIElement(bool _value) {
		isOverUIElement = _value;
	}//End of SetIsOverUIElement method

	/// <summary>Forgets the current touch: the next frame starts a new one
	/// </summary>
	public void ResetTouchPosition() {
		TouchPosition = Vector3.zero;
		DeltaPosition = Vector2.zero;
		touching = false;
	}//End of ResetTouchPosition method

	/// <summary>True the frame the back button (Escape) is pressed
	/// </summary>
	public bool BackButtonPressed() {
		return Input.GetKeyDown(KeyCode.Escape);
	}//End of BackButtonPressed method

	/// <summary>Half the width of the main camera in world units
	/// </summary>
	public float GetWidthLimit() {
		return Camera.main.orthographicSize * Camera.main.aspect;
	}//End of GetWidthLimit method

	/// <summary>Half the height of the main camera in world units
	/// </summary>
	public float GetHeightLimit() {
		return Camera.main.orthographicSize;
	}//End of GetHeightLimit method
}//End of GameInput class
