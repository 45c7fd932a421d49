/*
 * Keeps an on-screen NGUI marker over a waypoint. The world point plus posOffset is projected into
 * viewport space with the game camera, then back into world space with the UI camera. The marker
 * is hidden while the point is behind the camera. On the first frame it reappears it snaps into
 * place, and after that it eases toward the projected spot. TargetSelected sends the player toward
 * the waypoint, at most once per Init.
 */
using UnityEngine;

public class PropsHudFollow : MonoBehaviour
{
    public WaypointNode Target;
    public Transform cTransform { get; set; }
    public Camera gameCamera;
    public Camera uiCamera;
    public UISprite image;
    public Vector3 posOffset;
    public float followSpeed = 10.0f;
    public Color orColor;

    Vector3 pos;
    bool _targetSelected = false;

    void Awake()
    {
        cTransform = GetComponent<Transform>();
        image.enabled = false;
    }

    public void Init()
    {
        _targetSelected = false;
        gameCamera = Singleton<GameController>.Instance.mainCamera;
        uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        // Zeroing z places the marker in the UI camera's plane instead of at the target's depth.
        pos = gameCamera.WorldToViewportPoint(Target.Position + posOffset);
        pos.z = 0;
        cTransform.position = uiCamera.ViewportToWorldPoint(pos);
        image.color = orColor;
        cTransform.localScale = Vector3.one;
    }

    void LateUpdate()
    {
        // Cosine between the camera's forward direction and the direction to the target: 1
        // straight ahead, 0 to the side, negative behind.
        float dot = Vector3.Dot((Target.Position - gameCamera.transform.position).normalized, gameCamera.transform.forward);
        if (dot <= 0)
            image.enabled = false;
        else
        {
            if (image.enabled)
            {
                pos = gameCamera.WorldToViewportPoint(Target.Position + posOffset);
                pos.z = 0;
                // Lerp factor 20·deltaTime: at 60 fps each frame closes about a third of the
                // remaining gap.
                cTransform.position = Vector3.Lerp(cTransform.position, uiCamera.ViewportToWorldPoint(pos), 20f * Time.deltaTime);
            }
            else
            {
                pos = gameCamera.WorldToViewportPoint(Target.Position + posOffset);
                pos.z = 0;
                cTransform.position = uiCamera.ViewportToWorldPoint(pos);
                image.enabled = true;
            }
        }
    }

    public void TargetSelected()
    {
        if (!_targetSelected)
        {
            _targetSelected = true;
            var c = image.color;
            // The image is made nearly transparent rather than disabled, because LateUpdate would
            // re-enable a disabled image. Init restores orColor.
            c.a = 0.001f;
            image.color = c;
            Singleton<GameController>.Instance.Player.SetWaypoint(Target);
        }
    }
}
