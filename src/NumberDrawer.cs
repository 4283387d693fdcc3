using UnityEngine;

/// <summary>
/// Shows a number on the UILabel of its object; SetNumber counts from the shown value to the new
/// one over a duration, SetNumberRapid shows it at once.
/// </summary>
public class NumberDrawer : MonoBehaviour
{
    private UILabel m_label;
    private int m_shown;
    private int m_from;
    private int m_target;
    private float m_duration;
    private float m_elapsed;

    public void SetNumber(int value, float duration)
    {
        // The HUD calls this every frame with the same value; only a new target restarts the count.
        if (value == m_target)
        {
            return;
        }

        m_from = m_shown;
        m_target = value;
        m_duration = duration;
        m_elapsed = 0;
    }

    public void SetNumberRapid(int value)
    {
        m_target = value;
        m_shown = value;
        Show();
    }

    void Update()
    {
        if (m_shown == m_target)
        {
            return;
        }

        m_elapsed += Time.deltaTime;
        if (m_elapsed >= m_duration)
        {
            m_shown = m_target;
        }
        else
        {
            m_shown = m_from + (int)((m_target - m_from) * (m_elapsed / m_duration));
        }
        Show();
    }

    void Show()
    {
        if (m_label == null)
        {
            m_label = GetComponent<UILabel>();
        }
        m_label.text = m_shown.ToString();
    }
}
