/*
 * Holds the two heart painters and the gem and paillette sprites of one drawing.
 * changePainterSortLayer moves all four renderers to the "UI" sorting layer at order 0.
 */
using UnityEngine;

public class DrawContent : MonoBehaviour 
{
    public RenderTexturePainter bigHeartPainter;
    public RenderTexturePainter smallHeartPainter;

    public Transform gem;
    public Transform paillette;

	void Start ()
    {
	
	}

    public void changePainterSortLayer()
    {
        setPainterSortLayer(bigHeartPainter, "UI", 0);
        setPainterSortLayer(smallHeartPainter, "UI", 0);
        setSpriteSortLayer(gem, "UI", 0);
        setSpriteSortLayer(paillette, "UI", 0);
    }

    private void setPainterSortLayer(RenderTexturePainter painter, string sortingLayer, int sortingOrder)
    {
        // An object that lacks the expected renderer is skipped without error, so its sorting
        // layer and order stay unchanged.
        MeshRenderer meshRender = painter.GetComponent<MeshRenderer>();
        if (meshRender != null)
        {
            meshRender.sortingLayerName = sortingLayer;
            meshRender.sortingOrder = sortingOrder;
        }
    }

    private void setSpriteSortLayer(Transform sprite, string sortingLayer, int sortingOrder)
    {
        SpriteRenderer renderer = sprite.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            renderer.sortingLayerName = sortingLayer;
            renderer.sortingOrder = sortingOrder;
        }
    }
}
