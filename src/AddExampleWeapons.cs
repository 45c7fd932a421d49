using UnityEngine;

/// <summary>
/// Demo that adds sample weapons to a switch, fades a hint label and cycles weapons with the arrow
/// keys.
/// </summary>
public class AddExampleWeapons : MonoBehaviour
{

    [SerializeField]
    SpaceD_WeaponSwitch weaponSwitch;

    [SerializeField]
    GameObject[] exampleWeapons;

    [SerializeField]
    UILabel tip;

    void Start()
    {
        // Ensure we got a weapon switch object reference,
        // if not, do nothing.
        if (weaponSwitch == null)
        {
            return;
        }

        // Add our example weapon objects to the switch...
        foreach (GameObject obj in exampleWeapons)
        {
            weaponSwitch.AddWeapon(obj);
        }
    }

    void Update()
    {
        // Ensure we got a weapon switch object reference,
        // if not, do nothing.
        if (weaponSwitch == null)
        {
            return;
        }

        UIPanel parentPanel = weaponSwitch.transform.GetComponent<UIPanel>();

        if (tip != null && parentPanel != null)
        {
            // The tip fades in toward 1 while the panel is hidden, and out toward 0 otherwise. At
            // 60 fps, fading out closes 10/60, about 17%, of the remaining gap per frame; fading
            // in closes about 7%.
            tip.alpha = Mathf.Lerp(tip.alpha, (parentPanel.alpha == 0.0f) ? 1.0f : 0.0f, Time.deltaTime * ((parentPanel.alpha == 0.0f) ? 4.0f : 10.0f));
        }

        // Weapon control...
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // Left wraps from the first weapon to lastIndex; right wraps from lastIndex back to 0.
            if (weaponSwitch.currentIndex > 0)
            {
                weaponSwitch.FocusWeapon(weaponSwitch.currentIndex - 1);
            }
            else
            {
                weaponSwitch.FocusWeapon(weaponSwitch.lastIndex);
            }
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (weaponSwitch.currentIndex < weaponSwitch.lastIndex)
            {
                weaponSwitch.FocusWeapon(weaponSwitch.currentIndex + 1);
            }
            else
            {
                weaponSwitch.FocusWeapon(0);
            }
        }
    }
}
