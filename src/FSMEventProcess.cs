/*
 * Receives event payloads forwarded by FSMObject and branches on their runtime type and state
 * enum; each branch is currently empty.
 */
using UnityEngine;

using EventCollections;

public class FSMEventProcess : MonoBehaviour 
{
	public void OnEvent (object param, object sender = null)
	{
		// The exact type comparison means subclasses of these payloads match neither branch, and a
		// null param throws NullReferenceException.
		if(param.GetType() == typeof(EventCharacterStatus))
		{
			EventCharacterStatus eventParam = (EventCharacterStatus)param;
			switch(eventParam.state)
			{
				case EventCharacterStatus.State.DIE:
				break;

				case EventCharacterStatus.State.DAMAGE:
				break;
			}
		} else if(param.GetType() == typeof(EventGameState)) {
			EventGameState eventParam = (EventGameState)param;
			switch(eventParam.state)
			{
				case EventGameState.State.PAUSE:
				break;

				case EventGameState.State.GAMEOVER:
				break;
			}
		}
	}
}
