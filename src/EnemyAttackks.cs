using UnityEngine;

public class EnemyAttackks : MonoBehaviour
{
    public GameObject Enemy;
    public GameObject specialAttack, handPrefab;
    public Animator animat;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // The controller needs at least six layers. While layer 5 plays A, both objects are forced
        // on every frame.
        if (animat.GetCurrentAnimatorStateInfo(5).IsName("A"))
        {
            specialAttack.SetActive(true);
            handPrefab.SetActive(true);
        }
    }
}
