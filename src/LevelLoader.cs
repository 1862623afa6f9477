/*
 * Loads a scene by build index in the background and shows its progress on a loading screen until
 * the load finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
    public GameObject LoadingScreen;
    public Slider Slider;
    public Text ProgressText;

    public void LoadLevel(int sceneIndex)
    {
        StartCoroutine(LoadAsync(sceneIndex));
    }

    System.Collections.IEnumerator LoadAsync (int sceneIndex)
    {
        AsyncOperation Operation = SceneManager.LoadSceneAsync(sceneIndex);

        LoadingScreen.SetActive(true);

        while (!Operation.isDone)
        {
            // Unity reports loading progress only up to 0.9, so dividing by 0.9 maps it to 0–1;
            // for example, 0.45 shows as 50%.
            float progress = Mathf.Clamp01(Operation.progress / .9f);
            Slider.value = progress;
            ProgressText.text = progress * 100 + "%";
            yield return null;
        }
    }
}
