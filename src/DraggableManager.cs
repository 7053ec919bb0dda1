/*
 * Spawns a copy of a prefab at the world origin whenever C is pressed and, if the copy has a
 * Draggable, registers a handler that only logs the end of each drag.
 */
using UnityEngine;

public class DraggableManager : MonoBehaviour
{
    public GameObject draggablePrefab;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            CloneDraggableObject();
        }
    }

    void CloneDraggableObject()
    {
        GameObject cloneObject = Instantiate(draggablePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
        Draggable draggableComponent = cloneObject.GetComponent<Draggable>();

        if (draggableComponent != null)
        {
            draggableComponent.dragEndedCallback = OnDragEnded;
        }
    }

    void OnDragEnded(Draggable draggableObject)
    {
        Debug.Log("Drag ended for: " + draggableObject.name);
    }
}
