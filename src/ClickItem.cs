/*
 * Stores an item's index, which stays -1 until some caller assigns one.
 */
using UnityEngine;

public class ClickItem : MonoBehaviour 
{
    private int m_itemIndex = -1;

    public int itemIndex
    {
        get {
            return m_itemIndex;
        }
        set {
            m_itemIndex = value;
        }
    }

	void Start () 
    {
	
	}	
}
