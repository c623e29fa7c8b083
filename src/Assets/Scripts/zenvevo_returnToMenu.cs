using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class zenvevo_returnToMenu : MonoBehaviour
{
    [SerializeField] private Button _button;
    // Start is called before the first frame update
    void Start()
    {
        _button.onClick.AddListener(() => { ReturnToMenu(); });
    }
    private void ReturnToMenu()
    {
        // The scene is loaded by path, so it must be listed in the build settings.
        SceneManager.LoadScene("Scenes/MainMenu");
    }
}
