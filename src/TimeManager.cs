/*
 * Countdown timer advanced by the caller's Tick; when the remaining time reaches zero it fires the
 * callback, then restarts or stops for good.
 */
using UnityEngine;

public class TimeManager{

	float _remain;
	float _interval;
	bool _repeat;
	Callback _callback;

	public delegate void Callback();

	public TimeManager(float interval, bool repeat, Callback callback){
		_remain = _interval = interval;
		_repeat = repeat;
		_callback = callback;
	}

    /// <summary>
    /// Takes effect only at the next restart.
    /// </summary>
    public void setInterval(float interval)
    {
        _interval = interval;
    }

	public void Tick(float deltaTime){
		if (_remain <= 0f) {
			return;
		}

		_remain -= deltaTime;
		if (_remain <= 0f) {
			_callback ();
			if (_repeat) {
				_remain = _interval;
			}else{
				_remain = 0f;
			}
		}
	}
}
