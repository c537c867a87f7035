// Stand-in for the native dialog plugin (DialogManager): shows an OS dialog with one OK button and
// calls back when it is answered. Here the dialog is printed and kept open until the host answers it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
	static DialogManager instance;

	public static DialogManager Instance {
		get {
			if (instance == null) {
				instance = (DialogManager)FindObjectOfType (typeof(DialogManager));
			}
			return instance;
		}
	}

	class Dialog
	{
		public string title;
		public string message;
		public Action<bool> callback;
	}

	readonly Queue<Dialog> dialogs = new Queue<Dialog> ();

	public bool IsOpen { get { return dialogs.Count > 0; } }

	public string OpenTitle { get { return IsOpen ? dialogs.Peek ().title : null; } }

	public string OpenMessage { get { return IsOpen ? dialogs.Peek ().message : null; } }

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public void ShowSubmitDialog (string title, string message, Action<bool> callback)
	{
		dialogs.Enqueue (new Dialog { title = title, message = message, callback = callback });
		if (dialogs.Count == 1) {
			Print ();
		}
	}

	// The host's "ok": closes the open dialog and calls back with true; the next queued one opens.
	public void Answer ()
	{
		if (!IsOpen) {
			return;
		}
		Dialog d = dialogs.Dequeue ();
		if (IsOpen) {
			Print ();
		}
		d.callback (true);
	}

	void Print ()
	{
		Debug.Log ("[Dialog] " + OpenTitle + "\n" + OpenMessage + "\n[OK]");
	}
}
