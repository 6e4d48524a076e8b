/// <summary>
/// What InputController tells its listeners. A touch that begins is sent as TouchStart and then as
/// TOUCH, so listeners may wait for either; Back is the phone's back key (Escape).
/// </summary>
public enum InputEventType
{
	TouchStart,
	TOUCH,
	Back
}
