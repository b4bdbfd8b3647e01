/*
 * Turns a screen drag into a movement direction for the player's PlayerController. Pointer down
 * records the start point and starts moving, drag updates moveDir, and pointer up ends movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenJoyStick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private Vector2 startPoint;
    private Vector2 delta;
    private Vector3 direction;

    public Transform player;

    private bool isTouch;
        
    private PlayerController pc;    
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - startPoint;
        // Screen x and y map to world x and z without normalising. A start of (100,100) and a
        // current point of (160,40) give (60, player height, -60).
        direction = new Vector3(delta.x, 0, delta.y);
        direction.y = player.position.y;
        pc.moveDir = direction;
    }
        
    public void OnEndDrag(PointerEventData eventData)
    {
    }    

    public void OnPointerDown(PointerEventData eventData)
    {        
        startPoint = eventData.position;        
        pc.StartMove();        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pc.EndMove();        
    }

    // Use this for initialization
    void Start ()
    {
        pc = player.GetComponent<PlayerController>();
    }
		
	// Update is called once per frame
	void Update ()
    {
    }
}
