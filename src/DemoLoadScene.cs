/*
 * Loads the scene named in sceneName when LoadScene is called; a null or empty name does nothing.
 */
using UnityEngine;

public class DemoLoadScene : MonoBehaviour
{
    public string sceneName = string.Empty;

    public void LoadScene()
    {
        if (!string.IsNullOrEmpty(this.sceneName))
        {
            Application.LoadLevel(sceneName);
        }
    }
}
