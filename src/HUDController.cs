using Invector.CharacterController;
using UnityEngine;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    public Image healthSlider;
    public Image staminaSlider;
    vThirdPersonMotor cntrl;

    private void Awake()
    {
        cntrl = FindObjectOfType(typeof(vThirdPersonMotor)) as vThirdPersonMotor;
    }
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        // Eases toward the health ratio each frame. With fixedDeltaTime at 0.02 it covers 2% of
        // the remaining gap per frame, so the bar trails changes.
        healthSlider.fillAmount = Mathf.Lerp(healthSlider.fillAmount, (cntrl.currentHealth / cntrl.maxHealth), 1f * Time.fixedDeltaTime);
        staminaSlider.fillAmount = Mathf.Lerp(staminaSlider.fillAmount, (cntrl.currentStamina / cntrl.maxStamina), 1f * Time.fixedDeltaTime);
    }
}
