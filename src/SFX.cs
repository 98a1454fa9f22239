using UnityEngine;

/// <summary>
/// A part of an effect that moves on its own while the effect plays; ResetOriginal puts it back
/// where the effect's prefab had it, so a pooled effect starts from the same place each time.
/// </summary>
public class SFX : MonoBehaviour
{
    private bool m_recorded = false;
    private Vector3 m_localPosition;
    private Quaternion m_localRotation;
    private Vector3 m_localScale;

    void Awake()
    {
        Record();
    }

    private void Record()
    {
        if (m_recorded)
        {
            return;
        }
        m_localPosition = transform.localPosition;
        m_localRotation = transform.localRotation;
        m_localScale = transform.localScale;
        m_recorded = true;
    }

    public void ResetOriginal()
    {
        Record();
        transform.localPosition = m_localPosition;
        transform.localRotation = m_localRotation;
        transform.localScale = m_localScale;
    }
}
