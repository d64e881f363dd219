/*
 * Ends the round whenever the hero touches anything, solid or trigger.
 */
using UnityEngine;

public class HeroController : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D coll)
    {
        GameManager.instance.failed();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameManager.instance.failed();
    }
}
