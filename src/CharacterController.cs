/*
 * Loads the character prefab chosen for a level from Resources, parents it under this object while
 * keeping its local position, rotation and scale, and keeps its Character component.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{

    private bool m_isPetLoaded = false;
    private Character m_character = null;

    public bool isPetLoaded
    {
        get
        {
            return m_isPetLoaded;
        }
    }

    public Character character
    {
        get
        {
            return m_character;
        }
    }

    protected void loadPet(int levelIndex)
    {
        string prefabPath = CharacterConfigs.getPrefabByLevel(levelIndex);

        // An unknown level leaves isPetLoaded false and character null.
        if (!prefabPath.Equals(string.Empty))
        {
            doLoad(prefabPath);
        }
    }

    protected void doLoad(string prefabPath)
    {
        GameObject go = Instantiate(Resources.Load(prefabPath) as GameObject);
        go.transform.SetParent(this.transform, false);
        m_character = go.GetComponent<Character>();
        m_isPetLoaded = true;
    }

}
