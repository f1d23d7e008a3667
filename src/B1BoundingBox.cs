/*
 * Holds a 2D axis-aligned box as its min and max corners and computes its midpoint; nothing checks
 * that min stays below max.
 */
using UnityEngine;

public class B1BoundingBox
{
    public Vector2 min = new Vector2();
    public Vector2 max = new Vector2();
    internal Vector2 _center = Vector2.zero;

    public B1BoundingBox()
    {

    }

    public B1BoundingBox(B1BoundingBox box)
    {
        this.setBox(box.getMin(), box.getMax());
    }

    public void setBox(Vector2 _min, Vector2 _max)
    {
        this.min = _min;
        this.max = _max;
    }

    public Vector2 getMin()
    {
        return this.min;
    }

    public Vector2 getMax()
    {
        return this.max;
    }

    public Vector2 getCenter()
    {
        // The midpoint is taken per axis: min (0,0) and max (4,2) give (2,1). It is written into
        // the reused _center field and returned as a Vector2 copy.
        _center.x = (this.min.x + this.max.x) * 0.5f;
        _center.y = (this.min.y + this.max.y) * 0.5f;

        return _center;
    }
}
