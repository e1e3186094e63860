/*
 * Drives four special attacks for the player. Start enables attack buttons by the saved level and
 * hides the effect roots. Each Attack method, called from a UI button, plays an animation, hides
 * the move button and starts a coroutine that shows the effect and then restores the move button.
 * Update then drains that attack's side image from full to empty and re-enables its button. Each
 * attack's check flag is the only state linking its Attack method to Update.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    [Separator("Player")]
    public GameObject Player;
    [Separator("Player Animator")]
    public Animator animat;


    [Separator("Effect #1")]
    public GameObject EffectParent;
    public GameObject MainEffect;
    public GameObject EffectLeftHand;
    public GameObject EffectHand;


    [Separator("Effect #2")]
    public GameObject EffectParent2;
    public GameObject MainEffect2;
    public GameObject EffectLeftHand2;
    public GameObject EffectHand2;


    [Separator("Effect #3")]
    public GameObject EffectParent3;
    public GameObject MainEffect3;
    public GameObject EffectLeftHand3;
    public GameObject EffectHand3;


    [Separator("Effect #4")]
    public GameObject EffectParent4;
    public GameObject MainEffect4;
    public GameObject EffectLeftHand4;
    public GameObject EffectHand4;

    [Separator("MoveButton")]
    public GameObject MoveButton;

    [Separator("Special Attack Buttons")]
    public Button Attack1Button;
    public Button Attack2Button;
    public Button Attack3Button;
    public Button Attack4Button;


    [Separator("Attack side images")]
    public Image Attck1Image;
    public Image Attck2Image;
    public Image Attck3Image;
    public Image Attck4Image;


    /// <summary>
    /// Each flag is true while its attack is cooling down; the matching Attack method sets it and
    /// Update clears it once the side image is empty.
    /// </summary>
    [Separator("Button Checks")]
    public bool buttonOneCheck = false;
    public bool buttonTwoCheck = false;
    public bool buttonThreeCheck = false;
    public bool buttonFourCheck = false;

    int Level;

    // Use this for initialization
    void Start ()
    {
        // GetInt returns 0 when the key was never saved, and only levels 1, 6, 10 and 13 enable
        // any button, so every other level, 0 included, leaves all four buttons disabled.
        Level = PlayerPrefs.GetInt("CurrentLevel");
        print("level :" + Level);
        // Every button is disabled first so the level checks below only turn on what each level
        // allows; level 13, for example, enables only the third and fourth.
        Attack1Button.interactable = false;
        Attack2Button.interactable = false;
        Attack3Button.interactable = false;
        Attack4Button.interactable = false;
        if (Level == 1)
        {
            Attack1Button.interactable = true;
            Attack2Button.interactable = true;
            Attack3Button.interactable = true;
            Attack4Button.interactable = true;
        }
        if (Level == 6)
        {
            Attack1Button.interactable = true;

        }
        if (Level == 10)
        {
            Attack1Button.interactable = true;
            Attack2Button.interactable = true;
        }
        if (Level == 13)
        {
            Attack3Button.interactable = true;
            Attack4Button.interactable = true;
        }

        // A GameObject tagged Player must exist and carry an Animator, since a null result here
        // throws on GetComponent.
        Player = GameObject.FindGameObjectWithTag("Player");
        animat = Player.GetComponent<Animator>();


        // Effect roots start hidden; each attack coroutine shows its root and hides it again.
        EffectParent.SetActive(false);
        EffectParent2.SetActive(false);
        EffectParent3.SetActive(false);
        EffectParent4.SetActive(false);

    }

    // Update is called once per frame
    void Update ()
    {
        if (buttonOneCheck)
        {
            // Image.fillAmount is clamped to 0..1, so repeated subtraction lands exactly on 0 and
            // the equality check succeeds; at 0.1 per second a cooldown starting at 1 lasts 10
            // seconds.
            Attck1Image.fillAmount -= 0.1f * Time.deltaTime;
            if (Attck1Image.fillAmount == 0)
            {
                Attack1Button.interactable = true;
                buttonOneCheck = false;

            }

        }

        if (buttonTwoCheck)
        {
            Attck2Image.fillAmount -= 0.1f * Time.deltaTime;
            if (Attck2Image.fillAmount == 0)
            {
                Attack2Button.interactable = true;
                buttonTwoCheck = false;

            }

        }


        if (buttonThreeCheck)
        {
            Attck3Image.fillAmount -= 0.1f * Time.deltaTime;
            if (Attck3Image.fillAmount == 0)
            {
                Attack3Button.interactable = true;
                buttonThreeCheck = false;

            }

        }


        if (buttonFourCheck)
        {
            Attck4Image.fillAmount -= 0.1f * Time.deltaTime;
            if (Attck4Image.fillAmount == 0)
            {
                Attack4Button.interactable = true;
                buttonFourCheck = false;
            }

        }
    }

    public void AttackFirst()
    {
        buttonOneCheck = true;
        // A full image and a true flag start the 10-second cooldown that Update drains.
        Attck1Image.fillAmount = 1f;
        Attack1Button.interactable = false;
        MoveButton.SetActive(false);
        animat.Play("Attack2");
        EffectParent.SetActive(true);
        // The coroutine is started by its name string, so renaming the method breaks this call
        // without a compile error.
        StartCoroutine("WaitFirstAttack");
    }

    /// <summary>
    /// Shows the main effect 0.5 s after the animation starts, then one second later brings back
    /// the move button and hides the whole effect root, 1.5 s in total.
    /// </summary>
    IEnumerator WaitFirstAttack()
    {
        yield return new WaitForSeconds(0.5f);
        MainEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        MoveButton.SetActive(true);
        EffectParent.SetActive(false);

    }


    public void AttackSecond()
    {
        buttonTwoCheck = true;
        Attck2Image.fillAmount = 1f;
        Attack2Button.interactable = false;
        MoveButton.SetActive(false);
        animat.Play("Attack3");
        StartCoroutine("WaitFirstAttack2");
    }

    /// <summary>
    /// Unlike the first attack, the effect root stays hidden until 1.5 s in, then root and main
    /// effect appear together for one second before the move button returns.
    /// </summary>
    IEnumerator WaitFirstAttack2()
    {
        yield return new WaitForSeconds(1.5f);
        EffectParent2.SetActive(true);
        MainEffect2.SetActive(true);
        yield return new WaitForSeconds(1f);
        MoveButton.SetActive(true);
        EffectParent2.SetActive(false);

    }


    public void AttackThird()
    {
        buttonThreeCheck = true;
        Attck3Image.fillAmount = 1f;
        Attack3Button.interactable = false;
        MoveButton.SetActive(false);
        animat.Play("jump");
        StartCoroutine("WaitFirstAttack3");
    }

    /// <summary>
    /// Waits 2 s before showing the effect, so the move button comes back 3 s after AttackThird.
    /// </summary>
    IEnumerator WaitFirstAttack3()
    {
        yield return new WaitForSeconds(2f);
        EffectParent3.SetActive(true);
        MainEffect3.SetActive(true);
        yield return new WaitForSeconds(1f);
        MoveButton.SetActive(true);
        EffectParent3.SetActive(false);

    }

    public void AttackFourth()
    {
        buttonFourCheck = true;
        Attck4Image.fillAmount = 1f;
        Attack4Button.interactable = false;
        MoveButton.SetActive(false);
        animat.Play("Attack4");
        StartCoroutine("WaitFirstAttack4");
    }

    IEnumerator WaitFirstAttack4()
    {
        yield return new WaitForSeconds(1.5f);
        EffectParent4.SetActive(true);
        MainEffect4.SetActive(true);
        yield return new WaitForSeconds(1f);
        MoveButton.SetActive(true);
        EffectParent4.SetActive(false);

    }
    void mail()
    {

    }
}
