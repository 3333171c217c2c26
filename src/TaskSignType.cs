/// <summary>
/// The quest mark over an NPC: accept / continue / finish a side (S) or main (M) quest.
/// </summary>
public enum TaskSignType
{
    None,
    AcceptS,
    ContinueS,
    FinishS,
    ContinueM,
    FinishM
}
