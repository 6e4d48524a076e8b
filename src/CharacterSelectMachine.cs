using UnityEngine;

/// <summary>
/// The machine on the character select screen that drops the character cards in and sucks them
/// back. CharacterSelectGui shows a clone per opening; its first child Text is the name label.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CharacterSelectMachine : MonoBehaviour {
	public enum MachineAnimationState {
		bejovetel,	// coming in
		felszippant,	// sucking the cards up
		kimenetel,	// going out
		ures		// idle, empty
	}

	public enum MachineAnimationTrigger {
		comein_full,
		comein_empty
	}

	/// <summary>
	/// Seconds before the cards have dropped out of the machine.
	/// </summary>
	public float dropStartAnimationTime = 1.5f;
	/// <summary>
	/// Seconds the machine takes to take the cards back; the caller waits this minus 3.
	/// </summary>
	public float dropEndAnimationTime = 3.5f;

	private Animator animator;

	void Awake() {
		animator = GetComponent<Animator>();
	}

	public void SetState(MachineAnimationState state) {
		animator.Play(state.ToString());
	}

	public void SetTrigger(MachineAnimationTrigger trigger) {
		animator.SetTrigger(trigger.ToString());
	}
}
