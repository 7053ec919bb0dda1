/*
 * Shows the result scene. The static score and lives set before loading decide the message and the
 * sound, and the buttons restart the game or quit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WinLoseController : MonoBehaviour
{

    public TextMeshProUGUI winLoseText;
    public TextMeshProUGUI scoreText;

    public GameObject playAgainButton;
    public GameObject exitButton;

    public AudioSource backgroundAudio;
    public AudioSource winAudio;
    public AudioSource loseAudio;

    public static int score;
    public static int alive;

    void Start()
    {
        // Lives below zero mean they ran out. Otherwise the timer ended, and the text keeps
        // whatever the scene gives it.
        if (alive < 0)
        {
            winLoseText.text = "You Lose";
            loseAudio.Play();

        }
        else
        {
            winAudio.Play();
        }

        backgroundAudio.PlayDelayed(3);

        scoreText.text = "Score : " + score.ToString();
    }

    void Update()
    {
        
    }

    public void PlayAgain()
    {
        SceneManager.LoadScene("Game");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
