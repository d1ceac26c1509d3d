using System.Collections;
using UnityEngine;

public class ItemManager : MonoBehaviour {
	//****************************************************************
	//  Main Elements
	//****************************************************************
	public Item[] itemsPrefabs;

	[Header("Switcher Params")]
	public SwitcherController switcherPrefab;
	public float switcherSeconds;

	[Header("Items Thresholds")]
	public int obstaclesNumThreshold;
	public int pointersNumThreshold;

	[Header("Items timers")]
	public float itemDelay;
	public float itemCreation;

	#region Shared
	public static ItemManager Instance { get; private set; }
	
	//Stats from single run
	public float TimeSingleBubbleAlive { get; private set; }
	public float TimeNotTouchingSwitcher { get; private set; }
	public int SwitchersGotSingleRun { get; private set; }
	public int BombsActivatedSingleRun { get; private set; }
	public int BubblesActivatedSingleRun { get; private set; }
	#endregion

	#region Private
	private enum ItemManagerStates{
		START,CREATE,PAUSE,STOP
	}
	private ItemManagerStates state;				//Current state of the item manager
	private ThingManager thingManager;				//Reference used to count the obstacles
	private float currentSwitcherTime;				//Seconds accumulated before a switcher is created
	private float currentItemTime;					//Seconds accumulated before an item is created
	private bool switcherPresent;					//True while a switcher is on screen
	private bool shieldActive;						//True while a bubble shield is active
	private Item currentItemOnScreen;				//Bubble or bomb currently on screen
	#endregion

	#region Singleton
	private void Awake(){
		// The first instance is kept; later ones never replace it.
		if(Instance == null)  {
			Instance = this;
		}		
	}//End of Awake method
	#endregion

	//Initializes the components
	void Start(){
		thingManager = FindObjectOfType<ThingManager>();
		currentItemOnScreen = null;
		currentSwitcherTime = 0f;
		shieldActive = false;
		// Nothing is created until StartManager switches to CREATE.
		state = ItemManagerStates.STOP;
	}//End of Start method

	/// <summary>Frame update to create the switcher and bubbles or bombs
	/// </summary>
	void Update () {
		//Check for the switcher and for break the combos
		if(SingletonMonobehaviour<GameController>.Instance.isGameStateAs(GameController.GameStates.PLAY)){
			// Counts all play time, whatever the item state, until a switcher is taken.
			TimeNotTouchingSwitcher += Time.deltaTime;
		}
		
		if(state.Equals(ItemManagerStates.CREATE)){
			//Accumulates the time the bubble shield is alive
			if(currentItemOnScreen != null && currentItemOnScreen.GetType() == typeof(BubbleController) && shieldActive) {
				TimeSingleBubbleAlive += Time.deltaTime;
			}
			
			//Checks if can create a bubble or bomb
			if(currentItemOnScreen == null){
				// Each occupied lane counts once, so a SIN burst adds three.
				int occupiedAnchors = 0;
				foreach(CreationPointController aPoint in AnchorsManager.instance.Anchors){
					if(aPoint.IsOccupied()){ 
						occupiedAnchors++;
					}						
				}					
				
				//Creates a bomb if there are several obstacle collitions OR pointers
				if(thingManager.GetNumObstacles() >= obstaclesNumThreshold){
					CreateItem(itemsPrefabs[0]);
				}else if(occupiedAnchors >= pointersNumThreshold) {
					CreateItem(itemsPrefabs[1]);
				}else{
					//Randomly thows to create a bubble or a bomb after a time
					if(currentItemTime >= itemCreation){
						CreateItem(itemsPrefabs[Random.Range(0,itemsPrefabs.Length)]);
					}else{
						//Accumulates times
						currentItemTime += Time.deltaTime;
					}
				}
			}
			
			//Time when the switcher is created
			if(currentSwitcherTime >= switcherSeconds && !switcherPresent) {
				CreateSwitcher();
			}else {
				currentSwitcherTime += Time.deltaTime;
			}
		}//End of if state CREATE
	}//End of Update method

	//End of independent methods
	//-----------------------------------------------------------
		
	#region Switcher
	/// <summary>Create a new Switcher to be captured
	/// </summary>
	private void CreateSwitcher() {
		//Instances a new SwitcherController
		SwitcherController switcher = Instantiate(switcherPrefab);
		
		//Sets position in a random anchor
		Vector3 switcherPosition = 
			AnchorsManager.instance.Anchors[Random.Range(0,AnchorsManager.instance.Anchors.Count)].transform.position;
		switcher.transform.position = switcherPosition;
		switcher.transform.SetParent(this.transform);
		switcherPresent = true;
	}//End of CreateSwitcher method

	/// <summary>Actions when player has got the switcher
	/// </summary>
	/// <param name="_switcher">Switcher destroyed by the player in returning to destroy it here</param>
	public void SwitcherGotByPlayer(SwitcherController _switcher) {
		SwitchersGotSingleRun++;
		TimeNotTouchingSwitcher = 0;
		// Listeners run before the switcher is destroyed.
		if(OnSwitcherGot != null){
			OnSwitcherGot();
		}
		DeleteSwitcher(_switcher);
	}//End of SwitcherGotByPlayer method

	/// <summary>Deletes the switcher that has been collided
	/// </summary>
	/// <param name="_switcher">Switcher to be deleted from the scene</param>
	public void DeleteSwitcher(SwitcherController _switcher) {
		Destroy(_switcher.gameObject);
		currentSwitcherTime = 0f;
		switcherPresent = false;
	}//End of DeleteSwitcher method
	#endregion

	//End of the switcher methods
	//-----------------------------------------------------------

	#region Bubbles and Bombs	
	/// <summary>Create a new bubble or bombs
	/// </summary>
	/// <param name="_selectedPrefab">Prefab of the item to be created</param>
	private void CreateItem(Item _selectedPrefab) {
		//Check for null in the gameOver
		if(currentItemOnScreen == null) {
			//Instances a new item
			Item item = Instantiate(_selectedPrefab);
			
			//Sets position in a random inner anchor
			Vector3 itemPosition = 
				AnchorsManager.instance.Anchors[Random.Range(2, AnchorsManager.instance.Anchors.Count-2)].transform.position;
			item.transform.position = itemPosition;
			item.transform.SetParent(this.transform);
			
			//Control if the currentElementOnScreen is null
			currentItemTime= 0f;
			currentItemOnScreen = item;
		}
	}//End of CreateItem method

	/// <summary>Method that registers the item got by the player and notifies the listeners
	/// </summary>
	public void ItemGotByPlayer(Item _item){
		//Check if the BubbleController gotn or the BombController
		if(_item.GetType() == typeof(BubbleController)) {
			//Proceeds to create a shield effect
			shieldActive = true;
			BubblesActivatedSingleRun++;
			if(OnBubbleActivated != null){
				OnBubbleActivated();
			}
		}else{
			BombsActivatedSingleRun++;
			if(OnBombActivated != null){
				OnBombActivated();
			}
		}	
	}//End of ItemGotByPlayer method

	/// <summary>Delegated method that deletes a bubble or bomb once collided or not touched
	/// </summary>
	/// <param name="_item">Item to be deleted</param>
	public void DeleteItem(Item _item) {
		//Check if the BubbleController gotn or the BombController
		if(_item.GetType() == typeof(BubbleController)) {
			TimeSingleBubbleAlive = 0f;
			shieldActive = false;
		}

		//Proceeds to delete the item collided
		currentItemOnScreen = null;
		Destroy(_item.gameObject);

		//Proceeds to pause the item manager
		PauseManager();
		StartCoroutine(WaitDelayItem());		
	}//End of DeleteItem method

	// Waits the provided time and start the state machine
	private IEnumerator WaitDelayItem() {
		//Waits the seconds
		yield return new WaitForSeconds(itemDelay);

		//Resumes the creation if the manager is still paused
		if(state.Equals(ItemManagerStates.PAUSE)) {
			ResumeManager();
		}

		//End this coroutine
		yield return 0;
	}//End of WaitDelayItem enumerator
	#endregion

	#region Pause & Start methods
	/// <summary>Starts the item state machine
	/// </summary>
	public void StartManager() {
		// Resets the single run stats but not the item and switcher timers.
		state = ItemManagerStates.CREATE;
		SwitchersGotSingleRun = 0;
		BombsActivatedSingleRun = 0;
		BubblesActivatedSingleRun = 0;
		TimeNotTouchingSwitcher = 0;
		TimeSingleBubbleAlive = 0;
		switcherPresent = false;
		shieldActive = false;
	}//End of StartManager method

	/// <summary>Deletes the items from the scene in the game over
	/// </summary>
	public void StopManager() {
		// Collects every Item in the scene, not only the one tracked as on screen.
		Item[] items = FindObjectsOfType<Item>();
		currentSwitcherTime = 0;
		switcherPresent = false;
		shieldActive = false;
		currentItemOnScreen = null;
		foreach(Item item in items){
			Destroy(item.gameObject);
		}
		state = ItemManagerStates.STOP;
	}//End of StopManager method

	/// <summary>Pauses the items manager
	/// </summary>
	public void PauseManager() {
		state = ItemManagerStates.PAUSE;
	}//End of PauseManager method

	/// <summary>Resumes the item state machine
	/// </summary>
	public void ResumeManager() {
		state = ItemManagerStates.CREATE;
	}//End of ResumeManager method

	#endregion

	//End of bubbles and bombs methods
	//-----------------------------------------------------------

	#region Delegators
	//When a explosion occours the points are multiply by 2. 
	public delegate void BombActivatedAction();

	//When a bubble is activated the player must take a wanted cube to earn extra points
	public delegate void BubbleActivatedAction();

	//Delegate method to set the combo to zero
	public delegate void SwitcherGotAction();
	/// <summary>
	/// Each event is raised only when it has subscribers.
	/// </summary>
	public event SwitcherGotAction OnSwitcherGot;
	public event BubbleActivatedAction OnBubbleActivated;
	public event BombActivatedAction OnBombActivated;
	#endregion
}//End of ItemManager class
