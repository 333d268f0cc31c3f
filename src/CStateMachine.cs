using UnityEngine;

/// <summary>
/// Runs the global state and the current state of its owner every frame. A change made before
/// Init only records the state, since there is no owner to enter it with yet.
/// </summary>
public class CStateMachine<T> : MonoBehaviour where T : class
{
	private T _owner;
	private float _stateTime;

	public CState<T> CurrentState { get; set; }
	public CState<T> GlobalState { get; set; }

	/// <summary>
	/// Seconds since the last ChangeState.
	/// </summary>
	public float StateElapsed
	{
		get { return Time.time - _stateTime; }
	}

	public void Init(T owner)
	{
		_owner = owner;
	}

	protected virtual void Update()
	{
		if (_owner == null)
			return;

		if (GlobalState != null)
			GlobalState.Execute(_owner);

		if (CurrentState != null)
			CurrentState.Execute(_owner);
	}

	public void ChangeState(CState<T> newState)
	{
		_stateTime = Time.time;

		if (_owner == null)
		{
			CurrentState = newState;
			return;
		}

		if (CurrentState != null)
			CurrentState.Exit(_owner);

		CurrentState = newState;

		if (CurrentState != null)
			CurrentState.Enter(_owner);
	}

	/// <summary>
	/// The current state answers first, then the global state.
	/// </summary>
	public bool HandleMessage(CTelegram telegram)
	{
		if (_owner == null)
			return false;

		if (CurrentState != null && CurrentState.OnMessage(_owner, telegram))
			return true;

		if (GlobalState != null && GlobalState.OnMessage(_owner, telegram))
			return true;

		return false;
	}
}
