/// <summary>
/// Formats seconds as minutes and two-digit seconds, truncating fractions and treating negatives as
/// 0; 125.9 gives 2:05.
/// </summary>
public static class TimeUtils
{
    public static string GetTimeFromSeconds(float _seconds)
    {
        int _totalSeconds = (int)_seconds;
        if (_totalSeconds < 0)
        {
            _totalSeconds = 0;
        }
        return string.Format("{0}:{1:00}", _totalSeconds / 60, _totalSeconds % 60);
    }
}
