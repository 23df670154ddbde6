/*
 * One polyline for a graph texture: it holds the points, width, color and a draw priority, and its
 * GLDraw passes itself to DrawUtil.DrawLine.
 */
using UnityEngine;

namespace AEWidget.Footage.Impl.GraphRender
{
    class Line : IGraphObject
    {
        public Vector2[] points;
        public float width;
        public Color color;

        public Line(Vector2[] points, float width, Color color, int priority)
        {
            // Keeps the caller's array itself, not a copy, so later changes to it show up in the
            // next draw.
            this.points = points;
            this.width = width;
            this.color = color;
            this.priority = priority;
        }

        //==================================================
        // properties
        //==================================================
        public int priority { get; private set; }

        //==================================================
        // method
        //==================================================
        public void GLDraw(GraphTextrue render)
        {
            DrawUtil.DrawLine(render, this);
        }
    }
}
