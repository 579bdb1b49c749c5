/// <summary>
/// The "response_type" of a server reply: its result. 0 is success, as in the handlers that
/// compare response_type with 0 directly.
/// </summary>
public enum eMsgResponseType
{
    // Plain success. The screens name it differently; PlayerInfoUIHandle (NORMAL_0) and
    // ConfigUIHandle (CommonSeccess) check the same ShowTypeChange reply for it.
    RESPONSE_TYPE_NORMAL_0 = 0,
    SC_MsgResponse_CommonSeccess = RESPONSE_TYPE_NORMAL_0,
    eResponseSuccess = RESPONSE_TYPE_NORMAL_0,
    eMRT_OK = RESPONSE_TYPE_NORMAL_0,
    eRE_SUCCESS = RESPONSE_TYPE_NORMAL_0,

    // Results a handler tells apart from plain success (no success hint, same follow-up).
    SC_MsgResponse_BindSuccess = 1,
    SC_MsgResponse_ModifySuccess = 2,
    eResponseRegisterExist = 3,

    // Not a result: the event id under which the show type list is pushed
    // (ShowTypeUIHandle registers (eMsgEventID)ShowType). No eMsgEventID member uses 1012.
    ShowType = 1012,
}
