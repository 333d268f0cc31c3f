/// <summary>
/// One state of an owner's state machine; the states are shared singletons, so they keep no
/// per-owner data.
/// </summary>
public class CState<T>
{
	public virtual void Enter(T owner)
	{
	}

	public virtual void Execute(T owner)
	{
	}

	public virtual void Exit(T owner)
	{
	}

	/// <summary>
	/// True when the state handled the telegram.
	/// </summary>
	public virtual bool OnMessage(T owner, CTelegram telegram)
	{
		return false;
	}

	public override string ToString()
	{
		return GetType().Name;
	}
}
