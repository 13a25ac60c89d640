/// <summary>
/// Base class of the events passed through FSMObject.OnEvent.
/// </summary>
public class FSMEvent
{
}
