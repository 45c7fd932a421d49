// Stand-in for the SpaceD UI kit: windows shown and hidden by id, the weapon switch and the step bar.
using System.Collections.Generic;
using UnityEngine;

public class UIWindow : MonoBehaviour
{
	/// <summary>The id callers look the window up by (DialogController's constants).</summary>
	public int WindowId;

	/// <summary>The scene's window with that id, active or not; null when there is none.</summary>
	public static UIWindow GetWindow(int id)
	{
		foreach (UIWindow w in Object.FindObjectsOfType<UIWindow>(true))
			if (w.WindowId == id) return w;
		return null;
	}

	/// <summary>Activates the window and prints "window &lt;id&gt; shown".</summary>
	public void Show()
	{
		gameObject.SetActive(true);
		StandIn.Print("window " + WindowId + " shown");
	}

	/// <summary>The kit's other hide transition; here it deactivates the window.</summary>
	public void HideAlternative()
	{
		gameObject.SetActive(false);
	}
}

/// <summary>Holds weapon objects and shows one of them at a time.</summary>
public class SpaceD_WeaponSwitch : MonoBehaviour
{
	List<GameObject> weapons = new List<GameObject>();

	public int currentIndex { get; private set; }

	/// <summary>Index of the last weapon added (-1 while empty).</summary>
	public int lastIndex { get { return weapons.Count - 1; } }

	/// <summary>Puts the object under the switch; the first one added is shown, later ones hidden.</summary>
	public void AddWeapon(GameObject weapon)
	{
		if (weapon == null) return;
		weapon.transform.parent = transform;
		weapons.Add(weapon);
		weapon.SetActive(weapons.Count - 1 == currentIndex);
	}

	/// <summary>Shows the weapon at index and hides the others; an index out of range is ignored.</summary>
	public void FocusWeapon(int index)
	{
		if (index < 0 || index >= weapons.Count) return;
		currentIndex = index;
		for (int i = 0; i < weapons.Count; i++)
			if (weapons[i] != null) weapons[i].SetActive(i == index);
	}
}

/// <summary>A bar of steps; SetStep sets how many are lit.</summary>
public class SpaceD_StepBar : MonoBehaviour
{
	public int currentStep { get; private set; }

	public void SetStep(int step)
	{
		currentStep = step;
	}
}
