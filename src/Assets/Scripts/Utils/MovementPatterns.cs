/*
 * Computes the next position for a linear or a sine movement; callers assign the returned value
 * themselves.
 */
using UnityEngine;

public static class MovementPatterns
{
    public static Vector3 ApplyLinearPattern(Transform _transform, float _xSpeed, float _ySpeed)
    {
        return _transform.position + new Vector3(_xSpeed, _ySpeed, 0) * Time.deltaTime;
    }

    public static Vector3 ApplySinPattern(Transform _transform, Vector3 _initialPosition, float _amplitude, float _waveIndex, float _sinusoidalSpeed, float _linearSpeed)
    {
        // x is absolute, a sine around the start x: amplitude 2 with waveIndex times
        // sinusoidalSpeed equal to π/2 gives start x + 2. y advances from the current y.
        float xSinus = _initialPosition.x + (_amplitude * Mathf.Sin(_waveIndex * _sinusoidalSpeed));
        float yLinear = _transform.position.y + (_linearSpeed * Time.deltaTime);
        return new Vector3(xSinus, yLinear, 0);
    }
}
