using System.Collections.Generic;
using UnityEngine;

public class GameResourceManager : MonoBehaviour {
	//****************************************************************
	//  Main Elements
	//****************************************************************
	[Header("Prefabs")]
	public CoinController coinPrefab;
	public DiamondController diamondPrefab;
	
	[Header("Coins Parameters")]
	public int numCoinsPerThing;
	public int numberPreWarmCoins;
	public AudioClip[] coinGotByPlayerFXs;

	[Header("Diamonds Parameters")]
	public float secondsToAskNewDiamond;
	public float initialProbaToCreateDiamond;
	public float maxDiamondsIncreasedProb;

	#region Private
	private List<CoinController> coinsPresent;
	private List<DiamondController> diamondsPresent;
	private List<CoinController> poolCoins;
	private bool secondsToAskReached;
	private float currentProbToCreateDiamonds;
	private AudioSource myAudioSource;
	#endregion
	
//***************************************************************
//  DEPENDENCE and EVENT methods
//***************************************************************
	//Starts the manager
	void Start () {
		coinsPresent = new List<CoinController>();
		diamondsPresent = new List<DiamondController>();
		myAudioSource = GetComponent<AudioSource>();
		secondsToAskReached = false;
		
		//Prewarm coins
		poolCoins = new List<CoinController>();
		for(int k = 0;k < numberPreWarmCoins;k++){
			CoinController coin = Instantiate(coinPrefab);
			coin.transform.SetParent(this.transform);
			coin.SetToPool();
			poolCoins.Add(coin);
		}
		
		StartManager();
	}//End of Start method
	
	void Update(){
		//If the game was started check for diamond chances 
		if(SingletonMonobehaviour<GameController>.Instance.GameState.Equals(GameController.GameStates.PLAY)) {
			// The integer second must be a non-zero multiple of the interval, e.g. 10 rolls at 10,
			// 20 and 30.
			if((int)ArcadeGameMode.Instance.PlayTime != 0 && (int)ArcadeGameMode.Instance.PlayTime % secondsToAskNewDiamond == 0){
				// Many frames share the same integer second; the flag allows one roll per matching
				// second.
				if(!secondsToAskReached) {
					secondsToAskReached = true;
					
					float random01 = Random.value;
					// Strict comparison: a probability of 0 never creates a diamond.
					if(currentProbToCreateDiamonds > random01) {
						CreateDiamond();						
					}
				}				
			}else {
				// The flag only clears once the play time leaves a matching second.
				secondsToAskReached = false;
			}			
		}
	}//End of Update method
//DEPENDENCE and EVENT methods
//***************************************************************

	/// <summary>Set the status of the manager
	/// </summary>
	public void StartManager() {
		// Below the diamond limit the chance is doubled, e.g. 0.1 becomes 0.2.
		if(SingletonMonobehaviour<GameEconomy>.Instance.Diamonds < maxDiamondsIncreasedProb) {
			currentProbToCreateDiamonds = initialProbaToCreateDiamond * 2;
		}else{
			currentProbToCreateDiamonds = initialProbaToCreateDiamond;
		}
	}//End of StartManager method

	/// <summary>Stops and destroys all coins and diamonds present
	/// </summary>
	public void StopManager() {
		foreach(CoinController coin in coinsPresent) {
			// Present coins are destroyed rather than pooled; the pool itself is kept.
			Destroy(coin.gameObject);
		}
		coinsPresent.Clear();

		foreach(DiamondController diamond in diamondsPresent) {
			Destroy(diamond.gameObject);
		}
		diamondsPresent.Clear();
	}//End of StopManager method

	/// <summary>Method that creates a diamond once the dice proceeded
	/// </summary>
	public void CreateDiamond() {
		//Take a random anchor
		int randomAnchor = Random.Range(0, AnchorsManager.instance.Anchors.Count);
		// Any lane may be used, occupied or not.
		Transform transformToBePositionated = AnchorsManager.instance.Anchors[randomAnchor].transform;
		
		//Instance a new diamond into that position
		DiamondController diamond = Instantiate(diamondPrefab);
		diamond.Initialize(this);
		diamond.transform.position = transformToBePositionated.position;
		diamond.transform.SetParent(this.transform);

		
		diamondsPresent.Add(diamond);				
	}//End of CreateDiamond method

	/// <summary>Deletes the diamond when touches the floor
	/// </summary>
	/// <param name="_diamond">Diamond to be deleted</param>
	public void DeleteDiamond(DiamondController _diamond) {
		diamondsPresent.Remove(_diamond);
		Destroy(_diamond.gameObject);
	}//End of DeleteDiamond method
	
	//////////////////////////////////////////////
	/////////////////// COINS ////////////////////
	//////////////////////////////////////////////
	
	/// <summary>Creates a new coin
	/// </summary>
	/// <param name="_playerTransform">Player transform to check distances</param>
	/// <param name="_thingPosition">The position where the coin will be relocated</param>
	public void CreateCoin(Transform _playerTransform, Vector3 _thingPosition){
			CoinController coin;
			// Takes from the front of the pool and instantiates only when it is empty.
			if(poolCoins.Count > 0) {
				coin = poolCoins[0];
				poolCoins.RemoveAt(0);
			}else {
				coin = Instantiate(coinPrefab);
			}
			coin.Initialize(_playerTransform, this);
			coin.transform.position = _thingPosition;
			coin.transform.SetParent(this.transform);
			coin.Move();
			
			coinsPresent.Add(coin);
	}//End of CreateCoin method

	/// <summary>Deletes the coin when touches the floor
	/// </summary>
	/// <param name="_coin">Coin to be deleted</param>
	public void DeleteCoin(CoinController _coin) {
		coinsPresent.Remove(_coin);		
		// Coins are recycled, not destroyed, so the pool can grow beyond the prewarm count.
		_coin.SetToPool();
		poolCoins.Add(_coin);
	}//End of DeleteCoin method

	/// <summary>Proceeds to play a sound of getting the coin
	/// </summary>
	public void CoinGotByPlayer(){
		// Stopping first makes a fresh clip start from the beginning; the array must not be empty.
		myAudioSource.Stop();
		myAudioSource.clip = coinGotByPlayerFXs[Random.Range(0, coinGotByPlayerFXs.Length)];
		myAudioSource.Play();
	}//End of CoinGotByPlayer method
}//End of GameResourceManager class
