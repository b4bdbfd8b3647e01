using UnityEngine;

//水果整体旋转
public class FruitRotate : MonoBehaviour
{
    /// <summary>
    /// Degrees per frame about the downward axis, so the rotation is frame-rate dependent.
    /// </summary>
    private float speed = 0.4f;

	// Update is called once per frame
	void Update ()
    {       
        transform.Rotate(Vector3.down * speed);
	}
}
