/*
 * Menu buttons: PlayGame loads the next scene in build order, and Quit closes the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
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
