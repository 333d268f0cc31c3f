/*
 * Binds the generic CStateMachine to CFieldPlayer and adds no members of its own.
 */
using UnityEngine;

public class CFieldPlayerStateMachine : CStateMachine<CFieldPlayer>
{
}
