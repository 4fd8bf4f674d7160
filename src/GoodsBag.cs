/*
 * Shows picked goods flying into a row inside a bag, then plays a bag animation when picking ends.
 * addGoods clones a hidden prototype into goodsContainer and tweens it into the next slot; once
 * goodsCapacy items are placed, later calls do nothing. pickOver shrinks the bag, swaps in the
 * Spine animation and drops it, and reset restores the bag and removes the clones.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class GoodsBag : MonoBehaviour {

    public Transform goodsContainer;
    public Transform goodsProto;
    public Transform goodsBag;
    public SkeletonAnimation bagAnimation;

    public int goodsCapacy = 8;

    private int m_goodsCount;
    private Vector3 m_bagAnimPos;

    public event System.Action OnPickOver;

    public int goodsCount
    {
        get
        {
            return m_goodsCount;
        }
    }

    // Use this for initialization
    void Start () {

        goodsProto.gameObject.SetActive(false);
        // Subscribed once, so every completed Spine track raises OnPickOver and hides the
        // animation; pickOver keeps it paused until the drop ends.
        bagAnimation.state.Complete += (trackEntry) =>
        {
            if (OnPickOver!=null)
            {
                OnPickOver();
            }
            bagAnimation.gameObject.SetActive(false);
        };
        m_bagAnimPos = bagAnimation.transform.localPosition;
        bagAnimation.gameObject.SetActive(false);
    }

    public void addGoods(Sprite goodsSprite)
    {
        if (m_goodsCount<goodsCapacy)
        {
            float len = 6;
            float itemLen = len / goodsCapacy;
            Transform goods = Instantiate(goodsProto);
            goods.SetParent(goodsContainer, false);
            goods.name = "goods" + m_goodsCount;
            goods.gameObject.SetActive(true);

            goods.GetComponent<SpriteRenderer>().sprite = goodsSprite;
            Vector3 goodsPos = goods.localPosition;
            // Slots spread over a fixed width of 6: with capacity 8, itemLen is 0.75, slot 0 sits
            // at -3 + 0.375 = -2.625 and slot 7 at 2.625.
            goodsPos.x = -len / 2 + itemLen / 2 + itemLen * m_goodsCount;
            tweenToPos(goods, goodsPos);
            m_goodsCount++;
        }
    }

    void tweenToPos(Transform goods, Vector3 destination)
    {
        // The item starts 2 units above its slot; DOKill at the end also stops the endless spin
        // chain from roate, and the rotation is zeroed.
        goods.localPosition = destination + new Vector3(0, 2, 0);
        roate(goods);
        goods.DOLocalMove(destination, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            goods.DOKill();
            goods.eulerAngles = Vector3.zero;
        });
    }

    void roate(Transform goods)
    {
        goods.DORotate(goods.eulerAngles + new Vector3(0, 0, 120), 0.1f).OnComplete(() =>
        {
            roate(goods);
        });
    }


    public void pickOver()
    {
        goodsBag.DOScale(0.7f, 0.5f).OnComplete(() =>
        {
            goodsBag.gameObject.SetActive(false);
            bagAnimation.gameObject.SetActive(true);
            bagAnimation.timeScale = 0;
            bagAnimation.transform.DOLocalMoveY(-4, 1.2f).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(()=> {
                bagAnimation.timeScale = 1.0f;
            });
        });
    }

    public void reset()
    {
        gameObject.SetActive(true);
        goodsBag.gameObject.SetActive(true);
        goodsBag.localScale = Vector3.one;
        bagAnimation.transform.localPosition = m_bagAnimPos;
        bagAnimation.gameObject.SetActive(false);
        // Destroy is deferred to the end of the frame, so childCount stays fixed and every child
        // from index 1 on is removed; child 0 is kept.
        for (int i = 1; i < goodsContainer.childCount; i++)
        {
            Destroy(goodsContainer.GetChild(i).gameObject);
        }

        m_goodsCount = 0;
    }

}
