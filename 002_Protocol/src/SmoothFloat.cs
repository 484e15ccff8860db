/*
 * Eases a float toward its target with Mathf.SmoothDamp on each Smoothing call and snaps to the
 * target once the gap falls within threshold. It converts implicitly to its current value.
 */
using System.Security.Cryptography;
using UnityEngine;
using MiniJSON;

public class SmoothFloat
{
    public SmoothFloat(float _target = 0f, float _speed = 0.1f, float _threshold = 0.01f)
    {
        target = _target;
        value = _target;
        speed = _speed;
        threshold = _threshold;

        velocity = 0f;
    }

    public float value
    {
        get;
        private set;
    }

    public float target
    {
        get;
        private set;
    }

    public float speed
    {
        get;
        set;
    }

    public float threshold
    {
        get;
        set;
    }

    float velocity;

    public override string ToString()
    {
        // Reports the target, not the current value.
        return target.ToString();
    }

    public void Begin(float _target)
    {
        target = _target;
    }

    public SmoothFloat Immediate(float _target)
    {
        target = _target;
        value = _target;
        velocity = 0f;

        return this;
    }

    public float Smoothing()
    {
        // speed is passed as SmoothDamp's smooth time, so larger values move more slowly. velocity
        // carries over between calls.
        value = Mathf.SmoothDamp(value, target, ref velocity, speed);

        // Example: with target 1 and threshold 0.01, a value of 0.995 snaps to 1 and velocity
        // resets to 0.
        if(Mathf.Abs(value - target) < threshold)
        {
            value = target;
            velocity = 0f;
        }

        return value;
    }

    static public implicit operator float(SmoothFloat _f)
    {
        return _f.value;
    }
}
