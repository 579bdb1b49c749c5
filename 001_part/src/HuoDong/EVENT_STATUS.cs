/// <summary>The state of a daily task or a weekly chest, as the server sends it (1 is in progress).</summary>
public enum EVENT_STATUS
{
    CAN_GET_REWARD = 2,
    HAD_GOT_REWARD = 3,
}
