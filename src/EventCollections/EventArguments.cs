/*
 * Event payloads derived from FSMEvent. Each pairs an enum naming the event kind with the values
 * it carries; FSMEventProcess branches on the character-status and game-state kinds.
 */
namespace EventCollections
{
    public class EventGameState : FSMEvent
	{
		public enum State
		{
			PAUSE,
			GAMEOVER,
			
		}
		// 이벤트가 전달하고자 하는 값
		public State state;
    }

	public class EventCharacterStatus : FSMEvent
	{
		public enum State
		{
			POISON,
			CONFUSION,
			KNOCKBACK,
			DIE,
			DAMAGE,
			MISS,
		}

		public State state;
		public int value;
		public float duration;
	}

	public class EventRemoteControl : FSMEvent
	{
		public enum State
		{
			START,
			HIT,
			END,
		}

		public State RemoteEventState;
		public object HitTarget;
	}

	public class EventAnimation : FSMEvent
	{
		public enum Type
		{
			ATTACK,
			EFFECT,
		}

		public Type AnimEventType;
	}

}
