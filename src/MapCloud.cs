/*
 * Starts 1 s late. Every 13 s after that, it places the cloud just past the right screen edge, at
 * a random height 0 to 3 units above mid-screen, and slides it past the left edge over 10 s,
 * leaving a 3 s gap.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using NativeLib;

public class MapCloud : MonoBehaviour {
    private float m_startPosX;
    private float m_endPosX;

	// Use this for initialization
    IEnumerator Start () {
        m_startPosX = Native2dScreenUtil.GetScreenTopRight().x + 1f;
        m_endPosX = Native2dScreenUtil.GetScreenTopLeft().x - 1.2f;

        //延时1秒开始运作
        yield return new WaitForSeconds(1f);

        //循环起来
        while(true){
            float posY = Native2dScreenUtil.GetScreenMiddleRight().y + Random.Range(0f,3f);
            this.transform.position = new Vector3(m_startPosX,posY,this.transform.position.z);
            this.transform.DOMoveX(m_endPosX,10f);
            yield return new WaitForSeconds(13f);
        }
	}
}
