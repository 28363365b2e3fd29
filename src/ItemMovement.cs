using UnityEngine;

/// <summary>
/// Moves a spawned item toward endPoint at speed units a second and removes it on arrival.
/// </summary>
public class ItemMovement : MonoBehaviour {

    public Transform startPoint;
    public Transform endPoint;
    public float speed;

    private void Update() {
        transform.position = Vector3.MoveTowards(transform.position, endPoint.position, speed * Time.deltaTime);

        if (Vector3.Distance(transform.position, endPoint.position) < 0.01f) {
            Destroy(gameObject);
        }
    }
}
