using UnityEngine;

/// <summary>
/// World-space points of the main camera's view (an orthographic 2D camera): the centre, the
/// middle of each edge and the corners, plus the visible world height. Points are Vector2, so
/// they add to Vector2 offsets and convert to Vector3 with z = 0.
/// </summary>
public static class Native2dScreenUtil
{
    public static float GetScreenHeight()
    {
        return GetScreenTopCenter().y - GetScreenBottomCenter().y;
    }

    public static Vector2 GetScreenCenter()
    {
        return screenToWorld(0.5f, 0.5f);
    }

    public static Vector2 GetScreenTopLeft()
    {
        return screenToWorld(0f, 1f);
    }

    public static Vector2 GetScreenTopCenter()
    {
        return screenToWorld(0.5f, 1f);
    }

    public static Vector2 GetScreenTopRight()
    {
        return screenToWorld(1f, 1f);
    }

    public static Vector2 GetScreenMiddleLeft()
    {
        return screenToWorld(0f, 0.5f);
    }

    public static Vector2 GetScreenMiddleRight()
    {
        return screenToWorld(1f, 0.5f);
    }

    public static Vector2 GetScreenBottomLeft()
    {
        return screenToWorld(0f, 0f);
    }

    public static Vector2 GetScreenBottomCenter()
    {
        return screenToWorld(0.5f, 0f);
    }

    public static Vector2 GetScreenBottomRight()
    {
        return screenToWorld(1f, 0f);
    }

    /// <summary>
    /// x and y are fractions of the screen, 0 at the left and bottom edges and 1 at the right and
    /// top edges.
    /// </summary>
    static Vector2 screenToWorld(float x, float y)
    {
        Vector3 screenPos = new Vector3(Screen.width * x, Screen.height * y, 0);
        return Camera.main.ScreenToWorldPoint(screenPos);
    }
}
