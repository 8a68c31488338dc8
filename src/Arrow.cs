using System;
using UnityEngine;

/// <summary>
/// A thrown arrow sticks in what it hits and reports once per throw: OnHit with the ring score
/// and the distance flown when it hits a target, OnFail otherwise.
/// </summary>
public class Arrow : MonoBehaviour
{
    public static event Action<int, float> OnHit;
    public static event Action OnFail;

    public float arrowLifeTime = 1f;
    bool thrown;
    Vector3 throwPosition;

    public void SetThrown(Vector3 force)
    {
        thrown = true;
        throwPosition = transform.position;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!thrown)
            return;
        thrown = false;
        GetComponent<Rigidbody>().isKinematic = true;
        transform.parent = collision.collider.transform;
        Vector3 point = collision.contacts[0].point;
        if (collision.collider.GetComponentInParent<Target>() != null)
        {
            // Rings count down from 10 at the centre of the face to 1 at its rim. The face lies
            // across its own up axis.
            Transform face = collision.collider.transform;
            Vector3 offset = point - face.position;
            offset = offset - face.up * Vector3.Dot(offset, face.up);
            float radius = collision.collider.bounds.extents.y;
            int score = Mathf.Max(1, 10 - Mathf.FloorToInt(10f * offset.magnitude / radius));
            SoundController.data.PlayArrowHitTarget();
            OnHit?.Invoke(score, Vector3.Distance(throwPosition, point));
        }
        else
        {
            SoundController.data.PlayArrowHitGround();
            OnFail?.Invoke();
        }
        if (!GameManager.Instance.isArrowStay)
            Invoke("Hide", arrowLifeTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
