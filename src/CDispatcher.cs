/*
 * Delivers a message to a caller-supplied handler, packed into a CTelegram with sender, receiver,
 * message id and two untyped payloads, either at once or after a delay run as a coroutine on the
 * CDispatcher scene singleton.
 */
using UnityEngine;
using System.Collections;

public class CTelegram
{
    public GameObject Sender;

    public GameObject Receiver;

    public int Msg;

    public float DelayTime;

    public HandleMessageDel Handler;

    public object ExtraInfo1;

    public object ExtraInfo2;
}

public class CDispatcher : CSceneSingleton<CDispatcher> {

    public void Dispatch(GameObject sender, GameObject receiver, int msg, float delayTime, HandleMessageDel handler, object extraInfo1, object extraInfo2)
    {
        CTelegram telegram = new CTelegram();
        telegram.Sender = sender;
        telegram.Receiver = receiver;
        telegram.Msg = msg;
        telegram.DelayTime = delayTime;
        telegram.Handler = handler;
        telegram.ExtraInfo1 = extraInfo1;
        telegram.ExtraInfo2 = extraInfo2;

        // A delay of zero or less calls the handler synchronously before Dispatch returns. A
        // positive delay starts JobHandleMessage, which waits DelayTime seconds of scaled game
        // time before calling it.
        if (delayTime > 0)
        {
            StartCoroutine("JobHandleMessage", telegram);
        }
        else
        {
            HandleMessage(telegram);
        }
    }

    private void HandleMessage(CTelegram telegram)
    {
        telegram.Handler(telegram);
    }

    private IEnumerator JobHandleMessage(CTelegram telegram)
    {
        yield return new WaitForSeconds(telegram.DelayTime);

        HandleMessage(telegram);

        yield return null;
    }
	
	
}
