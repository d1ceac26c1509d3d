/*
 * Drives the achievements screen and achievement progress. Start creates one list element per
 * achievement, counts those already unlocked or claimed, and subscribes to item and enemy events
 * that add progress. Each frame, Update feeds live counters into progress, unlocks any locked
 * achievement that has reached its goal, and refreshes the total percentage text. Claiming runs as
 * a coroutine that grants the reward and saves the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AchievementsManager : MonoBehaviour 
{
	public Text totalUnlockedText;
	public AchievementController achievementElementPrefab;
	public RectTransform contentTransform;
	public FadeScreenController flashEffect;

	public AudioClip unlockFX;
    public AudioClip claimFX;

	List<AchievementController> achievementElements;
	/// <summary>
	/// Count of achievements that are unlocked or claimed. Start seeds it and Update increases it,
	/// and it must stay in step with achievementElements for the percentage to be right.
	/// </summary>
	int achievementsUnlocked;




	void Start () 
	{
		achievementElements = new List<AchievementController>();
		achievementsUnlocked = 0;
		foreach(GameAchievements.AchievementType t in SingletonMonobehaviour<GameAchievements>.Instance.Achievements.Keys)
		{
			AchievementController element = GameObject.Instantiate<AchievementController>(this.achievementElementPrefab);
			element.Initialize(SingletonMonobehaviour<GameAchievements>.Instance.Achievements[t], this);
			element.transform.SetParent(this.contentTransform);
			element.transform.localScale = Vector3.one;
			// Both UNLOCKED and CLAIMED count, so the total does not drop when a reward is taken.
			if (element.myScriptable.Status.Equals(AchievementScriptableObject.AchievementStatus.UNLOCKED) || element.myScriptable.Status.Equals(AchievementScriptableObject.AchievementStatus.CLAIMED))
			{
				achievementsUnlocked++;
			}
			achievementElements.Add(element);
		}

		// ItemManager.Instance and ThingManager.Instance must already exist when Start runs.
		ItemManager.Instance.OnBubbleActivated += HandleBubbleActivated;
		ItemManager.Instance.OnBombActivated += HandleBombActivated;
		ThingManager.Instance.OnEnemyDestroyed += HandleEnemyDestroyed;
		ThingManager.Instance.OnThingsDestroyedSingleBomb += HandleThingsDestroyedBySingleBomb;
	}

	void Update () 
	{
		// The survival, pacifist and no-mercy counters are fed only while the game is in PLAY; the
		// four calls below run in every state.
		if(SingletonMonobehaviour<GameController>.Instance.GameState.Equals(GameController.GameStates.PLAY))
		{
			SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_BEGINNER].UpdateProgress(ArcadeGameMode.Instance.TotalAliveSingleGame);
			SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.EXPERIENCED_SURVIVOR].UpdateProgress(ArcadeGameMode.Instance.TotalAliveSingleGame);
			SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.ULTIMATE_SURVIVOR].UpdateProgress(ArcadeGameMode.Instance.TotalAliveSingleGame);
			SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.DEFINITIVE_SURVIVOR].UpdateProgress(ArcadeGameMode.Instance.TotalAliveSingleGame);
			SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.THE_PACIFIST].UpdateProgress(ThingManager.Instance.TimeBeingPacifist);
			SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.NO_MERCY].UpdateProgress(ThingManager.Instance.TimeNoMercy);
		}

		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.BUBBLASTER].UpdateProgress(ItemManager.Instance.TimeSingleBubbleAlive);
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.RISK_TAKER].UpdateProgress(ItemManager.Instance.TimeNotTouchingSwitcher);
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.MASTER_OF_SWITCHER].UpdateProgress(ItemManager.Instance.SwitchersGotSingleRun);
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.ACTUAL_FIGHTER].UpdateProgress(ThingManager.Instance.EnemiesDefeatedSingleMatch);

		foreach(AchievementScriptableObject t in SingletonMonobehaviour<GameAchievements>.Instance.Achievements.Values)
		{
			if (t.HasReachedGoal())
			{
				// The LOCKED check makes the unlock, sound, notification and score report happen
				// once, even though HasReachedGoal stays true on later frames.
				if(t.Status.Equals(AchievementScriptableObject.AchievementStatus.LOCKED))
				{
					t.Unlock();
                    achievementsUnlocked++;

					SoundManager.Instance.Play2DSound(unlockFX);

                    NotificationsManager.Instance.SetNotification(NotificationsManager.NotificationType.ACHIEVEMENT, true);

                    // Social Network Implementation
                    Social.ReportProgress(t.googlePlayCode, 100.0f, (bool success) => {});
				}
			}
		}

		// Example: 7 of 20 achievements gives 0.35, shown as "TOTAL 35%".
		float percentageUnlocked = (float)achievementsUnlocked / achievementElements.Count;
		this.totalUnlockedText.text = string.Format("TOTAL {0}%", Mathf.RoundToInt(percentageUnlocked * 100.0f));
	}

	/// <summary>
	/// Each activation adds 1 to both the beginner and the master achievement of the same kind.
	/// </summary>
	void HandleBubbleActivated()
	{
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_BUBBLEMAN].AddProgress(1.0f);
        SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.MASTER_OF_BUBBLEMAN].AddProgress(1.0f);
	}

	void HandleBombActivated()
	{
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_PYROMANIAC].AddProgress(1.0f);
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.MASTER_OF_PYROMANIACS].AddProgress(1.0f);
	}

	void HandleEnemyDestroyed()
	{
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.MASTER_OF_FIGHTERS].AddProgress(1.0f);
	}

	/// <summary>
	/// Passes the count from one bomb as the progress value rather than adding it, unlike the
	/// handlers above.
	/// </summary>
	void HandleThingsDestroyedBySingleBomb(int _thingsDestroyed)
	{
		SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.BOMBLASTER].UpdateProgress(_thingsDestroyed);
	}

	/// <summary>
	/// Must be started with StartCoroutine. The flash and claim sound start first, and the reward
	/// is granted 0.5 seconds later, between StartFadeOut and StartFadeIn. Any reward type other
	/// than COINS pays out diamonds. The game is saved right after the reward, so the claimed
	/// status and the new balance are written together.
	/// </summary>
	public IEnumerator ClaimAchievement(AchievementController _achievement)
	{
		this.flashEffect.StartFadeOut();
        SoundManager.Instance.Play2DSound(claimFX);
        yield return new WaitForSeconds(0.5f);
		_achievement.myScriptable.Claim();
		if(_achievement.myScriptable.rewardType.Equals(AchievementScriptableObject.RewardTypes.COINS))
		{
			SingletonMonobehaviour<GameEconomy>.Instance.AddCoins(_achievement.myScriptable.rewardQuantity);
		}
		else
		{
			SingletonMonobehaviour<GameEconomy>.Instance.AddDiamonds(_achievement.myScriptable.rewardQuantity);
		}

		SingletonMonobehaviour<GamePersistance>.Instance.Save();
		
		this.flashEffect.StartFadeIn();
	}
}
