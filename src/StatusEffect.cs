using System;
using UnityEngine;

namespace WeldeMex {
/// <summary>
/// A toggled flag that fires events only on real changes.
/// </summary>
public class StatusEffect : MonoBehaviour {
	public Action<bool> onChange;
	public Action onOn;
	public Action onOff;
	
	private bool _on;

	public bool On {
		get {
			return _on;
		}

		set {
			// Any manual set cancels a pending timed SetOff, so a later SetOn is not undone
			// early.
			this.CancelInvokeMethod(SetOff);
			if (_on == value) {
				return;
			}
			_on = value;
			onChange.Trigger(_on);
			if (_on) {
				onOn.Trigger();
			}
			else {
				onOff.Trigger();
			} 
		}
	}

	public static implicit operator bool(StatusEffect se) {
		return se.On;
	}

	public void SetOn() {
		On = true;
	}

	public void SetOff() {
		On = false;
	}

	/// <summary>
	/// Starts a new timer each call, replacing a pending one; an already-on effect keeps its state
	/// and only gets the timer.
	/// </summary>
	public void SetOnTemporary(float duration) {
		On = true;
		this.InvokeMethod(SetOff, duration);
	}
}
}
