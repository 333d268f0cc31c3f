using UnityEngine;

/// <summary>
/// Binds the generic state machine to CGoalKeeper owners without adding behaviour.
/// </summary>
public class CGoalKeeperStateMachine : CStateMachine<CGoalKeeper>
{
}
