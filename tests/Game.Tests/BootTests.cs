using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    // The boot scene loads the menu and the arcade, the menu shows the player's coins and diamonds.
    [Fact]
    public void BootShowsTheMenuWithCoinsAndDiamonds()
    {
        Play.Boot();

        // Each boot gets a fresh data folder, so both counts start at zero.
        Assert.Equal("0", Play.Text("Coins"));
        Assert.Equal("0", Play.Text("Diamonds"));
        Assert.Equal("Play", Play.Text("PlayLabel"));
        Assert.True(GameController.Instance.isGameStateAs(GameController.GameStates.READY));
        Assert.NotNull(ArcadeGameMode.Instance);

        //The menu's fade-in reaches clear and is reported done
        FadeScreenController fade = GameObject.Find("FadeScreen").GetComponent<FadeScreenController>();
        // At 30 frames a second, 15 frames for the fade-in.
        Play.Seconds(0.5f);
        Assert.True(fade.IsFadeDone());
        Assert.Equal(Color.clear, fade.GetComponent<Image>().color);
        Play.NoExceptions();
    }
}
