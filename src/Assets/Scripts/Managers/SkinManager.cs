/*
 * Loads every skin asset and skin pack from Resources, tracks the selected skin and answers pack
 * and purchase queries. Awake builds Skins and Packs, so it must run before the other methods. It
 * also resets every skin's status, with BASIC bought and all others blocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : SingletonMonobehaviour<SkinManager> {

  /// <summary>
  /// ChangeSkin saves these values as ints, and members without explicit values are numbered in
  /// order from 0, so reordering them changes what a saved value means.
  /// </summary>
  public enum SkinTypes {
    BASIC,
    GIRL,
    BAD_GUY,
    NERD,

    MEXICAN,
    CLEOPATRA,
    THIEF,
    CLOWN,

    NINJA,
    KNIGHT,
    MAGICIAN,
    FAIRY,

    LEPRECHAUN,
    MINER,
    NURSE,
    PEASANT,


    NONE = 100
  }

  public Dictionary<SkinTypes, SkinScriptableObject> Skins { get; private set; }
  public PackSkinScriptableObject[] Packs { get; private set; }
  public SkinTypes CurrentSkin { get; private set; }

  private void Awake() {
    Skins = new Dictionary<SkinTypes, SkinScriptableObject>();
    foreach (SkinScriptableObject scriptable in Resources.LoadAll<SkinScriptableObject>("Skins")) {
      if (scriptable.skinType.Equals(SkinTypes.BASIC))
        scriptable.SetStatus(SkinScriptableObject.SkinStatus.BOUGHT);
      else
        scriptable.SetStatus(SkinScriptableObject.SkinStatus.BLOCKED);
      // Add throws if two assets share a skinType.
      Skins.Add(scriptable.skinType, scriptable);
    }

    Packs = Resources.LoadAll<PackSkinScriptableObject>("SkinPacks");

    CurrentSkin = SkinTypes.BASIC;
  }

  public SkinScriptableObject[] GetSkinsForPack(int _index) {
    List<SkinScriptableObject> skins = new List<SkinScriptableObject>();
    // Skins come back in pack order; a type with no loaded asset throws on lookup.
    foreach (SkinTypes type in Packs[_index].skinPack.value) {
      skins.Add(Skins[type]);
    }
    return skins.ToArray();
  }

  public string GetPackTitle(int _index) {
    return Packs[_index].skinPack.key;
  }

  public int GetIndexPackForCurrentSkin() {
    for (int i = 0; i < Packs.Length; i++) {
      foreach (SkinTypes type in Packs[i].skinPack.value) {
        if (type.Equals(CurrentSkin)) {
          return i;
        }
      }
    }
    // Also returned when the current skin belongs to no pack.
    return 0;
  }

  public GameObject GetCurrentSkinPlayerPrefab() {
    return Skins[CurrentSkin].skinPrefab.gameObject;
  }

  public void SetCurrentSkin(SkinTypes _currentSkin) {
    CurrentSkin = _currentSkin;
  }

  /// <summary>
  /// Unlike SetCurrentSkin, this also persists the choice in PlayerPrefs under "Skin".
  /// </summary>
  public void ChangeSkin(SkinTypes _skin) {
    PlayerPrefs.SetInt("Skin", (int)_skin);
    CurrentSkin = _skin;
  }

  public bool CanBuyAnySkin() {
    bool canBuy = false;
    foreach (SkinScriptableObject scriptable in Skins.Values) {
      if (scriptable.Status.Equals(SkinScriptableObject.SkinStatus.BLOCKED)) {
        // A cost of 0 means that currency cannot buy the skin, and either currency suffices:
        // coinCost 0, diamondCost 50 and 60 diamonds gives true.
        if ((scriptable.coinCost > 0 && (SingletonMonobehaviour<GameEconomy>.Instance.Coins >= scriptable.coinCost)) ||
            (scriptable.diamondCost > 0 && (SingletonMonobehaviour<GameEconomy>.Instance.Diamonds >= scriptable.diamondCost))) {
          canBuy = true;
          break;
        }
      }
    }

    return canBuy;
  }
}
