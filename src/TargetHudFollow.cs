/*
 * Marks an enemy on screen with an NGUI sprite that follows the enemy's transform. The position is
 * projected through the game camera and placed with the UI camera, as in the waypoint marker. The
 * sprite shows only while the enemy is in front of the camera and within GameController's
 * WeaponRange. TargetSelected dims the sprite and makes the enemy the player's target;
 * TargetDeSelected restores its colour.
 */
using UnityEngine;

public class TargetHudFollow : MonoBehaviour
{
    public AIController Target;
    public Transform cTransform { get; set; }
    public Camera gameCamera;
    public Camera uiCamera;
    public UISprite image;
    public Vector3 posOffset;
    public float followSpeed = 10.0f;
    public Color orColor;

    Vector3 pos;

    void Awake()
    {
        cTransform = GetComponent<Transform>();
        image.enabled = false;
    }

    public void Init()
    {
        gameCamera = Singleton<GameController>.Instance.mainCamera;
        uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        pos = gameCamera.WorldToViewportPoint(Target.cTransform.position + posOffset);
        pos.z = 0;
        cTransform.position = uiCamera.ViewportToWorldPoint(pos);
        image.color = orColor;
        cTransform.localScale = Vector3.one;
    }

    void LateUpdate()
    {
        

        // Same front-of-camera test as the waypoint marker: a value of 0 or less means the enemy
        // is beside or behind the camera.
        float dot = Vector3.Dot((Target.cTransform.position - gameCamera.transform.position).normalized, gameCamera.transform.forward);
        if (dot <= 0)
            image.enabled = false;
        else
        if (Target.distance <= Singleton<GameController>.Instance.WeaponRange)
        {
            if (image.enabled)
            {
                pos = gameCamera.WorldToViewportPoint(Target.cTransform.position + posOffset);
                pos.z = 0;
                cTransform.position = Vector3.Lerp(cTransform.position, uiCamera.ViewportToWorldPoint(pos), 20f * Time.deltaTime);
            }
            else
            {
                pos = gameCamera.WorldToViewportPoint(Target.cTransform.position + posOffset);
                pos.z = 0;
                cTransform.position = uiCamera.ViewportToWorldPoint(pos);
                image.enabled = true;
            }
        }
        else
        {
            image.enabled = false;
        }
    }

    public void TargetSelected()
    {
        var c = image.color;
        // There is no once-only guard here: every call dims the marker again and retargets the
        // player.
        c.a = 0.25f;
        image.color = c;
        Singleton<GameController>.Instance.Player.SetTarget(Target);
    }

    public void TargetDeSelected()
    {
        image.color = orColor;
    }
}
