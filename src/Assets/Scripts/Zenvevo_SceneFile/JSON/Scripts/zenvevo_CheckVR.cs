/*
 * Chooses between a VR player object and a non-VR player object one frame after this component
 * wakes, based on whether an XR device is reported present.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.XR;

public class zenvevo_CheckVR : MonoBehaviour
{
   [SerializeField] GameObject _playerPancake;
   [SerializeField] GameObject _playerVR;

   private void Awake ()
   {
      StartCoroutine(CheckVRStatus());
   }

   private IEnumerator CheckVRStatus ()
   {
      yield return null; // Wait one frame

      if (XRDevice.isPresent)
      {
         Debug.Log("VR mode");
         // In both branches exactly one of the two player objects ends up active.
         XRSettings.enabled = true;
         _playerVR.SetActive(true);
         _playerPancake.SetActive(false);
      }
      else
      {
         Debug.Log("Pancake mode");
         XRSettings.enabled = false;
         _playerPancake.SetActive(true);
         _playerVR.SetActive(false);
      }
   }
}
