/*
 * Makes an object drift at a fixed speed while the mouse can drag it. Releasing it hands the
 * object to a registered callback, which decides what the drop means.
 */
using UnityEngine;

public class Draggable : MonoBehaviour
{
    public delegate void DragEndedDelegate(Draggable draggableObject);
    public DragEndedDelegate dragEndedCallback;

    public Vector3 moveDirection = Vector3.left;
    public float moveSpeed = 2f;
    private bool isDragging = false;
    private Vector3 mouseDragStartPosition;
    /// <summary>
    /// Public so the drop handler can send the object back here after a drop that does not snap.
    /// </summary>
    public Vector3 spriteDragStartPosition;

    private Vector3 lastPosition;

    void Start()
    {
        lastPosition = transform.position;

    }

        void Update()
    {
        transform.position += moveDirection * moveSpeed * Time.deltaTime;
        lastPosition = transform.position;
    }


    private void OnMouseDown()
    {
        isDragging = true;
        // The drag offset is the cursor's current world point minus this start point, so the
        // object keeps the spot that was grabbed instead of jumping its centre to the cursor. z is
        // zeroed to keep it on the 2D plane.
        mouseDragStartPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mouseDragStartPosition.z = 0f;
        spriteDragStartPosition = transform.position;
    }

    private void OnMouseDrag()
    {
        if (isDragging)
        {
            Vector3 mouseCurrentPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mouseCurrentPosition.z = 0f;

            Vector3 mouseDragVector = mouseCurrentPosition - mouseDragStartPosition;

            transform.position = spriteDragStartPosition + mouseDragVector;
        }
    }

    private void OnMouseUp()
    {
        isDragging = false;
        if (IsValidPosition(transform.position))
        {
            if (dragEndedCallback != null)
            {
                dragEndedCallback(this);
            }
            else
            {
                Debug.LogWarning("dragEndedCallback is not set.");
            }

        }
        else
        {
            transform.position = lastPosition;
        }
    }

    private bool IsValidPosition(Vector3 position)
    {
        return true;
    }
}
