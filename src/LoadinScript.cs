using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LoadinScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Starts loading build index 1 in the background while this screen stays up.
        SceneManager.LoadSceneAsync(1);
    }
}
