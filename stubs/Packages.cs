// Stand-ins for outside packages: the ConsoliAds ad SDK, the Separator inspector attribute,
// Invector's third-person character controller and the Standard Assets cross-platform input.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConsoliAds
{
    public static ConsoliAds Instance = new ConsoliAds();

    public void initialize(bool userConsent) => Debug.Log("ads initialized");
}

public class SeparatorAttribute : Attribute
{
    public SeparatorAttribute(string title)
    {
    }
}

namespace Invector.CharacterController
{
    public class vThirdPersonMotor : MonoBehaviour
    {
        public float currentHealth = 100, maxHealth = 100, currentStamina = 100, maxStamina = 100;
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, int> downFrame = new Dictionary<string, int>();

        public static bool GetButtonDown(string name) => downFrame.GetValueOrDefault(name, -1) == Time.frameCount;
        public static void SetButtonDown(string name) => downFrame[name] = Time.frameCount + 1;
    }
}
