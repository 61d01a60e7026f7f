/*
 * Mirrors a Toggle into an animator's Activated flag and an OnValueChanged event, starting from
 * reactiveProperty's value.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Animator), typeof(Toggle))]
public class ToggleController : MonoBehaviour {

	public Toggle	toggle;
	public Animator animator;

	/// <summary>
	/// Must be assigned before Start reads it; this class never writes to it.
	/// </summary>
	[HideInInspector]
	public BoolReactiveProperty reactiveProperty;

	public event System.Action<bool> OnValueChanged;

	void Start() {
		toggle.isOn = reactiveProperty.Value;

		animator.SetBool("Activated", reactiveProperty.Value);

		// StartWith replays the initial value, so the event fires once at Start and then on every
		// change.
		toggle
			.OnValueChangedAsObservable()
			.StartWith(reactiveProperty.Value)
			.Subscribe(isOn => {
				animator.SetBool("Activated", isOn);

				if(OnValueChanged != null) {
					OnValueChanged(isOn);
				}
			})
			.AddTo(this);
	}

	public void SwitchToggle(bool value) {
		toggle.isOn = value;
	}
}
