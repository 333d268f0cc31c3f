using UnityEngine;

/// <summary>
/// Binds the generic state machine to CSoccerTeam owners without adding behaviour.
/// </summary>
public class CSoccerTeamStateMachine : CStateMachine<CSoccerTeam>
{
}
