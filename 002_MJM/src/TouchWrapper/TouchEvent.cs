/*
 * Builds a composite tree of touch areas: groups hold children, and leaves are collider-backed
 * areas that raise finger events. A touch is passed down the tree together with a handled flag. A
 * group threads that flag through its children in list order and ORs in their results. After a hit
 * on an area that is not pass-through, later areas see handled = true, so they skip begin, move
 * and enter but still receive end and exit. SortByPriority orders children from highest priority
 * first, recursively.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM.Collider2D;
using System.Linq;

namespace TouchWrapper
{

public abstract class TouchAreaLeaf : ITouchAreaComposite
{
	public TouchAreaLeaf(string name, int priority)
	{
		Name = name;
		Priority = priority;
	}

	/// <summary>
	/// A null Children marks a leaf; TouchAreaGroup.Remove uses this to decide whether to recurse
	/// into a child.
	/// </summary>
	public List<ITouchAreaComposite> Children { get { return null; } }

	public void Add(ITouchAreaComposite child)
	{
		throw new System.NotSupportedException();
	}

	public void Remove(ITouchAreaComposite child)
	{
		throw new System.NotSupportedException();
	}

	public string Name { get; private set; }
	public int Priority { get; private set; }

	public void SortByPriority() {}

	public abstract bool Contains(ITouch touch);
	public abstract bool NoticeEvent(ITouch touch, bool isTouchEventHandled);
}


public class TouchAreaGroup : ITouchAreaComposite
{
	public TouchAreaGroup(string name, int priority)
	{
		Name = name;
		Priority = priority;

		Children = new List<ITouchAreaComposite>();
	}

	public List<ITouchAreaComposite> Children { get; private set; }

	public string Name { get; private set; }
	public int Priority { get; private set; }

	public void Add(ITouchAreaComposite child)
	{
		Children.Add(child);
	}

	/// <summary>
	/// Removes the child from every nested group at any depth, as well as from this group's own
	/// list.
	/// </summary>
	public void Remove(ITouchAreaComposite child)
	{
		foreach (var rmChild in Children)
		{
			if (rmChild.Children != null)
				rmChild.Remove(child);
		}

		Children.Remove(child);
	}

    public bool Contains(ITouch touch)
    {
        return Children.Any(child => child.Contains(touch));
    }

	public void SortByPriority()
	{
		// Sorts in descending order, so priorities 1, 5, 3 become 5, 3, 1; List.Sort is unstable,
		// so the order of equal priorities is not kept.
		Children.Sort((x, y) => {
			return y.Priority - x.Priority;
		});

		Children.ForEach(child => {
			child.SortByPriority();
		});
	}

	public bool NoticeEvent(ITouch touch, bool isTouchEventHandled)
	{
		// Every child is called even after the touch is handled, because NoticeEvent runs before
		// the ||; for example, a hit A that is not pass-through returns true, and B is still
		// called, with handled = true.
		return Children.Aggregate(isTouchEventHandled, (res, child) => {
			return child.NoticeEvent(touch, res) || res;
		});
	}

	/// <summary>
	/// Counts every non-group child as one leaf, recursively; an empty group counts 0.
	/// </summary>
	public int CountLeaves()
	{
		return Children.Aggregate(0, (res, child) => {
			return child is TouchAreaGroup ? res + ((TouchAreaGroup)child).CountLeaves() : res + 1;
		});
	}
}


public class TouchArea : TouchAreaLeaf
{
	public ICollider2D Collider { get; private set; }
	/// <summary>
	/// Tracks, per finger, whether the touch was inside this area at the last notice; FingerID must
	/// be below TouchManager.FingerMax.
	/// </summary>
	bool[] isTouched = new bool[TouchManager.FingerMax];

	public TouchArea(string name, ICollider2D touchCollider, int priority)
		: base(name, priority)
	{
		Collider = touchCollider;
	}

	public bool IsPassThrough { get; set; }
	public event TouchAreaEventHandler FingerTouchBeginEventHandler;
	public event TouchAreaEventHandler FingerTouchMoveEventHandler;
	public event TouchAreaEventHandler FingerTouchEndEventHandler;
	public event TouchAreaEventHandler FingerTouchEnteredEventHandler;
	public event TouchAreaEventHandler FingerTouchExitedEventHandler;

	public override bool Contains(ITouch touch)
	{
		return Collider.Contains(touch.Position);
	}

	/// <summary>
	/// Inside the area, Entered fires only for a finger newly inside that did not just begin, Begin
	/// and Move fire only when the touch is unhandled, and End always fires. Stationary fires
	/// nothing beyond Entered. The method returns true unless the area is pass-through.
	/// </summary>
	public override bool NoticeEvent(ITouch touch, bool isTouchEventHandled)
	{
		if (Collider.Contains(touch.Position))
		{
			if (!isTouched[touch.FingerID] &&
				touch.Phase != TouchPhase.Began &&
				FingerTouchEnteredEventHandler != null &&
				!isTouchEventHandled)
					FingerTouchEnteredEventHandler(this, touch);

			isTouched[touch.FingerID] = true;

			if (touch.Phase == TouchPhase.Began)
			{
				if (FingerTouchBeginEventHandler != null)
					if (!isTouchEventHandled)
						FingerTouchBeginEventHandler(this, touch);
			}
			else if (touch.Phase == TouchPhase.Moved)
			{
				if (FingerTouchMoveEventHandler != null)
					if (!isTouchEventHandled)
						FingerTouchMoveEventHandler(this, touch);
			}
			else if (touch.Phase == TouchPhase.Ended)
			{
				if (FingerTouchEndEventHandler != null)
					FingerTouchEndEventHandler(this, touch);
			}

			return IsPassThrough ? false : true;
		}
		else if (isTouched[touch.FingerID] &&
				 (touch.Phase != TouchPhase.Began ||
				  touch.Phase == TouchPhase.Ended))
		{
			if (FingerTouchExitedEventHandler != null)
				FingerTouchExitedEventHandler(this, touch);
		}

		// A touch outside the area clears the finger's flag and returns false, so a miss never
		// marks the touch as handled.
		isTouched[touch.FingerID] = false;
		return false;
	}
}
}
