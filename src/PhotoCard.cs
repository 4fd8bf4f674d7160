/*
 * A reward card that flies from a start position to an end position, raises OnShowEnd when it
 * arrives, and then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class PhotoCard : MonoBehaviour {

    private int m_cardIndex = 0;

	// Use this for initialization
	void Start () {
        // Start runs after showCard has set the index. Index 3 loads sprite "photoCard3" at native
        // size, while 0 keeps the prefab's image.
        if (m_cardIndex != 0)
        {
            String fileName = "photoCard" + m_cardIndex;
            Image image = transform.GetComponent<Image>();
            image.sprite = SpriteLoader.LoadSprite(fileName);
            image.SetNativeSize();
        }
	}

    public static PhotoCard createCard(){
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("photoCard"));
        obj.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        return obj.transform.GetComponent<PhotoCard>();
    }

    public void showCard(int cardIndex,Vector3 startPos, Vector3 toPos, float time){
        m_cardIndex = cardIndex;

        this.transform.position = startPos;

        // Subscribers run before the card is destroyed.
        this.transform.DOMove(toPos, time).OnComplete(()=>{
            if(OnShowEnd != null){
                OnShowEnd();
            }
            GameObject.Destroy(this.gameObject);
        });
    }
    
    public event System.Action OnShowEnd;
}
