using UnityEngine;

/// <summary>
/// The client's activation report to a channel's ad tracking, set up once the platform has told
/// the channel. No channel of this build reports activations, so nothing is set up.
/// </summary>
public class ClientActivate
{
    public static void CreateOnPfType()
    {
        Debug.Log("ClientActivate.CreateOnPfType: channel " + ThirdPartyAPI.platformFlag);
    }
}
