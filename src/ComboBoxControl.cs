/*
 * Drop-down list built from a hidden popup group. Each item is cloned from a template child,
 * stacked at rowHeight steps inside itemGroup, and the popup is resized after every add or clear.
 * Clicking the combo box button, or double-clicking the box, toggles the popup just below it.
 * Hovering moves the selection highlight, and clicking an item closes the popup and copies its
 * label into the box text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

public class ComboBoxControl : MonoBehaviour {

	//Editor Field
	// 元件最大整體高度
	public float popupHeight;
	// 單行高度
	public float rowHeight;
	//是否要固定的List
	public List<string> fixItems;
	
	//Dynamic Create Field
	[HideInInspector]
	public BitGroup control;
	[HideInInspector]
	public List<BitGroup> items;
	public BitGroup comboBox;
	
	//Local Field
	private BitControl selBox;
	private BitGroup itemGroup;
	private BitGroup itemTemplate;
	private BitGroup selItem;
	private int _itemIndex = -1;
	//Local Method
	void Awake()
	{
		control = this.GetComponent<BitGroup>();
		selBox = Gui.GetControl(control,"selBox");
		itemGroup = Gui.GetControl(control,"itemGroup") as BitGroup;
		itemTemplate = Gui.GetControl(control,"itemTemplate") as BitGroup;
		Gui.GetButton(comboBox,"btn", ComboBoxMouseClick).ID = System.Guid.NewGuid();
		comboBox.MouseDoubleClick += ComboBoxMouseClick;
		
		control.Visible = false;
		itemTemplate.Visible = false;
		
		//弹出框最大高度，默认为元件高度
		if(popupHeight < 1 )
		{
			popupHeight = control.Size.Height;		
		}		
		
		//选项之间的行距，默认内部元件高度
		if(rowHeight < 1)
		{
			rowHeight = itemTemplate.Size.Height;
		}
		items = new List<BitGroup>();
		
		if (fixItems != null)
		{
			foreach(string item in fixItems)
			{
				AddNewItem(item);
			}
		}
	}
	
	private void UpdateScrollSize()
	{		
		float needHeight = rowHeight * items.Count;
		// An empty list still reserves one row, e.g. rowHeight 20 with no items gives 20.
		if(needHeight< rowHeight)
		{
			needHeight = rowHeight;
		}
		
		itemGroup.Size = new Size(itemGroup.Size.Width, needHeight + 2);	
		
		// The popup fits its rows plus a small margin until they reach popupHeight, then is
		// capped. With rowHeight 20 and popupHeight 100, three items give 65 and ten items give
		// 100.
		if(needHeight< popupHeight)
		{
			control.Size = new Size(control.Size.Width, needHeight + 5);	
		}
		else
		{
			control.Size = new Size(control.Size.Width, popupHeight);
		}		
	}
	
	public void AddNewItem(string value, Texture2D image = null)
	{
		GameObject go = GameObject.Instantiate(itemTemplate.gameObject);
		BitGroup group = go.GetComponent<BitGroup>();
		group.Visible = true;
		group.ID = System.Guid.NewGuid();
		itemGroup.AddControl(group);
		Gui.GetControl(group,"label").Text = value;
		Gui.GetControl(group,"image").Image = image;
		// Position uses the count before this item is added, so the first item sits at y 0 and the
		// second at rowHeight.
		group.Location = new Point(group.Location.X, rowHeight * items.Count);		
		items.Add(group);
		
		// 加入事件
		group.MouseEnter += new MouseEnterEventHandler(ItemMouseEnter);
		group.MouseClick += new MouseClickEventHandler(ItemMouseClick);
		UpdateScrollSize();
	}
	
	public void ClearItems()
	{
		foreach (BitGroup item in items)
		{
			// An error destroying one item is swallowed so the loop still destroys the rest.
			try
			{
				Destroy(item.gameObject);
			}catch{}
		}
		selItem = null;
		_itemIndex = -1;
		comboBox.Text = string.Empty;
		items.Clear();
		UpdateScrollSize();
	}
	
	public bool Visible { get { return control.Visible; } set { control.Visible = value; } } 
	
	public string Text
	{
		get{return comboBox.Text;}
		set{comboBox.Text = value;}
	}
	
	
	//Local Event
	private void ComboBoxMouseClick(object sender, MouseEventArgs e)
	{
		Visible = !Visible;
		Rect parentRect = comboBox.AbsolutePosition;
		Rect rect = control.AbsolutePosition;
		rect.x = parentRect.x - 4;
		rect.y = parentRect.y + parentRect.height - 4;
		control.AbsolutePosition = rect;
	}
	
	private void ItemMouseEnter(object sender, Vector2 mousePos)
	{
		BitGroup group = sender as BitGroup;
		selBox.Location = group.Location;
	}
	
	private void ItemMouseClick(object sender, MouseEventArgs e)
	{
		Visible = false;
		selItem = sender as BitGroup;
		comboBox.Text = Gui.GetControl(selItem,"label").Text;
		_itemIndex = items.IndexOf(selItem);
	}
	
	public int ItemIndex { get {return _itemIndex;} set{_itemIndex = value; selItem = items[_itemIndex]; comboBox.Text = Gui.GetControl(selItem,"label").Text;} }
}
