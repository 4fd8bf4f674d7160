/*
 * Spawns bouncing balls, with a star prefab one time in five, as children of this object so that
 * clearBalls can destroy all of them at once.
 */
using UnityEngine;

/// <summary>
/// 管理 2 种类型的球
/// </summary>
public class BallManager : MonoBehaviour {
    public Transform ballPrefab;
    public Transform starPrefab;

    private void Start() {
    }

    public void createBall(float ballX, float ballY) {
        Transform prefab = ballPrefab;
        // Integer Random.Range excludes 5, so values 0 to 4 make this a 1-in-5 chance.
        if(Random.Range(0, 5) == 1) { //20%出现star
            prefab = starPrefab;
        }

        Transform ball = Instantiate(prefab);
        ball.SetParent(transform);
        ball.position = new Vector3(ballX, ballY, ball.position.z);
    }

    public void clearBalls() {
        for(int i = transform.childCount - 1; i >= 0; i--) {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
