/*
 * Gives each unit a simple fight loop that runs only while GameManager's state is Playing. A
 * living unit walks toward the nearest living unit of the other tag and, once within reach, drains
 * its health. A unit at zero health falls on its next Update, whatever the state. When no living
 * unit of its tag remains, it sets GameOver before reporting, so only the first such fall while
 * Playing reports: a win when the last orc falls, otherwise a loss.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
    public float health = 100;
    public float maxhp = 100;
    public float speed = 30;
    public float reach = 20;
    public float damage = 25;

    private AI target;

    // Picks the nearest living unit of the other side.
    public void Retarget()
    {
        target = null;
        string foe = tag == "Player" ? "Enemy" : "Player";
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(foe))
        {
            AI other = go.GetComponent<AI>();
            // Strict less-than keeps the first of equally near foes, and dead foes are skipped, so
            // target stays null when no foe lives.
            if (other.health > 0 && (target == null || Vector3.Distance(transform.position, go.transform.position) < Vector3.Distance(transform.position, target.transform.position)))
            {
                target = other;
            }
        }
    }

    void Update()
    {
        if (health <= 0)
        {
            Fall();
            return;
        }
        if (GameManager.instance.myGameState != GameManager.GameState.Playing)
        {
            return;
        }
        if (target == null || target.health <= 0)
        {
            Retarget();
        }
        if (target == null)
        {
            return;
        }
        if (Vector3.Distance(transform.position, target.transform.position) > reach)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        }
        else
        {
            // Damage is per second: 25 at a 1/30 s frame takes about 0.83, so a full 100 health
            // lasts 4 seconds against one attacker.
            target.health -= damage * Time.deltaTime;
        }
    }

    // Leaves the field; when it was the last living unit of its side, the battle ends.
    void Fall()
    {
        enabled = false;
        Destroy(gameObject);
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
        {
            if (go.GetComponent<AI>().health > 0)
            {
                return;
            }
        }
        if (GameManager.instance.myGameState == GameManager.GameState.Playing)
        {
            GameManager.instance.myGameState = GameManager.GameState.GameOver;
            if (tag == "Enemy")
            {
                GameManager.instance.GameWon();
            }
            else
            {
                GameManager.instance.GameLost();
            }
        }
    }
}
