/// <summary>
/// Receives a telegram; true when it was handled.
/// </summary>
public delegate bool HandleMessageDel(CTelegram telegram);
