/*
 * Checks game rules that need no run: version comparison of saves, palette tone colours, palette
 * cycling and whether the shop has anything affordable. The version test calls the private
 * comparer through reflection on the GamePersistance singleton; the others boot a fresh game with
 * Play.Boot and then act directly on the manager singletons. Every booted test ends by checking
 * that the engine logged no exceptions.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesMenuTests
{
    // A save's version (first) is older than the game's (second) → 1, newer → -1, same → 0; numbers, not text; only major.minor count.
    [Theory]
    [InlineData("1.0", "1.1", 1)]
    [InlineData("2.0", "1.9", -1)]
    [InlineData("1.9", "1.10", 1)]
    [InlineData("1.0", "1.0", 0)]
    [InlineData("1.0.1", "1.0.7", 0)]
    [InlineData("1", "1.1", 1)]
    [InlineData("1.1", "1", -1)]
    public void VersionComparison(string _saved, string _game, int _expected)
    {
        // The comparer is a private instance method, so it is looked up with NonPublic | Instance
        // and invoked on the singleton; the boxed int result is compared with the expected value.
        MethodInfo compare = typeof(GamePersistance).GetMethod("CompareBetweenVersions", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(_expected, compare.Invoke(GamePersistance.Instance, new object[] { _saved, _game }));
    }

    // Each tone keeps the palette's hue and multiplies saturation (light levels .7/.4/.35) or value (dark .7), for both colours.
    [Theory]
    [InlineData(0, PaletteManager.ToneType.BASE, 0.2f, 0.8f, 0.3f, 0.95f, 0.3f, 0.25f)]
    [InlineData(0, PaletteManager.ToneType.LIGHT_LEVEL_1, 0.38f, 0.8f, 0.45f, 0.95f, 0.495f, 0.46f)]
    [InlineData(0, PaletteManager.ToneType.LIGHT_LEVEL_2, 0.56f, 0.8f, 0.6f, 0.95f, 0.69f, 0.67f)]
    [InlineData(0, PaletteManager.ToneType.LIGHT_LEVEL_3, 0.59f, 0.8f, 0.625f, 0.95f, 0.7225f, 0.705f)]
    [InlineData(0, PaletteManager.ToneType.DARK_BRIGHTNESS, 0.14f, 0.56f, 0.21f, 0.665f, 0.21f, 0.175f)]
    [InlineData(1, PaletteManager.ToneType.LIGHT_LEVEL_2, 0.63f, 0.75f, 0.95f, 1f, 0.9f, 0.64f)]
    [InlineData(1, PaletteManager.ToneType.DARK_BRIGHTNESS, 0.105f, 0.315f, 0.665f, 0.7f, 0.525f, 0.07f)]
    public void PaletteTones(int _palette, PaletteManager.ToneType _tone, float _r1, float _g1, float _b1, float _r2, float _g2, float _b2)
    {
        // Worked row: base (0.2, 0.8, 0.3) has value 0.8 and saturation 0.75; LIGHT_LEVEL_1 makes
        // saturation 0.525, so red and the minimum become 0.8 × (1 − 0.525) = 0.38 while the hue
        // stays the same.
        Play.Boot();
        PaletteManager palettes = SingletonMonobehaviour<PaletteManager>.Instance;
        palettes.ChangeFromPaletteIndex(_palette);
        AssertColor(new Color(_r1, _g1, _b1), palettes.GetFirstColorOf(_tone));
        AssertColor(new Color(_r2, _g2, _b2), palettes.GetSecondColorOf(_tone));
        Play.NoExceptions();
    }

    /// <summary>
    /// Colour channels may differ by up to 1e-3, which absorbs float rounding in the HSV round
    /// trip; alpha must be exactly 1.
    /// </summary>
    static void AssertColor(Color _expected, Color _actual)
    {
        Assert.True(Mathf.Abs(_expected.r - _actual.r) < 1e-3f && Mathf.Abs(_expected.g - _actual.g) < 1e-3f
            && Mathf.Abs(_expected.b - _actual.b) < 1e-3f && _actual.a == 1f, _expected + " != " + _actual);
    }

    // The next palette is the next owned one, skipping blocked ones and wrapping around.
    [Theory]
    [InlineData("0", 0, 0)]
    [InlineData("0,2", 0, 2)]
    [InlineData("0,3,5", 3, 5)]
    [InlineData("0,3,5", 5, 0)]
    [InlineData("0,2,4", 4, 0)]
    public void NextOwnedPalette(string _owned, int _current, int _expected)
    {
        // The fresh boot leaves the data folder empty, so ownership comes from the statuses set
        // below.
        Play.Boot();
        PaletteManager palettes = SingletonMonobehaviour<PaletteManager>.Instance;
        foreach (int index in _owned.Split(',').Select(int.Parse))
        {
            palettes.Palettes[index].SetStatus(PaletteScriptableObject.PaletteStatus.BOUGHT);
        }
        // Statuses are set before choosing the current palette. With only palette 0 owned, the
        // next one wraps back to 0 itself.
        palettes.ChangeFromPaletteIndex(_current);
        palettes.ChangeToNextPalette();
        Assert.Equal(_expected, palettes.CurrentIndexPalette);
        Play.NoExceptions();
    }

    // Something can be bought (and the shop's badge shows) when a blocked skin costs no more coins or diamonds than owned, a blocked palette no more coins.
    [Theory]
    [InlineData(0, 0, false, false, false)]
    [InlineData(99, 4, false, false, false)]
    [InlineData(100, 0, false, true, false)]
    [InlineData(150, 0, false, true, true)]
    [InlineData(0, 5, false, true, false)]
    [InlineData(150, 5, true, false, false)]
    [InlineData(200, 0, true, true, false)]
    public void CanBuyAnySkinOrColour(int _coins, int _diamonds, bool _ownCheapest, bool _skin, bool _colour)
    {
        // The rows show that, with nothing owned, 100 coins or 5 diamonds buy a skin and 150 coins
        // buy a colour; owning the cheapest ones raises those needs to 200 coins for a skin.
        Play.Boot();
        SkinManager skins = SingletonMonobehaviour<SkinManager>.Instance;
        PaletteManager palettes = SingletonMonobehaviour<PaletteManager>.Instance;
        if (_ownCheapest)
        {
            skins.Skins[SkinManager.SkinTypes.GIRL].SetStatus(SkinScriptableObject.SkinStatus.BOUGHT);
            skins.Skins[SkinManager.SkinTypes.CLEOPATRA].SetStatus(SkinScriptableObject.SkinStatus.BOUGHT);
            palettes.Palettes[1].SetStatus(PaletteScriptableObject.PaletteStatus.BOUGHT);
        }
        SingletonMonobehaviour<GameEconomy>.Instance.SetCoins(_coins);
        SingletonMonobehaviour<GameEconomy>.Instance.SetDiamonds(_diamonds);
        Assert.Equal(_skin, skins.CanBuyAnySkin());
        Assert.Equal(_colour, palettes.CanBuyAnyColor());
        // True is passed, yet the badge is expected only when a skin or a colour can be bought, so
        // the manager must decide from the shop checks.
        NotificationsManager.Instance.SetNotification(NotificationsManager.NotificationType.REWARD, true);
        Assert.Equal(_skin || _colour, NotificationsManager.Instance.rewardNotification.activeSelf);
        Play.NoExceptions();
    }
}
