/*
 * Runs the player's attacks. Update turns the Special input into an animation and one fire-attack
 * spawn. Hydrant collisions knock the hydrant away, attach the effect prefab and add checkpoint
 * points to GamePlay. Vehicle triggers enable the attack button and remember the vehicle collider,
 * which AttackDestroy then launches and counts. MagicAttack and GroundDestroyAttack each keep at
 * most one live effect and schedule its removal.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerRampage : MonoBehaviour
{
    //hydrant prefab//
    public GameObject prefab, fireAttack, fAtckPosition;
    public GameObject MagicAttackPrefab, mAttackPos;
    public GameObject GroundDestroyPrefab, groudDestroyPos;

    public Animator animator;
    public Button attackButton;
    public Button MagicAttackButton;

    private GameObject instancePrefab;
    public GameObject objectColSound, fireAttackSound, laserSound, groundDestroySound;

    //vehicle attack//
    Collider col;
    // Magic attack
    GameObject magic;
    GameObject groundAttack;
    /// <summary>
    /// Holds the request from the button press until the animator reports the Special state, so the
    /// spawn waits for the animation.
    /// </summary>
    bool fire;
    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        // Stays off until a vehicle enters the trigger, so AttackDestroy normally runs only with a
        // target.
        attackButton.interactable = false;
    }


    /// <summary>
    /// / fire attack animation//
    /// </summary>
    void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("Special"))
        {
            animator.Play("Special");
            fire = true;
        }

        // One fire attack per press, spawned once the Special state is active.
        if (fire && animator.GetCurrentAnimatorStateInfo(0).IsName("Special"))
        {
            fire = false;
            Instantiate(fireAttack, fAtckPosition.transform.position, Quaternion.identity);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "hydrant")
        {
            animator.Play("RightSwordHack");
            objectColSound.GetComponent<AudioSource>().Play();
            // With forward (1,0,0) the force is (2000, 20, 0): mostly horizontal with a slight
            // lift.
            other.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(gameObject.transform.forward.x, 0.01f, gameObject.transform.forward.z) * 2000);
            // Retagging stops later contacts with this hydrant from matching the tag check, so its
            // points are counted once.
            other.gameObject.tag = "Untagged";
            Destroy(other.gameObject, 2f);
            instancePrefab = Instantiate(prefab, other.gameObject.transform.position, Quaternion.identity);
            // Parented so the effect follows the launched hydrant and is destroyed with it after 2
            // seconds.
            instancePrefab.transform.parent = other.transform;
            FindObjectOfType<GamePlay>().checkPointCount += 10;
        }
    }

    /// <summary>
    /// //// attack vehicle/////
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "vehicle")
        {
            attackButton.interactable = true;
            // Only one vehicle is tracked: a second entry overwrites col, and leaving any vehicle
            // clears it.
            col = other;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "vehicle")
        {
            attackButton.interactable = false;
            col = null;

        }
    }

    public void AttackDestroy()
    {
        animator.Play("LeapLand");

        // The leap animation plays even when no vehicle is in range.
        if(col!= null)
        {
            // Forward (0,0,1) gives (0, 2000, 1000): a strong upward throw.
            col.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(gameObject.transform.forward.x, 2, gameObject.transform.forward.z) * 1000);
            GameObject obj = Instantiate(prefab, col.transform.position, Quaternion.identity);
            obj.transform.parent = col.transform;
            // Untagged, the vehicle no longer matches the enter or exit checks.
            col.gameObject.tag = "Untagged";
            FindObjectOfType<GamePlay>().carDestroy++;
            Destroy(col.gameObject, 4f);

        }
       

    }

    public void MagicAttack()
    {
        // A new laser is spawned only after the previous one is gone. Each call also schedules
        // removal of whichever instance is current after 2 seconds.
        if (magic == null)
        {
            magic = Instantiate(MagicAttackPrefab, mAttackPos.transform.position, transform.rotation);
            laserSound.GetComponent<AudioSource>().Play();
        }
        Destroy(magic, 2f);
    }   
    
    public void GroundDestroyAttack()
    {
        animator.Play("LeapLand");
        if (groundAttack == null)
        {
            // Spawned rotated 90 degrees about X, at most one at a time, and removed 3 seconds
            // after the call.
            groundAttack = Instantiate(GroundDestroyPrefab, groudDestroyPos.transform.position, Quaternion.Euler(new Vector3(90,0,0)));
            groundDestroySound.GetComponent<AudioSource>().Play();
        }
        Destroy(groundAttack, 3f);
    }
}
