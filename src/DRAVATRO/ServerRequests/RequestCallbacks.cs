/*
 * Server request callbacks: an int result code and keyed data, the second also passing back caller
 * user data.
 */
using System.Collections.Generic;

namespace DRAVATRO.ServerRequests
{
    public delegate void RequestCallback(int ai_RequestResultCode, Dictionary<string, object> ao_RequestData);

    public delegate void RequestCallbackWithUserData(int ai_RequestResultCode, Dictionary<string, object> ao_RequestData, object ao_UserData);
}
