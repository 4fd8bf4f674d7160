/*
 * Drops an icon from 400 units above its target zone down onto the zone over dropTime seconds with
 * a DOTween move. While the drop runs, Update swaps the zone's sprite to show whether the icon is
 * close enough to count. When the tween completes, HideIcon ends the drop. ActionCorrect is the
 * distance test shared by Update and by outside callers such as TrainingJumpUI.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ActionIconDown : MonoBehaviour {

    public Image iconDown;
    public Image actionZone;
    public Sprite correctZoneSprite;

    private Sprite m_defaultZoneSprite;

    public float correctRange = 150f;
    public float dropTime = 1.5f;

    private bool m_iconDown;

    // Use this for initialization
    void Start () {
        // This is captured before HideIcon runs so the zone's own sprite can be put back after
        // correctZoneSprite has been shown.
        m_defaultZoneSprite = actionZone.sprite;
        HideIcon();
    }

    // Update is called once per frame
    void Update () {
        if (m_iconDown) {
            if (ActionCorrect()) {
                actionZone.sprite = correctZoneSprite;
            } else {
                actionZone.sprite = m_defaultZoneSprite;
            }
        }
    }

    public void ShowIconDown() {
        iconDown.gameObject.SetActive(true);
        actionZone.gameObject.SetActive(true);
        m_iconDown = true;
        actionZone.sprite = m_defaultZoneSprite;
        // The drop starts 400 units above the zone. With the default correctRange of 150, the icon
        // only counts as correct once it has fallen more than 250 units.
        iconDown.transform.localPosition = actionZone.transform.localPosition + new Vector3(0, 400, 0);
        iconDown.transform.DOLocalMoveY(actionZone.transform.localPosition.y, dropTime).OnComplete(() => {
            HideIcon();
        });
    }

    public void HideIcon() {
        iconDown.gameObject.SetActive(false);
        actionZone.gameObject.SetActive(false);
        m_iconDown = false;
    }

    public bool ActionCorrect() {
        if (!iconDown.gameObject.activeSelf || !actionZone.gameObject.activeSelf) {
            return false;
        }

        // Only the vertical gap is tested, and the test is strict. For example, with the icon at y
        // 500 and the zone at y 400 the gap is 100, which is under 150, so the result is true; a
        // gap of exactly 150 is false.
        if (Math.Abs(iconDown.transform.localPosition.y - actionZone.transform.localPosition.y) < correctRange) {
            return true;
        }

        return false;
    }
}
