/*
 * Displays one achievement entry. Initialize hands it the achievement data and its manager. Start
 * then fills in the localized title, description, reward amount and reward icon once. Update
 * redraws progress and status every frame, so changes in the data show without a refresh call.
 * Claim passes this entry to the manager's claim coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementController : MonoBehaviour
{
    public float rewardTypeScale;    //How big could be the reward type prefab?

    public GameObject coinReward;
    public GameObject diamondReward;
    
    public RectTransform rewardType;

    [Header("Sprites")]
    public Sprite achievementUnlocked;
    public Sprite achievementLocked;     

    [Header("Texts")]
    public Text titleText;
    public Text descriptionText;
    public Text rewardText;
    public Text goalText;
    public Text claimedText;

    [Header("Images")]
    public Image achievementStatus;
    public Image achievementType;

    [Header("Progress Control")]
    public GameObject claimButton;
    public GameObject progressBar;
    public Image progress;

    public AchievementScriptableObject myScriptable { get; private set; }
    AchievementsManager myManager;

	/// <summary>
	/// Must run before Start, since Start reads myScriptable.
	/// </summary>
	public void Initialize(AchievementScriptableObject _achievement, AchievementsManager _myManager)
	{
        myScriptable = _achievement;                    //Stores scriptable information.
        myManager = _myManager;                         //Stores manager.
    }

	void Start()
	{
        // Localization keys are built from the achievement type, as "_" + type + "_TITLE" and "_"
        // + type + "_DESCRIPTION".
        titleText.text = SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_" + myScriptable.achievementType.ToString() + "_TITLE");
        descriptionText.text = SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_" + myScriptable.achievementType.ToString() + "_DESCRIPTION");
        rewardText.text = ResourcesUtils.GetFormatted( myScriptable.rewardQuantity );

        GameObject _rewardObj = null;

        // Any reward type other than COINS gets the diamond prefab.
        if (myScriptable.rewardType.Equals(AchievementScriptableObject.RewardTypes.COINS))
        {
            _rewardObj = Instantiate(coinReward);
        }
        else
        {
            _rewardObj = Instantiate(diamondReward);
        }

        // The reward icon is parented under rewardType, centred, and scaled uniformly by
        // rewardTypeScale.
        _rewardObj.transform.SetParent(rewardType);
        _rewardObj.transform.localPosition = Vector3.zero;
        _rewardObj.transform.localScale = Vector3.one * rewardTypeScale;

        achievementType.sprite = myScriptable.objectSprite;
    }

    public void Update()
    {
        // With maxProgress 7.6 and goal 10, the text reads "8/10" and the bar fills to 0.76.
        goalText.text = Mathf.RoundToInt(myScriptable.maxProgress) +"/"+ myScriptable.goal;
        progress.fillAmount = myScriptable.maxProgress / myScriptable.goal;

        // Claimed shows only the claimed label. Unlocked shows the goal text and the claim button.
        // Any other status shows the goal text and the progress bar. The type icon turns white
        // only once the achievement is claimed.
        if(myScriptable.Status.Equals(AchievementScriptableObject.AchievementStatus.CLAIMED))
        {
            achievementStatus.sprite = achievementUnlocked;

            claimedText.enabled = true;
            goalText.gameObject.SetActive(false);
            claimButton.SetActive(false);
            progressBar.SetActive(false);

            achievementType.color = Color.white;
        }
        else if(myScriptable.Status.Equals(AchievementScriptableObject.AchievementStatus.UNLOCKED))
        {
            achievementStatus.sprite = achievementUnlocked;

            claimedText.enabled = false;
            goalText.gameObject.SetActive(true);
            claimButton.SetActive(true);
            progressBar.SetActive(false);

            achievementType.color = Color.black;
        }
        else
        {
            achievementStatus.sprite = achievementLocked;

            claimedText.enabled = false;
            goalText.gameObject.SetActive(true);
            claimButton.SetActive(false);
            progressBar.SetActive(true);

            achievementType.color = Color.black;
        }
    }
	
	public void Claim()
	{
        // The coroutine runs on this component, so it stops if this entry's object is deactivated
        // or destroyed.
        StartCoroutine(myManager.ClaimAchievement(this));
    }
}
