/// <summary>
/// Telegram ids, sent as CTelegram.Msg.
/// </summary>
public enum STATE_EVENT_MSG_TYPE
{
	GLOBAL_KICK_OFF = 0,
	EVENT_SCORE = 1,
	GLOBAL_PREPARE_FOR_KICK_OFF = 2,
	EVENT_MSG_GAME_OVER = 3,
	EVENT_MSG_GAME_RESULT = 4,
}
