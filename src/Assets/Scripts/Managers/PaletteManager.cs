using System.Collections.Generic;

using UnityEngine;

public class PaletteManager : SingletonMonobehaviour<PaletteManager> {

  public enum ToneType {
    BASE,
    LIGHT_LEVEL_1,
    LIGHT_LEVEL_2,
    LIGHT_LEVEL_3,
    DARK_BRIGHTNESS
  }

  public float light_level_1 = .7f;
  public float light_level_2 = .4f;
  public float light_level_3 = .35f;
  public float darkBrightness = .7f;

  private Dictionary<ToneType, PairColor> colorsForTypes;
  private PairColor currentPair;

  public List<PaletteScriptableObject> Palettes { get; private set; }
  public List<PackPaletteScriptableObject> Packs { get; private set; }
  public int CurrentIndexPalette { get; private set; }

  /// <summary>
  /// Awake resets every palette status: only the first loaded palette is BOUGHT and all others are
  /// BLOCKED. An empty "Palettes" folder makes Palettes[0] throw.
  /// </summary>
  private void Awake() {
    Palettes = new List<PaletteScriptableObject>(Resources.LoadAll<PaletteScriptableObject>("Palettes"));
    Packs = new List<PackPaletteScriptableObject>(Resources.LoadAll<PackPaletteScriptableObject>("PalettesPacks"));

    Palettes[0].SetStatus(PaletteScriptableObject.PaletteStatus.BOUGHT);
    for (int i = 1; i < Palettes.Count; i++) {
      Palettes[i].SetStatus(PaletteScriptableObject.PaletteStatus.BLOCKED);
    }

    CurrentIndexPalette = 0;

    currentPair = new PairColor(Palettes[CurrentIndexPalette].baseColor);

    colorsForTypes = new Dictionary<ToneType, PairColor>();
    colorsForTypes.Add(ToneType.BASE, currentPair);
    colorsForTypes.Add(ToneType.LIGHT_LEVEL_1, new PairColor(currentPair, 1, light_level_1, 1)); //1, .7, 1
    colorsForTypes.Add(ToneType.LIGHT_LEVEL_2, new PairColor(currentPair, 1, light_level_2, 1));//1, .4, 1
    colorsForTypes.Add(ToneType.DARK_BRIGHTNESS, new PairColor(currentPair, 1, 1, darkBrightness));//1, 1, .7
    colorsForTypes.Add(ToneType.LIGHT_LEVEL_3, new PairColor(currentPair, 1, light_level_3, 1));//1, .35, 1
  }

  /// <summary>
  /// Returns Color.clear until Awake has built the table. After that, Awake has added all five
  /// ToneType keys, so any value is found.
  /// </summary>
  public Color GetFirstColorOf(ToneType _type) {
    Color color = Color.clear;
    if (colorsForTypes != null) {
      color = colorsForTypes[_type].first;
    }
    return color;
  }

  public Color GetSecondColorOf(ToneType _type) {
    Color color = Color.clear;
    if (colorsForTypes != null) {
      color = colorsForTypes[_type].second;
    }
    return color;
  }

  public void ChangeToNextPalette() {
    CurrentIndexPalette = GetNextValidPalette(CurrentIndexPalette);
    SetPaletteColors();
  }

  public void ChangeFromPaletteIndex(int _index) {
    CurrentIndexPalette = _index;
    SetPaletteColors();
  }

  public void ChangeFromPalette(PaletteScriptableObject _scriptable) {
    // A palette that is not in Palettes gives -1, and SetPaletteColors then throws on
    // Palettes[-1].
    CurrentIndexPalette = Palettes.IndexOf(_scriptable);
    SetPaletteColors();
  }

  public void SetCurrentPalette(int _currentPalette) {
    CurrentIndexPalette = _currentPalette;
    SetPaletteColors();
  }

  public PaletteScriptableObject[] GetPalettesForPack(int _index) {
    return Packs[_index].palettePack.value;
  }

  public string GetTitleForPack(int _index) {
    return Packs[_index].palettePack.key;
  }

  public bool CanBuyAnyColor() {
    bool canBuy = false;
    foreach (PaletteScriptableObject scriptable in Palettes) {
      if (scriptable.Status.Equals(PaletteScriptableObject.PaletteStatus.BLOCKED) && SingletonMonobehaviour<GameEconomy>.Instance.Coins >= scriptable.cost) {
        canBuy = true;
        break;
      }
    }
    return canBuy;
  }

  public int GetIndexPackForCurrentPalette() {
    for (int i = 0; i < Packs.Count; i++) {
      foreach (PaletteScriptableObject scriptable in Packs[i].palettePack.value) {
        if (scriptable != null) {
          // Matches on the first base color, so the first pack holding a bought palette with that
          // color wins. Returns 0 when nothing matches.
          if (scriptable.Status.Equals(PaletteScriptableObject.PaletteStatus.BOUGHT) && scriptable.baseColor.first.Equals(currentPair.first)) {
            return i;
          }
        }
      }
    }

    return 0;


  }

  /// <summary>
  /// Overwrites the keys Awake added. Calling Add here would throw on the duplicate keys.
  /// </summary>
  private void SetPaletteColors() {
    currentPair = new PairColor(Palettes[CurrentIndexPalette].baseColor);

    colorsForTypes[ToneType.BASE] = currentPair;
    colorsForTypes[ToneType.LIGHT_LEVEL_1] = new PairColor(currentPair, 1, light_level_1, 1);
    colorsForTypes[ToneType.LIGHT_LEVEL_2] = new PairColor(currentPair, 1, light_level_2, 1);
    colorsForTypes[ToneType.DARK_BRIGHTNESS] = new PairColor(currentPair, 1, 1, darkBrightness);
    colorsForTypes[ToneType.LIGHT_LEVEL_3] = new PairColor(currentPair, 1, light_level_3, 1);
  }

  /// <summary>
  /// Wraps past the end and skips BLOCKED palettes. With 4 palettes and current 3, it checks 0
  /// next. This ends only if some palette is not BLOCKED; Awake leaves index 0 BOUGHT.
  /// </summary>
  private int GetNextValidPalette(int _current) {
    int next = _current + 1;

    if (next >= Palettes.Count) {
      next = 0;
    }

    if (Palettes[next].Status.Equals(PaletteScriptableObject.PaletteStatus.BLOCKED)) {
      return GetNextValidPalette(next);
    }

    return next;
  }
}
