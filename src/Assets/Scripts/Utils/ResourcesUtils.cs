using System.Globalization;

public static class ResourcesUtils
{
    private const int secondsToMultiplier = 60;

    /// <summary>
    /// N0 with the invariant culture gives commas and no decimals, so 1234567 gives 1,234,567.
    /// </summary>
    public static string GetFormatted(int _amount)
    {
        return _amount.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The multiplier is 1 plus whole minutes played: 130 s gives 3, so 40 coins give 120.
    /// </summary>
    public static int ComputeResult(int _coins, float _playTime)
    {
        int _multiplier = (int)(_playTime / secondsToMultiplier) + 1;
        return _coins * _multiplier;
    }
}
