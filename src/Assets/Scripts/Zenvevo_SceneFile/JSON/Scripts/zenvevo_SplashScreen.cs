/*
 * Fades a splash image in, then out, then loads the MainMenu scene; Update moves alpha each frame
 * while the coroutine flips the direction on a timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class zenvevo_SplashScreen : MonoBehaviour {
   [SerializeField] private Image _image;
   private Color _color = Color.white;
   private bool _visible;

   private void Start ()
   {
      // Alpha starts just below zero and rises at 1 per second, so the image stays invisible for
      // about 0.1 s.
      _color.a = -0.1f;
      _image.color = _color;
      _visible = true;

      StartCoroutine(FadeOut());
   }

   private void Update ()
   {
      if (_visible)
      {
         _color.a += Time.deltaTime;
      }
      else
      {
         _color.a -= Time.deltaTime;
      }

      _image.color = _color;
   }

   private IEnumerator FadeOut ()
   {
      yield return new WaitForSeconds(2.5f);

      // Resetting alpha to 1 makes the fade-out take about 1 s, which ends before the 1.1 s wait.
      _color.a = 1f;
      _visible = false;

      yield return new WaitForSeconds(1.1f);

      SceneManager.LoadScene("MainMenu");
   }
}
