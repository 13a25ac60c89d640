/*
 * Base for objects that take events: OnEvent forwards each payload to the FSMEventProcess that
 * RequireComponent places on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(FSMEventProcess))]
public class FSMObject : MonoBehaviour 
{
	#region Property
	protected string fsmProcessID;
	public string ProcessID { set { fsmProcessID = value; } get { return fsmProcessID; } }
	#endregion
	
	public FSMEventProcess eventProcess;
	public FSMEventProcess EventProcess 
	{
		get
		{
			if(eventProcess == null)
			{
				// Looked up on first use, so an unassigned field still resolves.
				eventProcess = gameObject.GetComponent<FSMEventProcess>();
			}
			return eventProcess;
		}
	}
	
	public void OnEvent (object param, object sender = null) 
	{
		EventProcess.OnEvent(param, sender);
	}

	public virtual void Start()
	{
		// The ID is set from the instance id in Start, so ProcessID holds no value before Start
		// unless assigned.
		fsmProcessID = GetInstanceID().ToString();
	}
}
