/*
 * Loads every AchievementScriptableObject from the Resources folder "Achievements" on Awake. Each
 * one is reset and indexed by its achievementType.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameAchievements : SingletonMonobehaviour<GameAchievements>
{
    /* <summary>
     * Tipos de achievements disponibles.
     * </summary> */
    public enum AchievementType { A_NEW_BEGINNER, A_NEW_PYROMANIAC, A_NEW_BUBBLEMAN, EXPERIENCED_SURVIVOR, ACTUAL_FIGHTER, MASTER_OF_SWITCHER,
        BOMBLASTER, BUBBLASTER, RISK_TAKER, MASTER_OF_FIGHTERS, MASTER_OF_PYROMANIACS, MASTER_OF_BUBBLEMAN, NO_MERCY, THE_PACIFIST,
        ULTIMATE_SURVIVOR, DEFINITIVE_SURVIVOR};
    public Dictionary<AchievementType, AchievementScriptableObject> Achievements { get; private set; }

    private void Awake()
    {
        AchievementScriptableObject[] _achievements = Resources.LoadAll<AchievementScriptableObject>("Achievements");
        this.Achievements = new Dictionary<AchievementType, AchievementScriptableObject>();
        for (int _i = 0; _i < _achievements.Length; _i++)
        {
            // The reset writes to the loaded assets themselves, so every Awake starts all
            // achievements at zero progress and LOCKED.
            _achievements[_i].maxProgress = 0;
            _achievements[_i].SetStatus(AchievementScriptableObject.AchievementStatus.LOCKED);
            // Dictionary.Add throws if two assets share an achievementType, and a type with no
            // asset has no key in Achievements.
            this.Achievements.Add(_achievements[_i].achievementType, _achievements[_i]);
        }
    }

}
