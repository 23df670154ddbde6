/*
 * Renders a list of graph objects into a GL-drawn texture. Adding a line, replacing the list or
 * clearing it each sets dirty. GLDraw sorts the items by priority, loads an orthographic
 * projection combined with FormatedGraphMatrix, and asks each item to draw itself onto this
 * texture. DrawUtil turns lines into GL primitives: a polyline becomes consecutive segments, and
 * each segment becomes a one-pixel GL line or a quad of the requested thickness.
 */
using UnityEngine;
using AE;
using AE.Impl;
using System.Collections.Generic;

namespace AEWidget.Footage.Impl.GraphRender
{
    class GraphTextrue : GLDrawerTexture
    {
        List<IGraphObject> _items;
        public GraphTextrue(int width, int height) : base(width, height)
        {
            _items = new List<IGraphObject>();
        }

        public List<IGraphObject> Items
        {
            set
            {
                _items = value;
                dirty = true;
            }
        }
        public void AddLine(float width, Color color, int priority, params Vector2[] points)
        {
            _items.Add(new Line(points, width, color, priority));
            dirty = true;
        }
        public void Clear()
        {
            _items.Clear();
            dirty = true;
        }

        /// <summary>
        /// Maps 0..1 graph space onto the Width x Height area of a render texture that may be
        /// larger. Example: Width 100 in a 128-wide texture gives u 0.78125, which the 0.99 factor
        /// scales to about 0.7734, then shifted right by 1/128. The offset 1 - v places the area at
        /// the top.
        /// </summary>
        protected Matrix4x4 FormatedGraphMatrix()
        {
            //format graph space
            float u = (float)(Width) / (float)_renderTexture.width;
            float v = (float)(Height) / (float)_renderTexture.height;
            var _drawMat = Matrix4x4.Scale(new Vector2(u * (1.0f - 1.0f / Width),
                                                       v * (1.0f - 1.0f / Height)));
            _drawMat.m03 += 1.0f / _renderTexture.width;
            _drawMat.m13 += 1.0f - v + 1.0f / _renderTexture.height;

            return _drawMat;
        }
        /// <summary>
        /// Sorts in descending order. Priority 5 comes before priority 1, so it is drawn first and
        /// later items paint over it.
        /// </summary>
        static System.Comparison<IGraphObject> priorityComparison = (IGraphObject x, IGraphObject y) => { return y.priority - x.priority; };

        protected override void GLDraw(GLDrawer render)
        {
            base.GLDraw(render);

            // A null or empty list draws nothing more, but the base drawing above has already run.
            if (_items == null)
                return;
            if (_items.Count <= 0)
                return;

            //プライオリティでソート
            _items.Sort(priorityComparison);

            //Matrix
            GL.PushMatrix();
            {
                // LoadOrtho sets a 0..1 projection. The push before and the pop after keep it and
                // the graph matrix confined to this draw.
                GL.LoadOrtho();

                // Draw
                GL.MultMatrix(FormatedGraphMatrix());

                foreach (var item in _items)
                {
                    item.GLDraw(this);
                }
            }
            GL.PopMatrix();
        }
    }
    static class DrawUtil
    {
        /// <summary>
        /// Fewer than two points logs a message and draws nothing. Two points draw one segment, and
        /// n points draw n-1 segments joining neighbours.
        /// </summary>
        public static void DrawLine(GraphTextrue render, Line line)
        {
            if (line.points.Length < 2)
            {
                Debug.Log("point vectors are less. could not draw line(s).");
                return;
            }

            if (line.points.Length == 2)
            {
                DrawLine(render, line.points[0], line.points[1], line.width, line.color);
                return;
            }

            for (int i = 1; i < line.points.Length; i++)
            {
                DrawLine(render, line.points[i - 1], line.points[i], line.width, line.color);
            }
        }
        /// <summary>
        /// The width is in pixels relative to render.Height. For example, width 4 at Height 200
        /// gives wx 0.02 and a half-thickness of 0.01.
        /// </summary>
        public static void DrawLine(GraphTextrue render, Vector2 p0, Vector2 p1, float width, Color color)
        {
            var wx = width / render.Height;
            var darwwidthi = wx * 0.5f;

            // Half-thickness below one pixel means width under 2 at any Height, and then a plain
            // GL line is drawn instead of a quad.
            if (darwwidthi < 1.0f / render.Height)
            {
                DrawLine(p0, p1, color);
                return;
            }

            // The segment's perpendicular, scaled to half-thickness, offsets both endpoints to
            // each side. The corners then go around the segment in order, so GL.QUADS gets a quad
            // that does not cross itself.
            var norm = (p0 - p1).normalized;
            var n = new Vector2(-norm.y, norm.x) * darwwidthi;
            var m1n = -n;

            var lt = p0 + n;
            var lb = p1 + n;
            var rd = p1 + m1n;
            var ru = p0 + m1n;

            DrawQuad(lt, lb, rd, ru, color);
        }
        /// <summary>
        /// Each call is its own Begin/End batch, with one color for all four vertices.
        /// </summary>
        public static void DrawQuad(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, Color color)
        {
            GL.Begin(GL.QUADS);
            GL.Color(color);
            GL.Vertex(v0);
            GL.Vertex(v1);
            GL.Vertex(v2);
            GL.Vertex(v3);
            GL.End();
        }

        public static void DrawLine(Vector2 v0, Vector2 v1, Color color)
        {
            GL.Begin(GL.LINES);
            GL.Color(color);
            GL.Vertex(v0);
            GL.Vertex(v1);
            GL.End();
        }
    }
}
