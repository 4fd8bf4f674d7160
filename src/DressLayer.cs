/*
 * Holds anchor transforms for hat, clothes and two decoration positions.
 */
using UnityEngine;

public class DressLayer : MonoBehaviour {

    public Transform hatPos;
    public Transform clothesPos;
    public Transform decoretionsPos1;
    public Transform decoretionsPos2;

}
