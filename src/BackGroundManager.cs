/*
 * Keeps two background images stacked around the camera. HighJumper calls UpdateBackground from
 * every LateUpdate, and each image snaps to a whole-screen slot at ScreenHeight times its index.
 */
using UnityEngine;

/// <summary>
/// 管理两张背景图，切换
/// </summary>
public class BackGroundManager : MonoBehaviour {
	public Transform backGround1;
	public Transform backGround2;

	private float ScreenHeight = 10;

	private void Start() {
		ScreenHeight = Native2dScreenUtil.GetScreenHeight();
	}

	public void UpdateBackground(Camera camera, bool isMoveUp) {
		// This is the screen slot nearest the camera, rounded half up: with ScreenHeight 10 and
		// camera y 12, (12+5)/10 gives 1. Slots below 1 are ignored by setBackGround, so that
		// image stays where it was.
		int index = (int)((camera.transform.position.y + ScreenHeight / 2) / ScreenHeight);
		setBackGround(backGround1, index);

		if(camera.transform.position.y > ScreenHeight * index)//当前屏数底部
		  {
			setBackGround(backGround2, index + 1); //下一个反正总是可见吧
		} else { //上一个屏数顶部
			setBackGround(backGround2, index - 1);
		}
	}

	private void setBackGround(Transform backGround, int index) {
		if(index < 1) {
			return;
		}

		Vector3 pos = backGround.position;
		pos.y = ScreenHeight * index;
		backGround.position = pos;
	}
}
