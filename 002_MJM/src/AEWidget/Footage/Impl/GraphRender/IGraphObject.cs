/*
 * Drawable objects, each with an integer priority and a GLDraw call that renders onto a
 * GraphTextrue.
 */
using UnityEngine;
namespace AEWidget.Footage.Impl.GraphRender
{
	internal interface IGraphObject
	{
		int priority
		{
			get;
		}

		void GLDraw(GraphTextrue render);
	}
}
