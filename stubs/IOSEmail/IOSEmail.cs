// Stand-in for the native mail call: the device's mail composer is not here, so it says what
// would open.
using UnityEngine;

public static class IOSEmail
{
    public static void SendMail(byte[] attachment) => Debug.Log("IOSEmail: a mail would open with a " + attachment.Length + " byte attachment");
}
