/*
 * Drives one pooled bird. On each activation it picks a random animation, speed and draw order,
 * then moves right every frame. A self-repeating coroutine pushes it upward every 0.45 to 0.65
 * seconds, and its tilt follows its vertical velocity. When it touches a Trap or EndGame trigger,
 * it hands off to Gamecontrol and the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BirdControl : MonoBehaviour
{
    public Animator AnimBird;
    public Rigidbody2D Rig;
    private float speed=1;
    private float defaultY;
    private float timeCheckDown;

    public SpriteRenderer imBird;
    // Start is called before the first frame update
    private void OnEnable()
    {
        RandomBird();
        defaultY = transform.position.y;
        // Starts the AddForce and RandomAddForce loop; Unity stops the coroutine when the object
        // is deactivated, which ends the loop.
        AddForce();
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        MoveRight();
        transform.eulerAngles = LimitRotate(Rig.velocity.y);
        timeCheckDown -= Time.deltaTime;
        // The 0.2 second cooldown keeps the bounce below y = -1.65 from firing on consecutive
        // frames.
        if(transform.position.y<-1.65f && timeCheckDown < 0)
        {
            float force = Random.RandomRange(120, 150);
            Rig.velocity = Vector2.zero;
            Rig.AddForce(Vector3.up * force);
            timeCheckDown = 0.2f;
        }
    }

    private Vector3 LimitRotate(float _vel)
    {
        Vector3 rot = Vector3.zero;
        // For example, a vertical velocity of 3 gives 60, clamped to 45 degrees; a velocity of -1
        // gives -20.
        rot.z = _vel * 20;
        if (rot.z >45)
        {
            rot.z = 45;
        }
        if(rot.z <-45)
        {
            rot.z = -45;
        }
        return rot;
    }
    private void RandomBird()
    {
        // The integer Range excludes its maximum, so the animation state is 0 to 8 and the sorting
        // order is 1 to 99.
        int rand = Random.Range(0, 9);
        AnimBird.SetInteger("StatusAnim",rand);
        speed = Random.Range(1.5f, 3f);
        int order = Random.Range(1, 100);
        imBird.sortingOrder = order;
    }

    private void MoveRight()
    {
        transform.Translate(Vector3.right * speed * Time.deltaTime);
    }
    void AddForce()
    {
        int force = Random.RandomRange(180, 220);
        // Only birds below 0.85 are pushed, which caps how high they climb; zeroing velocity first
        // makes each push the same size.
        if(transform.position.y < 0.85f)
        {
            Rig.velocity = Vector2.zero;
            Rig.AddForce(Vector3.up* force);
        }
        StartCoroutine(RandomAddForce());
    }
    IEnumerator RandomAddForce()
    {
        float time = Random.Range(0.45f, 0.65f);
        yield return new WaitForSeconds(time);
        AddForce();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Trap")
        {
            // The bird is despawned first; the effect, bone, score and sound then run at its last
            // position.
            PoolSpawn.Instance.DeSpawn(PoolType.Bird, gameObject);
            Gamecontrol.Instance.AddEFDie(transform.position);
            Gamecontrol.Instance.AddBone();
            Gamecontrol.Instance.AddScore();
            SoundControl.Instance.PlayHit();
        }
        else if (other.tag == "EndGame")
        {
            Gamecontrol.Instance.EndGame();
        }
    }
}
