// Stand-in for the app's Android plugin that carries the USB/RZ camera's messages: it answers each request on a later frame, as the camera does, with the matching response type and the request's payload.
using System;
using System.Collections;
using UnityEngine;

namespace U3dPlugin.AndroidPluginInterface
{
    public static class AndroidPlugin
    {
        /// <summary>A request: its type in the first 4 bytes, then its payload. The answer goes to the receiver's OnReciveResponseData.</summary>
        public static void Send(MonoBehaviour receiver, byte[] request)
        {
            receiver.StartCoroutine(Answer(receiver, request));
        }

        static IEnumerator Answer(MonoBehaviour receiver, byte[] request)
        {
            yield return null;
            byte[] response = (byte[])request.Clone();
            BitConverter.GetBytes(BitConverter.ToInt32(request, 0) + 1).CopyTo(response, 0);
            receiver.GetType().GetMethod("OnReciveResponseData").Invoke(receiver, new object[] { response });
        }
    }
}
