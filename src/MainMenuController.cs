/*
 * Walks the player through a short menu. A counter from 0 to 2, moved by Next and Back, decides
 * which instruction panel and buttons are shown, and reaching 2 stops the music and loads the game
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public GameObject nextButton;
    public GameObject playButton;
    public GameObject backButton;
    public GameObject instuksiCaraBermain;
    public GameObject instuksiScore;
    public AudioSource backgroundAudio;

    /// <summary>
    /// Starts at 0, which is the how-to-play page.
    /// </summary>
    private int choice;
    void Start()
    {
        
    }

    void Update()
    {
        // Panel states are reapplied every frame from choice, so the buttons only have to change
        // the number.
        switch(choice)
        {
            case 0:
                {
                    backButton.SetActive(false);
                    instuksiScore.SetActive(false);
                    playButton.SetActive(false);

                    instuksiCaraBermain.SetActive(true);
                    nextButton.SetActive(true);
                    break;
                }

            case 1:
                {
                    nextButton.SetActive(false);
                    instuksiCaraBermain.SetActive(false);

                    backButton.SetActive(true);
                    playButton.SetActive(true);
                    instuksiScore.SetActive(true);
                    break;
                }
            case 2:
                {
                    instuksiCaraBermain.SetActive(false);
                    instuksiScore.SetActive(false);
                    backButton.SetActive(false);
                    playButton.SetActive(false);
                    backgroundAudio.Stop();
                    SceneManager.LoadScene("Game");
                    break;
                }
        }
    }
    public void Next()
    {
        // Next stops at 2 and Back stops at 0, which keeps choice within the three cases handled
        // above.
        if (choice != 2)
        {
            choice = choice + 1;
        }
    }

    public void Back()
    {
        if (choice != 0)
        {
            choice = choice - 1;
        }
    }
}
