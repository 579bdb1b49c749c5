/// <summary>Result codes of the regional channel's replies (response_type).</summary>
public enum EErrorCode
{
    EEC_OK = 0,
}
