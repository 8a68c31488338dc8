using UnityEngine;

/// <summary>
/// Moves the main camera between the side view of the current arrow and the first-person view
/// from the bow. Other scripts reach it through the static instance field.
/// </summary>
public class AdaptiveCamera : MonoBehaviour
{
    public static AdaptiveCamera instance;
    public Vector3 tpvOffset = new Vector3(-18f, 2f, -40f);
    public Vector3 fpvOffset = new Vector3(-4f, 0.6f, 0f);

    void Awake()
    {
        instance = this;
    }

    public void CamFocusArrow()
    {
        // Side view across the flight, which runs in the plane z = 0.
        transform.parent = null;
        transform.position = Shooter.shooterr.currentArrow.transform.position + tpvOffset;
        transform.rotation = Quaternion.identity;
    }

    public void GotoFPV()
    {
        GameController.data.fpvMode = true;
        // Parented to the bow, so the view turns with the aim; Shooter.Shoot unparents it.
        transform.parent = Shooter.shooterr.Bow.transform;
        transform.localPosition = fpvOffset;
        transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
    }

    public void GotoTPV()
    {
        GameController.data.fpvMode = false;
        CamFocusArrow();
    }
}
