/*
 * Draws an immediate-mode GUI panel of named shortcut buttons at curPos. A toggle button at the
 * top shows or hides a column of buttons, and pressing a shown button runs every callback
 * registered under its label. AddCheat merges callbacks that share a label, CalcWidth sizes the
 * column to its widest caption, and PlaceAtScreenRight uses that width to pin the panel to the
 * right edge. OnGUI must run on every GUI pass; its first pass only builds the style, so until
 * then nothing is drawn and CalcWidth returns 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheatButtonPanel
{
	public Vector2 curPos;
	private bool isShowing;
	
	private string panelName = "Shortcuts";
	private int extraSpacing = 20;
	private GUIStyle myStyle;
	
	private List<Item> itemList = new List<Item>();

	public delegate void CallbackFunc();

	class Item
	{
		public string name;
		public event CallbackFunc Callback;

		public void DoCallbacks()
		{
			Callback();
		}
	}

	/// <summary>
	/// List.Find returns null when no item has this label, and AddCheat relies on that to choose
	/// between appending a new item and merging into an existing one.
	/// </summary>
	private Item FindItem(string name)
	{
		return itemList.Find(delegate(Item item) { return item.name == name; });
	}

	public int CalcWidth()
	{
		int width = 0;

		if (myStyle == null) {
			return width;
		}

		foreach (Item eachItem in itemList) {
			// Example: labels measuring 80 and 120 px and toggle captions measuring 110 px give
			// 120 + 20 = 140.
			width = (int)Mathf.Max(width, myStyle.CalcSize(new GUIContent(eachItem.name)).x);
		}

		// Both toggle captions are measured so the width stays the same when the caption flips
		// between them.
		width = (int)Mathf.Max(width, myStyle.CalcSize(new GUIContent("Hide " + panelName)).x);
		width = (int)Mathf.Max(width, myStyle.CalcSize(new GUIContent("Show " + panelName)).x);

		return width + extraSpacing;
	}

	public void PlaceAtScreenRight(int y)
	{
		curPos.x = Screen.width - CalcWidth();
		curPos.y = y;
	}

	public void AddCheat(string name, CallbackFunc func) {

		Item item = FindItem(name);
		
		if (item != null) {
			item.Callback += func;
		} else {
			item = new Item();
			item.Callback += func;
			item.name = name;
			itemList.Add(item);
		}
	}

	public void OnGUI()
	{
		if (myStyle == null) {
			// GUI.skin can only be used inside OnGUI, so the style is copied here on the first
			// pass, and the return skips drawing for that pass.
			if (GUI.skin != null) {
				myStyle = new GUIStyle(GUI.skin.button);
			}
			return;
		}
	    
		int width = CalcWidth();
		Rect rect = new Rect();

		rect.x = curPos.x;
		rect.y = curPos.y;
		rect.width = width;

		rect.height = myStyle.CalcSize(new GUIContent(panelName)).y + extraSpacing;

		if (GUI.Button(rect, (isShowing ? "Hide " : "Show ") + panelName, myStyle)) {
			isShowing = !isShowing;
		}

		// Each button is placed directly below the previous one, using that button's own measured
		// height.
		rect.y += rect.height;

		if (isShowing) {
			foreach (Item eachItem in itemList) {
				rect.height = myStyle.CalcSize(new GUIContent(eachItem.name)).y + extraSpacing;
				if (GUI.Button(rect, eachItem.name, myStyle)) {
					eachItem.DoCallbacks();
				}

				rect.y += rect.height;
			}
		}
	}
}
