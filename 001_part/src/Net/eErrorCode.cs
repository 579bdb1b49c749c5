/// <summary>The response_type of the daily task replies: 0 is done.</summary>
public enum eErrorCode
{
    COMMON_OPERATE_OK = 0,
}
