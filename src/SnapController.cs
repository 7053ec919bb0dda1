/*
 * Runs the sorting game. It spawns drifting copies of template items at intervals, counts down a
 * timer, and judges each drop through the callback it registers on every item. A drop near a snap
 * point with the same tag scores and removes the item, while one near a differently tagged point
 * costs a life. Score and lives are handed to WinLoseController through its static fields when the
 * time or the lives run out.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SnapController : MonoBehaviour
{
    public List<Transform> snapPoints;
    public float snapDistance = 0.5f;

    public List<Draggable> draggableObjects;

    private int score;
    /// <summary>
    /// Lives remaining. hpObject needs at least five entries because indices 4 down to 0 are
    /// hidden, and -1 marks a loss.
    /// </summary>
    private int alive = 4;
    private float spawnInterval = 1.5f;

    public GameObject[] hpObject;
    public TextMeshProUGUI scoreObject;

    public AudioSource backgroundAudio;

    public float timerLeft;
    public bool timerOn = false;
    public TextMeshProUGUI timerText;
    void Start()
    {
        gameObject.SetActive(true);
        timerOn = true;
        foreach (Draggable obj in draggableObjects)
        {
            obj.dragEndedCallback = onDragEnded;
        }
        // Spawning clones inactive copies, since these items may be destroyed.
        draggableObjects = draggableObjects.ConvertAll(obj => Instantiate(obj.gameObject).GetComponent<Draggable>());
        draggableObjects.ForEach(obj => obj.gameObject.SetActive(false));

        StartCoroutine(SpawnDraggableObjects());
    }

    void Update()
    {
        if (timerOn)
        {
            // When the countdown reaches zero it clamps and turns itself off, so stopGame runs
            // only once.
            if (timerLeft > 0)
            {
                timerLeft -= Time.deltaTime;
                updateTimer(timerLeft);
            }
            else
            {
                timerLeft = 0;
                timerOn = false;
                stopGame();
            }

        }
    }

    void updateTimer(float currentTime)
    {
        // Adding one second shows the countdown rounded up. For example, 59.3 s left becomes 60.3
        // and reads 01 : 00, and 0.5 s left still reads 00 : 01.
        currentTime += 1;

        float minutes = Mathf.FloorToInt(currentTime / 60);
        float seconds = Mathf.FloorToInt(currentTime % 60);

        timerText.text = string.Format("{0:00} : {1:00}", minutes, seconds);
    }

    void onDragEnded(Draggable draggableObject)
    {
        float closestDistance = -1;
        Transform closestSnapPoint = null;

        foreach (Transform snapPoint in snapPoints)
        {
            if (draggableObject.tag == snapPoint.tag)
            {
                float distance = Vector3.Distance(draggableObject.transform.position, snapPoint.position);

                if (closestSnapPoint == null || distance < closestDistance)
                {
                    closestSnapPoint = snapPoint;
                    closestDistance = distance;
                }
            }
        }

        // For example, with snapDistance 0.5 a drop 0.4 from a matching point scores 10 and
        // destroys the item, while a drop at 0.6 falls through to the penalty check.
        if (closestSnapPoint != null && closestDistance <= snapDistance)
        {
            draggableObject.transform.position = closestSnapPoint.position;
            Destroy(draggableObject.gameObject);
            score += 10;
            scoreObject.text = score.ToString();
            AudioManager.instance.PlayTrueAudio();
        }
        else
        {
            // A differently tagged point replaces the candidate only when it is nearer than the
            // best matching one. If it is also within snapDistance the player loses a life, and in
            // either case the item goes back to where its drag began.
            foreach(Transform snapPoint in snapPoints)
            {
                if(draggableObject.tag != snapPoint.tag)
                {
                    float distance = Vector3.Distance(draggableObject.transform.position, snapPoint.position);

                    if (distance < closestDistance)
                    {
                        closestSnapPoint = snapPoint;
                        closestDistance = distance;
                    }
                }
            }

            if (closestSnapPoint != null && closestDistance <= snapDistance)
            {
                DecreseHpScore();
            }
            draggableObject.transform.position = draggableObject.spriteDragStartPosition;
        }
    }

    void CloneDraggableObject()
    {
        int randomIndex = Random.Range(0, draggableObjects.Count);

        GameObject cloneObject = Instantiate(draggableObjects[randomIndex].gameObject);
        cloneObject.SetActive(true);

        // Copies enter at x 10 with y between -4.35 and -3.95, then drift left under Draggable.
        cloneObject.transform.position = new Vector3(10f, Random.Range(-3.95f, -4.35f), 0f);

        Draggable draggableComponent = cloneObject.GetComponent<Draggable>();
        draggableComponent.dragEndedCallback = onDragEnded;
    }

    IEnumerator SpawnDraggableObjects()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);

            CloneDraggableObject();
        }
    }

    void stopGame()
    {
        StopCoroutine(SpawnDraggableObjects());
        backgroundAudio.Stop();
        gameObject.SetActive(false);
        Destroy(gameObject);
        // The statics carry the result into the WinLose scene, because this object is destroyed
        // before that scene loads.
        WinLoseController.alive = alive;
        WinLoseController.score = score;
        SceneManager.LoadScene("WinLose");
    }

    public void DecreseHpScore()
    {
        // Score loses 5 only while it is positive. Drops add 10, so it stays a multiple of 5 and
        // does not go below zero.
        if (score > 0)
        {
            score -= 5;
        }

        // Tracing from 4, the first four hits hide hpObject[4] through hpObject[1] and leave alive
        // at 0. The fifth hit hides hpObject[0], sets alive to -1 and ends the game, which
        // WinLoseController reads as a loss.
        if (alive > 0)
        {
            hpObject[alive].SetActive(false);
            alive--;
        }
        else if (alive == 0)
        {
            hpObject[alive].SetActive(false);
            alive--;

            stopGame();
        }

        scoreObject.text = score.ToString();
        AudioManager.instance.PlayFalseAudio();
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
