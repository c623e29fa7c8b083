/*
 * Asks Unity to load the first available XR device, OpenVR or else Oculus, then one frame later
 * turns XR on or off from VREnabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.XR;

public class zenvevo_enableVR : MonoBehaviour
{
   public bool VREnabled;

   void Awake ()
   {
      StartCoroutine(SwitchVR());
   }

   IEnumerator SwitchVR ()
   {
      XRSettings.LoadDeviceByName(new [] { "OpenVR", "Oculus" });
      yield return null;
      XRSettings.enabled = VREnabled;
   }
}
