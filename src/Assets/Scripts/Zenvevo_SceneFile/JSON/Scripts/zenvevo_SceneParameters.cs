/*
 * Static Path and File strings that any code can read or set; no instance holds them, so they
 * persist across scene loads.
 */
using UnityEngine;


public class zenvevo_SceneParameters : MonoBehaviour
{
   static private string _path;
   static private string _file;

   static public string Path
   {
      get { return _path; }
      set { _path = value; }
   }

   static public string File
   {
      get { return _file; }
      set { _file = value; }
   }
}
