/// <summary>
/// Receives the events of InputController once added with AddInputListener.
/// </summary>
public interface IInputListener
{
	void InputOccured(InputEventType inputType);
}
