/*
 * Links at most one editable text target to the device touch keyboard. KeyboardWrapper holds that
 * target through a weak reference. Attach opens the keyboard for the target. Update, called each
 * frame, copies the typed text into the target and detaches when the keyboard closes. Detach
 * writes the final text, ends the keyboard and runs the callback given to Attach. TouchKeyboard
 * wraps TouchScreenKeyboard and sets TouchManager.IsIgnoreTouches while it is open. Rewritable is
 * a plain target that runs OnChange on every text write.
 */
using UnityEngine;
using System;
using KeyboardWrapperLib;

public static class KeyboardWrapper
{
	public static bool IsActive
	{
		get
		{
			return (rewritableTarget != null &&
					rewritableTarget.IsAlive);
		}
	}

	/// <summary>
	/// A weak reference, so the wrapper does not keep the target alive; if the target is collected,
	/// Update drops it and ends the keyboard.
	/// </summary>
	private static WeakReference rewritableTarget = null;

	public static bool IsAttach(IRewritable rewritable)
	{
		return (IsActive &&
				ReferenceEquals(rewritableTarget.Target, rewritable));
	}

	private static IKeyboard keyboard = new TouchKeyboard();
	private static Action onDetach = null;

	/// <summary>
	/// Attaching the current target again returns early and keeps the old callback; attaching a
	/// different target first detaches the current one, which runs that target's callback.
	/// </summary>
	public static void Attach(IRewritable rewritable, Action callback=null)
	{
		if (IsActive && ReferenceEquals(rewritableTarget.Target, rewritable))
			return;

		if (IsActive)
			Detach();

		rewritableTarget = new WeakReference(rewritable);
		keyboard.Begin(rewritable);
		onDetach = callback;
	}

	/// <summary>
	/// Copies the keyboard text into the target before releasing it; with nothing attached, it
	/// still ends an open keyboard and runs any pending callback.
	/// </summary>
	public static void Detach()
	{
		if (rewritableTarget != null && rewritableTarget.IsAlive)
		{
			var target = rewritableTarget.Target as IRewritable;
			if (target != null)
				target.WriteTargetText = keyboard.Text;

			rewritableTarget = null;
		}

		if (keyboard.IsActive)
			keyboard.End();

		// Cleared before the call, so the callback runs at most once per attach.
		if (onDetach != null)
		{
			var callback = onDetach;
			onDetach = null;
			callback();
		}
	}


	/// <summary>
	/// Order matters: a collected target is dropped first, then the keyboard is polled (which may
	/// close it on done or cancel), then a live target receives the text or is detached if the
	/// keyboard has closed.
	/// </summary>
	public static void Update()
	{
		if (rewritableTarget != null && !rewritableTarget.IsAlive)
		{
			rewritableTarget = null;

			if (keyboard.IsActive)
				keyboard.End();
		}

		keyboard.Update();

		if (rewritableTarget != null && rewritableTarget.IsAlive)
		{
			if (keyboard.IsActive)
			{
				var target = rewritableTarget.Target as IRewritable;
				if (target != null)
					target.WriteTargetText = keyboard.Text;
			}
			else
			{
				Detach();
			}
		}
		else if (keyboard.IsActive)
			keyboard.End();
	}
}

namespace KeyboardWrapperLib
{
	public class Rewritable : IRewritable
	{
		private string _text;

		public Action OnChange;

		public Rewritable(string text, KeyboardType type=KeyboardType.Default, bool isSecure=false)
		{
			// Null becomes an empty string; OnChange is still null at this point, so the setter's
			// null check means construction raises no change.
			WriteTargetText = string.IsNullOrEmpty(text) ? string.Empty : text;
			TargetKeyboardType = type;
			// A default no-op so callers can invoke or chain OnChange; the setter still checks for
			// null because the field is public and can be cleared.
			OnChange = () => {};
			Secure = isSecure;
		}

		public string WriteTargetText
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;

				if (OnChange != null)
					OnChange();
			}
		}

		public KeyboardType TargetKeyboardType { get; set; }

		public bool Secure { get; set; }
	}

	class TouchKeyboard : IKeyboard
	{
		TouchScreenKeyboard keyBoard;
		public TouchKeyboard(){ }

		private string _text = string.Empty;
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		/// <summary>
		/// Opens with autocorrection on, single-line input and the target's secure flag, and only
		/// when no keyboard is open; touches are set to be ignored on every call.
		/// </summary>
		public void Begin(IRewritable writable)
		{
			if (!IsActive)
			{
				keyBoard = TouchScreenKeyboard.Open(
						string.IsNullOrEmpty(writable.WriteTargetText) ? string.Empty : writable.WriteTargetText,
						convertKeyboardType(writable.TargetKeyboardType),
						true, false, writable.Secure);
			}

			TouchWrapper.TouchManager.IsIgnoreTouches = true;
		}

		/// <summary>
		/// Setting active to false hides the system keyboard, and dropping the reference makes
		/// IsActive false.
		/// </summary>
		public void End()
		{
			if (IsActive)
			{
				keyBoard.active = false;
				keyBoard = null;
			}

			TouchWrapper.TouchManager.IsIgnoreTouches = false;
		}

		/// <summary>
		/// The text is copied before the close check, so the last typed text is kept even when the
		/// keyboard was cancelled.
		/// </summary>
		public void Update()
		{
			if (IsActive)
			{
				_text = keyBoard.text;

				if (IsKeyboardClosed())
					End();
			}
		}

		public bool IsActive
		{
			get
			{
				return keyBoard != null;
			}
		}

		public bool IsKeyboardClosed()
		{
			var isClosed = false;

			if (IsActive)
			{
				if (keyBoard.done || keyBoard.wasCanceled)
					isClosed = true;
			}

			return isClosed;
		}

		/// <summary>
		/// Any KeyboardType value without a case here throws ArgumentException.
		/// </summary>
		private static TouchScreenKeyboardType convertKeyboardType(KeyboardType type)
		{
			switch (type)
			{
			case KeyboardType.Default:				return TouchScreenKeyboardType.Default;
			case KeyboardType.ASCIICapable:			return TouchScreenKeyboardType.ASCIICapable;
			case KeyboardType.NumbersAndPunctuation:return TouchScreenKeyboardType.NumbersAndPunctuation;
			case KeyboardType.URL:					return TouchScreenKeyboardType.URL;
			case KeyboardType.NumberPad:			return TouchScreenKeyboardType.NumberPad;
			case KeyboardType.PhonePad:				return TouchScreenKeyboardType.PhonePad;
			case KeyboardType.NamePhonePad:			return TouchScreenKeyboardType.NamePhonePad;
			case KeyboardType.EmailAddress:			return TouchScreenKeyboardType.EmailAddress;
			}
			throw new ArgumentException();
		}
	}
}
