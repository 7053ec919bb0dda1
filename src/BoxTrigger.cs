/*
 * Any 2D collider entering this trigger costs the player a life and points through SnapController,
 * and is then destroyed.
 */
using JetBrains.Annotations;
using UnityEngine;

public class BoxTrigger : MonoBehaviour
{
    public SnapController snapController;

    private void Awake()
    {
        if (snapController == null)
        {
            snapController = FindObjectOfType<SnapController>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        snapController.DecreseHpScore();
        Destroy(collision.gameObject);
    }
}
