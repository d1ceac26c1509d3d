/*
 * Sends Unity Analytics custom events. One is a per-match summary built from the game mode and the
 * managers' single-run counters. The other is a login event carrying the whole days since
 * LastTimeEnteredInGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GameAnalytics : SingletonMonobehaviour<GameAnalytics>
{

    /// <summary>
    /// Invoca al evento que envia la información al final de cada partida.
    /// </summary>
    public void InvokeGameFinishTracker()
    {
        string _eventName = "UserGameFinish";

        Dictionary<string, object> _customEventDictionary = new Dictionary<string, object>();
        // Every value is read at call time, so the event reflects the counters as they stand when
        // this method runs.
        _customEventDictionary.Add("playedTime", ArcadeGameMode.Instance.PlayTime);
        _customEventDictionary.Add("coinsGot", ArcadeGameMode.Instance.Coins);
        _customEventDictionary.Add("diamondsGot", ArcadeGameMode.Instance.Diamonds);
        _customEventDictionary.Add("enemiesDefeated", ThingManager.Instance.EnemiesDefeatedSingleMatch);
        _customEventDictionary.Add("swtichersGot", ItemManager.Instance.SwitchersGotSingleRun);
        _customEventDictionary.Add("bombsActivated", ItemManager.Instance.BombsActivatedSingleRun);
        _customEventDictionary.Add("bubblesActivated", ItemManager.Instance.BubblesActivatedSingleRun);
        // The skin is sent as its ToString text, while the palette is sent as its numeric index.
        _customEventDictionary.Add("playedSkin", SkinManager.Instance.CurrentSkin.ToString());
        _customEventDictionary.Add("playedPalette", PaletteManager.Instance.CurrentIndexPalette);

        Analytics.CustomEvent(_eventName, _customEventDictionary);
    }

    public void InvokeTimeSinceLastLoginTracker()
    {
        // The cast truncates TotalDays. For example, 1 day 23 hours becomes 1, which sends
        // nothing, so the event fires only from 2 whole days upward.
        int _daysSinceLastLogin = (int)(System.DateTime.Now - GameController.Instance.LastTimeEnteredInGame).TotalDays;
        if(_daysSinceLastLogin > 1)
        {
            string _eventName = "UserGameLogin";

            Dictionary<string, object> _customEventDictionary = new Dictionary<string, object>();
            _customEventDictionary.Add("daysSinceLastLogin", _daysSinceLastLogin);

            Analytics.CustomEvent(_eventName, _customEventDictionary);
        }
    }
}
