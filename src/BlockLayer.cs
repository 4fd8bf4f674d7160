/*
 * Manages a shared blocking layer. Show instantiates the Resources prefab, Start records that copy
 * as the single static instance, and Remove destroys it either now or after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遮挡层
/// </summary>
public class BlockLayer : MonoBehaviour
{

    private static BlockLayer m_instance;
    // Use this for initialization
    void Start()
    {
        m_instance = this;
    }


    public static void Show()
    {
        BlockLayer unit = Resources.Load<BlockLayer>("BlockLayer");
        BlockLayer newUnit = GameObject.Instantiate(unit);
    }


    public static void Remove(float delay=0)
    {
        if (m_instance) {
            if (delay > 0)
            {
                // Invoke finds Dispose by its string name, so renaming that method stops delayed
                // removal.
                m_instance.Invoke("Dispose", delay);
            }
            else
            {
                m_instance.Dispose();
            }
           
        }

    }

    public void Dispose()
    {
        Destroy(m_instance.gameObject);
        m_instance = null;
    }


}
