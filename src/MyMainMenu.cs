/*
 * Buttons for starting the scene after the current one in build order and for quitting the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyMainMenu : MonoBehaviour
{
    public  void PlayGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        Debug.Log("Works");
    }

    public void Quit()
    {
        Debug.Log("QUIT");
        Application.Quit();
    }
    
}
