/*
 * Moves the keeper by horizontal mouse drags while a round runs, clamps it to x within ±3.5 on
 * each physics step, and scores whatever it touches. GameManager reaches it through the static
 * instance to reset its position on restart.
 */
using UnityEngine;

public class KeeperController : MonoBehaviour
{
    private Rigidbody2D _rigidbody;
    private Vector2 lastMousePosition;
    private float speed = 60;
    public static KeeperController instance;
    Vector3 initPos;

    // Start is called before the first frame update
    void Start()
    {
        // Because it is set in Start, instance stays null until this object's first frame.
        instance = this;
        _rigidbody = GetComponent<Rigidbody2D>();
        initPos = transform.position;
    }

    void FixedUpdate()
    {
        if(transform.position.x < -3.5f)
        {
            // Clamping also snaps y and z back to the start, keeping the keeper on its row.
            transform.position = new Vector3(-3.5f, initPos.y, initPos.z);
        }
        else if(transform.position.x > 3.5f)
        {
            transform.position = new Vector3(3.5f, initPos.y, initPos.z);
        }        
    }

    // Update is called once per frame
    void Update()
    {
        if(!GameManager.instance.isGameRunning)
        {
            return;
        }

        if(Input.GetMouseButtonDown(0))
        {
            // Anchoring at the press point stops the first held frame from jumping.
            lastMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if(Input.GetMouseButton(0))
        {
            Vector2 currentMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Only the horizontal drag is used. At 60 fps, deltaTime of about 0.0167 times speed
            // 60 gives about 1, so the keeper tracks the pointer one to one.
            float deltaX = currentMousePosition.x - lastMousePosition.x;

            _rigidbody.MovePosition((Vector2)transform.position + new Vector2(deltaX * speed * Time.deltaTime, 0));

            lastMousePosition = currentMousePosition;
        }

        if(Input.GetMouseButtonUp(0))
        {
            _rigidbody.velocity = Vector2.zero;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        GameManager.instance.increaseScore();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Trigger objects are destroyed and counted, while solid collisions only count.
        Destroy(other.gameObject);
        GameManager.instance.increaseScore();
    }

    public void resetPos()
    {
        transform.position = initPos;
    }
}
