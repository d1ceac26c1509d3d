/*
 * Tracks one achievement's reward, goal and progress. Unlock and Claim move the status one way,
 * from LOCKED to UNLOCKED to CLAIMED, while SetStatus can set any status directly. Progress
 * changes only while the status is LOCKED, and it only ever rises, so it keeps the highest value
 * reported.
 */
using UnityEngine;

public class AchievementScriptableObject : ScriptableObject {

	public enum RewardTypes
	{
		COINS,
		DIAMONDS
	}

	public enum AchievementStatus
	{
		CLAIMED 	= 0,
		LOCKED 		= 1,
		UNLOCKED 	= 2
	}


	/// <summary>
	/// Defaults to CLAIMED (enum value 0) until SetStatus is called, so Unlock and progress changes
	/// have no effect before then.
	/// </summary>
	public AchievementStatus 	Status  {get; private set;}

	public GameAchievements.AchievementType achievementType;

	public int rewardQuantity;

	public RewardTypes rewardType;

	public float goal;

	public float maxProgress;

    public Sprite objectSprite;

    public string googlePlayCode;

	public void SetStatus(AchievementStatus _status)
	{
		Status = _status;
	}

	public void Unlock()
	{
		if(Status.Equals(AchievementStatus.LOCKED))
		{
			Status = AchievementStatus.UNLOCKED;
		}
	}

	public void Claim()
	{
		if(Status.Equals(AchievementStatus.UNLOCKED))
		{
			Status = AchievementStatus.CLAIMED;
		}
	}

	public void UpdateProgress(float _value)
	{	
		SetMaxProgress(_value);
	}

	public void AddProgress(float _amount)
	{
		// Example: with maxProgress 5, adding 2 passes 7, which is kept under the same locked-only
		// rule.
		float totalValue = maxProgress + _amount;
		
		SetMaxProgress(totalValue);
	}

	public void SetProgress(float _value)
	{
		SetMaxProgress(_value);
	}

	public void ResetProgress()
	{
		if(Status.Equals(AchievementStatus.LOCKED))
		{
			maxProgress = 0f;
		}
	}

	public bool HasReachedGoal()
	{
		return maxProgress >= goal;
	}

	/// <summary>
	/// Keeps the maximum value. With maxProgress 5, passing 3 leaves 5 and passing 8 sets 8; any
	/// call is ignored unless the status is LOCKED.
	/// </summary>
	private void SetMaxProgress(float _value)
	{
		if(Status.Equals(AchievementStatus.LOCKED))
		{
			if(_value > maxProgress)
			{
				maxProgress = _value;
			}
		}
	}

	public bool isLocked()
	{
		return Status.Equals(AchievementStatus.LOCKED);
	}
}
