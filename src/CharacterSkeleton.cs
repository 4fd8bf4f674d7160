/*
 * Tints its SpriteRenderer light grey on Start and, while showLightBoard is true, toggles between
 * grey and white every 0.2 s; reset returns it to grey.
 */
using UnityEngine;

public class CharacterSkeleton : MonoBehaviour
{

    private float	timer;
    private bool m_showLightBoard = false;
    private bool	m_originalColor = true;

    public bool showLightBoard
    {
        set
        {
            m_showLightBoard = value;
        }
    }

    void Start()
    {
        m_originalColor = true;
        showSkeletonColor();
    }

    void Update()
    {
        if (m_showLightBoard)
        {
            // timer is cleared only on a toggle, so time built up before flashing stopped carries
            // into the next run and can shorten the first interval.
            timer += Time.deltaTime;

                if (timer >= 0.2f)
                {
                    m_originalColor = !m_originalColor;
                    showSkeletonColor();
                    timer = 0f;
                }
        }
    }

    void showSkeletonColor()
    {
        SpriteRenderer sprite = this.transform.GetComponent<SpriteRenderer>();
        if (m_originalColor)
        {
            sprite.color = new Color(0.886f, 0.886f, 0.886f, 1f);
        }
        else
        {
            sprite.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    public void reset()
    {
        m_originalColor = true;
        showSkeletonColor();
    }

}
